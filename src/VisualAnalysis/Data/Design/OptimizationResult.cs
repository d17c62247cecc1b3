using IXRARIX.Data.Shapes;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// One section an optimization found to work, with its worst unity and the check that
    /// governs.
    /// </summary>
    public class OptimizationResult
    {
        public OptimizationResult(ISection section, double unity, string info)
        {
            Section = section;
            Unity = unity;
            Info = info;
        }

        public ISection Section { get; }

        public double Unity { get; }

        /// <summary>
        /// The governing check, such as "Bending".
        /// </summary>
        public string Info { get; }
    }
}
