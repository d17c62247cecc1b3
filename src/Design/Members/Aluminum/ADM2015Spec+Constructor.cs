namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The checks of the ADM 2015 Specification for Aluminum Structures, in allowable strength
    /// (ASD) or load and resistance factor (LRFD) design.
    /// </summary>
    public partial class ADM2015Spec
    {
        private ADM2015Spec(bool isASD)
        {
            this.isASD = isASD;
        }
    }
}
