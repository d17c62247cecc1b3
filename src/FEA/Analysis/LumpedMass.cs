using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// Lumped node masses (node index × 6 + dof, translations only) for the dynamic analyses.
    /// </summary>
    public static class LumpedMass
    {
        /// <summary>
        /// The masses of a load case's loads: at each node the load along the mass direction
        /// (0 X, 1 Y, 2 Z; nodal loads plus the equivalent nodal loads of member, plate and
        /// self-weight loads) divided by the acceleration of gravity, acting along X, Y and Z.
        /// </summary>
        public static double[] FromLoads(FEModel model, FELoadCase loads, int direction, double gravity)
            => FromLoads(model, loads == null ? new (FELoadCase, double)[0] : new[] { (loads, 1.0) }, direction, gravity);

        /// <summary>
        /// The masses of the factored sum of load cases (a combination), as FromLoads.
        /// </summary>
        public static double[] FromLoads(FEModel model, IEnumerable<(FELoadCase Loads, double Factor)> cases, int direction, double gravity)
        {
            var masses = new double[model.Nodes.Count * 6];
            var list = cases.Where(c => c.Loads != null && c.Factor != 0).ToList();
            if (list.Count == 0 || gravity <= 0)
                return masses;
            var members = model.Members.Select(m => new MemberElement(m)).ToArray();
            var plates = model.Plates.Select(p => new PlateElement(p)).ToArray();
            var f = new double[masses.Length];
            foreach (var (loads, factor) in list)
            {
                double[] g = StaticAnalysis.LoadVector(model, members, plates, loads);
                for (int d = 0; d < f.Length; d++)
                    f[d] += factor * g[d];
            }
            for (int n = 0; n < model.Nodes.Count; n++)
            {
                double m = Math.Abs(f[n * 6 + direction]) / gravity;
                for (int i = 0; i < 3; i++)
                    masses[n * 6 + i] = m;
            }
            return masses;
        }

        /// <summary>Adds a translational mass (along X, Y and Z) at a node.</summary>
        public static void AddNodeMass(double[] masses, FENode node, double mass)
        {
            for (int i = 0; i < 3; i++)
                masses[node.Index * 6 + i] += mass;
        }
    }
}
