using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// A spring's result in one load case: the node's movement along the spring direction and the
    /// spring force k·δ (positive when the node moves along the direction).
    /// </summary>
    public class FESpringResult
    {
        internal FESpringResult(FESpring spring, double displacement)
        {
            Spring = spring;
            Displacement = displacement;
        }

        public FESpring Spring { get; }

        public double Displacement { get; }

        public double Force => Spring.Stiffness * Displacement;
    }
}
