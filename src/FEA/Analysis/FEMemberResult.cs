using System.Collections.Generic;
using System.Linq;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// A member's results in one load case, local axes. Offsets are the result stations (distance
    /// from member end 1, 0..Length; their count comes from AnalysisPerformance by the member's
    /// load type). Forces hold Fx, Vy, Vz, Mx, My, Mz on the positive cut face (tension +Fx; a
    /// beam sagging under a -y load has +Mz). Displacements hold dx, dy, dz, rx, ry, rz.
    /// EndForces1/2 are the forces the nodes exert on the member at its ends.
    /// ForcesAt/DisplacementsAt give values at any offset, span loads included.
    /// </summary>
    public class FEMemberResult
    {
        private readonly MemberRecovery mRecovery;
        private readonly double[] mOffsets;
        private double[][] mForces;
        private double[][] mDisplacements;

        internal FEMemberResult(Member member, ETMemberType loadType, int stations, MemberRecovery recovery)
        {
            Member = member;
            LoadType = loadType;
            mRecovery = recovery;
            double l = recovery.Element.Length;
            int n = System.Math.Max(2, stations);
            mOffsets = new double[n];
            for (int i = 0; i < n; i++)
                mOffsets[i] = l * i / (n - 1);
        }

        public Member Member { get; }

        /// <summary>The kind of span load, which set the station count.</summary>
        public ETMemberType LoadType { get; }

        public IReadOnlyList<double> Offsets => mOffsets;

        /// <summary>Section forces at the stations (worked out on first use).</summary>
        public IReadOnlyList<double[]> Forces => mForces ??= mOffsets.Select(ForcesAt).ToArray();

        /// <summary>Local displacements at the stations (worked out on first use).</summary>
        public IReadOnlyList<double[]> Displacements => mDisplacements ??= mOffsets.Select(DisplacementsAt).ToArray();

        public double[] EndForces1 => (double[])mRecovery.EndForces1.Clone();

        public double[] EndForces2 => (double[])mRecovery.EndForces2.Clone();

        public double[] ForcesAt(double offset) => mRecovery.Element.ForcesAt(offset, mRecovery);

        public double[] DisplacementsAt(double offset) => mRecovery.Element.DisplacementsAt(offset, mRecovery);
    }
}
