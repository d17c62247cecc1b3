using System.Collections.Generic;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// One step of a time history: its time, the global node displacements (node index × 6 +
    /// dof) and the static loads (with support displacements) that hold the structure in that
    /// shape, for StaticAnalysis to recover the member, plate and reaction results from.
    /// </summary>
    public class FETimeStep
    {
        internal FETimeStep(double time, double[] displacements, FELoadCase equivalentLoads)
        {
            Time = time;
            Displacements = displacements;
            EquivalentLoads = equivalentLoads;
        }

        public double Time { get; }

        public IReadOnlyList<double> Displacements { get; }

        public FELoadCase EquivalentLoads { get; }
    }
}
