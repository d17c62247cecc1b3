namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The combined normal stress (axial plus both bendings) at one corner of a member's drawn
    /// section at one station: the station's ratio along the member, the corner's section
    /// coordinates (as <see cref="Structure.SectionDrawingGeometry"/> gives them) and the stress.
    /// </summary>
    public class FnResult
    {
        public FnResult(double ratio, double x, double y, double fn)
        {
            Ratio = ratio;
            X = x;
            Y = y;
            Fn = fn;
        }

        /// <summary>The station as a fraction of the member length (0 to 1).</summary>
        public double Ratio { get; }

        /// <summary>The corner's section x coordinate (along the width).</summary>
        public double X { get; }

        /// <summary>The corner's section y coordinate (along the depth).</summary>
        public double Y { get; }

        /// <summary>The combined normal stress there (ksi internally; tension positive).</summary>
        public double Fn { get; }
    }
}
