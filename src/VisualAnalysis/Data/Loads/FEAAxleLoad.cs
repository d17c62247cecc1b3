namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// One axle of a truck: its load and its distance from the truck's first axle.
    /// </summary>
    public class FEAAxleLoad
    {
        public FEAAxleLoad(double magnitude, double offset)
        {
            Magnitude = magnitude;
            Offset = offset;
        }

        public double Magnitude { get; }

        public double Offset { get; }
    }
}
