using System.Collections.Generic;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// One step of a time history: its time, the global node displacements, velocities and
    /// accelerations (node index × 6 + dof; relative to the ground for ground motions) and the
    /// static loads (with support displacements) that hold the structure in that shape, for
    /// StaticAnalysis to recover the member, plate and reaction results from.
    /// </summary>
    public class FETimeStep
    {
        internal FETimeStep(double time, double[] displacements, double[] velocities, double[] accelerations, FELoadCase equivalentLoads)
        {
            Time = time;
            Displacements = displacements;
            Velocities = velocities;
            Accelerations = accelerations;
            EquivalentLoads = equivalentLoads;
        }

        public double Time { get; }

        public IReadOnlyList<double> Displacements { get; }

        /// <summary>The global node velocities (node index × 6 + dof; zero at restrained DOFs).</summary>
        public IReadOnlyList<double> Velocities { get; }

        /// <summary>The global node accelerations (node index × 6 + dof; zero at restrained DOFs).</summary>
        public IReadOnlyList<double> Accelerations { get; }

        public FELoadCase EquivalentLoads { get; }
    }
}
