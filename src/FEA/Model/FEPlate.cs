using System;
using System.Collections.Generic;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A flat shell element of the engine model with 3 or 4 corner nodes (in order around the
    /// edge): constant-strain membrane with a small drilling stiffness plus DKT plate bending; a
    /// quadrilateral is the average of its two triangulations, so a slightly warped quad still
    /// works. Local axes: z is the normal by the right-hand rule of the node order, x runs from
    /// node 1 towards node 2 (projected on the plane), y = z × x.
    /// </summary>
    public class FEPlate : FEAData
    {
        public FEPlate(string name, IReadOnlyList<FENode> nodes)
        {
            if (nodes == null || nodes.Count < 3 || nodes.Count > 4)
                throw new ArgumentException("A plate has 3 or 4 nodes.");
            Name = name;
            Nodes = nodes;
        }

        public string Name { get; set; }

        public IReadOnlyList<FENode> Nodes { get; }

        /// <summary>The position of the plate in FEModel.Plates.</summary>
        public int Index { get; internal set; } = -1;

        public double Thickness { get; set; }

        public double E { get; set; }

        public double Nu { get; set; }

        /// <summary>Density times the load case gravity vector gives the self weight per volume.</summary>
        public double Density { get; set; }

        /// <summary>In-plane stiffness only (no bending, no drilling).</summary>
        public bool MembraneOnly { get; set; }

        /// <summary>The 3×3 rotation whose rows are the plate's local x, y, z in global coordinates.</summary>
        public double[,] LocalAxes()
        {
            double[] p0 = P(0), p1 = P(1), p2 = P(2);
            double[] n = Nodes.Count == 3 ? Cross(Sub(p1, p0), Sub(p2, p0)) : Cross(Sub(p2, p0), Sub(P(3), p1));
            Normalize(n);
            double[] x = Sub(p1, p0);
            double d = Dot(x, n);
            for (int i = 0; i < 3; i++)
                x[i] -= d * n[i];
            Normalize(x);
            double[] y = Cross(n, x);
            var t = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                t[0, i] = x[i];
                t[1, i] = y[i];
                t[2, i] = n[i];
            }
            return t;
        }

        internal double[] P(int i) => new[] { Nodes[i].X, Nodes[i].Y, Nodes[i].Z };

        internal static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };

        internal static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        internal static double[] Cross(double[] a, double[] b)
            => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };

        internal static double Normalize(double[] v)
        {
            double l = Math.Sqrt(Dot(v, v));
            if (l > 0)
                for (int i = 0; i < 3; i++)
                    v[i] /= l;
            return l;
        }

        public override string ToString() => "Plate " + Name;
    }
}
