namespace IXRARIX.UI.Validation
{
    /// <summary>
    /// The validation run: the tolerances its commands compare expected and actual values with.
    /// </summary>
    public class Validator
    {
        public static Validator Process { get; } = new Validator();

        /// <summary>
        /// The largest relative error allowed, as a fraction (0.01 is 1%), for expected values of
        /// 1 or more in size.
        /// </summary>
        public double TolerancePercent { get; set; } = 0.01;

        /// <summary>
        /// The largest absolute error allowed for expected values smaller than 1 in size.
        /// </summary>
        public double ToleranceHard { get; set; } = 0.01;
    }
}
