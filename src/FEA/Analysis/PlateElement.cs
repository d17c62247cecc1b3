/*
 * Builds the stiffness of one plate on 6 DOFs per node, once, in the constructor: each triangle's
 * local 18 × 18 matrix is transformed with its block rotation T and scattered with its weight.
 * NodalLoads and Recover reuse the same triangles, weights and frames. Loads are formed in local
 * axes and turned back with Tᵀ, while results are found by turning global displacements into each
 * triangle's frame and weight-averaging at the nodes and the centre. The rigidities mDm and mDb
 * are fixed at construction, so later changes to the plate's thickness, E or ν are not seen.
 */
using System;
using System.Collections.Generic;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// The stiffness, loads and result recovery of one FEPlate. Each triangle is flat in its own
    /// local frame: a constant-strain membrane, a DKT bending triangle (Batoz) and a small
    /// drilling spring (1e-3 of the bending rotation stiffness) on the in-plane rotation. A
    /// quadrilateral is the average of its two triangulations (4 triangles, weight 1/2 each).
    /// </summary>
    internal sealed class PlateElement
    {
        /// <summary>One triangle: corners (plate node indices), weight, frame and local matrices.</summary>
        private sealed class Tri
        {
            /// <summary>
            /// Corners are plate node indices. R has rows holding the local x, y and z axes in
            /// global coordinates. X and Y are the corner coordinates in that frame, relative to
            /// corner 0, so X[0] = Y[0] = 0. T is R repeated in six diagonal blocks.
            /// </summary>
            public int[] Corners;
            public double Weight;
            public double[,] R;
            public double[] X, Y;
            public double Area;
            public double[,] T;
        }

        private readonly FEPlate mPlate;
        private readonly List<Tri> mTris = new List<Tri>();
        /// <summary>
        /// mDm is the membrane rigidity, E t / (1 − ν²) times the plane-stress matrix; mDb is the
        /// bending rigidity, E t³ / (12 (1 − ν²)) times the same matrix.
        /// </summary>
        private readonly double[,] mDm, mDb;

        public PlateElement(FEPlate plate)
        {
            mPlate = plate;
            // A plate without positive thickness or E, or with ν outside [0, 0.5), is rejected
            // before any matrix is formed.
            if (plate.Thickness <= 0 || plate.E <= 0 || plate.Nu < 0 || plate.Nu >= 0.5)
                throw new FEAStopException("Plate " + plate.Name + " needs a thickness and E greater than zero and 0 <= nu < 0.5.", ETTaskError.BAD_MODEL, plate);
            double t = plate.Thickness, nu = plate.Nu;
            mDm = Isotropic(plate.E * t / (1 - nu * nu), nu);
            mDb = Isotropic(plate.E * t * t * t / (12 * (1 - nu * nu)), nu);
            // Three nodes give one triangle. Any other count is treated as a quadrilateral on
            // nodes 0 to 3, split both ways, so each triangulation counts half.
            if (plate.Nodes.Count == 3)
                AddTri(0, 1, 2, 1);
            else
            {
                AddTri(0, 1, 2, 0.5);
                AddTri(0, 2, 3, 0.5);
                AddTri(0, 1, 3, 0.5);
                AddTri(1, 2, 3, 0.5);
            }
            int n = plate.Nodes.Count * 6;
            GlobalStiffness = new double[n, n];
            foreach (Tri tri in mTris)
            {
                // The local triangle matrix is transformed with tri.T into global axes.
                double[,] k = DenseMatrix.Congruent(tri.T, LocalStiffness(tri));
                // DOF i of corner a maps to row Corners[a] × 6 + i; shared nodes add up.
                for (int a = 0; a < 3; a++)
                    for (int b = 0; b < 3; b++)
                        for (int i = 0; i < 6; i++)
                            for (int j = 0; j < 6; j++)
                                GlobalStiffness[tri.Corners[a] * 6 + i, tri.Corners[b] * 6 + j] += tri.Weight * k[a * 6 + i, b * 6 + j];
            }
        }

        public FEPlate Plate => mPlate;

        /// <summary>Stiffness on the global DOFs of the plate nodes (6 per node, node order).</summary>
        public double[,] GlobalStiffness { get; }

        /// <summary>
        /// Plane-stress isotropic matrix on (xx, yy, xy), scaled by d.
        /// </summary>
        private static double[,] Isotropic(double d, double nu)
            => new[,] { { d, d * nu, 0 }, { d * nu, d, 0 }, { 0, 0, d * (1 - nu) / 2 } };

        private void AddTri(int a, int b, int c, double weight)
        {
            double[] pa = mPlate.P(a), pb = mPlate.P(b), pc = mPlate.P(c);
            // Local x runs along edge a→b. z is normal to the triangle, and y = z × x completes a
            // right-handed frame.
            double[] x = FEPlate.Sub(pb, pa), z = FEPlate.Cross(x, FEPlate.Sub(pc, pa));
            FEPlate.Normalize(x);
            // Normalize returns the length it removed, and the cross product's length is twice the
            // area; collinear corners give zero area and are rejected.
            double area = FEPlate.Normalize(z) / 2;
            if (area <= 0)
                throw new FEAStopException("Plate " + mPlate.Name + " has no area.", ETTaskError.BAD_MODEL, mPlate);
            double[] y = FEPlate.Cross(z, x);
            var tri = new Tri { Corners = new[] { a, b, c }, Weight = weight, R = new double[3, 3], X = new double[3], Y = new double[3], Area = area, T = new double[18, 18] };
            for (int i = 0; i < 3; i++)
            {
                tri.R[0, i] = x[i];
                tri.R[1, i] = y[i];
                tri.R[2, i] = z[i];
            }
            double[][] p = { pa, pb, pc };
            for (int k = 0; k < 3; k++)
            {
                double[] d = FEPlate.Sub(p[k], pa);
                tri.X[k] = FEPlate.Dot(d, x);
                tri.Y[k] = FEPlate.Dot(d, y);
            }
            // Translations and rotations of every corner turn with the same R, hence six identical
            // 3 × 3 blocks.
            for (int blk = 0; blk < 6; blk++)
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        tri.T[blk * 3 + i, blk * 3 + j] = tri.R[i, j];
            mTris.Add(tri);
        }

        // Local DOFs per corner: u, v, w, θx, θy, θz.
        private double[,] LocalStiffness(Tri tri)
        {
            var k = new double[18, 18];
            // The membrane strain is constant, so the stiffness is just Area · Bᵀ D B, placed on u
            // and v of each corner.
            double[,] bm = MembraneB(tri);
            double[,] km = DenseMatrix.Congruent(bm, mDm);
            for (int a = 0; a < 3; a++)
                for (int b = 0; b < 3; b++)
                    for (int i = 0; i < 2; i++)
                        for (int j = 0; j < 2; j++)
                            k[a * 6 + i, b * 6 + j] = tri.Area * km[a * 2 + i, b * 2 + j];
            // A membrane-only plate adds no bending or drilling terms, so w and the rotations get
            // no stiffness from it.
            if (mPlate.MembraneOnly)
                return k;
            var kb = new double[9, 9];
            // Three midside points, each weighted by a third of the area, since 2 · Area / 6 =
            // Area / 3.
            double[][] points = { new[] { 0.5, 0.0 }, new[] { 0.5, 0.5 }, new[] { 0.0, 0.5 } };
            foreach (double[] q in points)
            {
                double[,] kq = DenseMatrix.Congruent(BendingB(tri, q[0], q[1]), mDb);
                for (int i = 0; i < 9; i++)
                    for (int j = 0; j < 9; j++)
                        kb[i, j] += 2 * tri.Area / 6 * kq[i, j];
            }
            double drill = 0;
            for (int a = 0; a < 3; a++)
            {
                for (int b = 0; b < 3; b++)
                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                            k[a * 6 + 2 + i, b * 6 + 2 + j] = kb[a * 3 + i, b * 3 + j];
                // drill sums (kθxθx + kθyθy) / 6 over the corners, the mean of the six diagonal
                // bending-rotation terms.
                drill += (kb[a * 3 + 1, a * 3 + 1] + kb[a * 3 + 2, a * 3 + 2]) / 6;
            }
            for (int a = 0; a < 3; a++)
                k[a * 6 + 5, a * 6 + 5] = 1e-3 * drill;
            return k;
        }

        private static double[,] MembraneB(Tri t)
        {
            double[] x = t.X, y = t.Y;
            double d = 2 * t.Area;
            var b = new double[3, 6];
            for (int i = 0; i < 3; i++)
            {
                int j = (i + 1) % 3, k = (i + 2) % 3;
                // Constant-strain derivatives: bi = (y_j − y_k) / 2A and ci = (x_k − x_j) / 2A.
                // The rows are εx, εy and γxy.
                double bi = (y[j] - y[k]) / d, ci = (x[k] - x[j]) / d;
                b[0, 2 * i] = bi;
                b[1, 2 * i + 1] = ci;
                b[2, 2 * i] = ci;
                b[2, 2 * i + 1] = bi;
            }
            return b;
        }

        /// <summary>DKT curvature matrix (3×9 on w, θx, θy per corner) at area coordinates (ξ, η).</summary>
        private static double[,] BendingB(Tri t, double xi, double eta)
        {
            double[] x = t.X, y = t.Y;
            // Corner numbering for edges: 4 is edge 2–3, 5 is edge 3–1 and 6 is edge 1–2; the l
            // values are squared edge lengths.
            double x23 = x[1] - x[2], x31 = x[2] - x[0], x12 = x[0] - x[1];
            double y23 = y[1] - y[2], y31 = y[2] - y[0], y12 = y[0] - y[1];
            double l23 = x23 * x23 + y23 * y23, l31 = x31 * x31 + y31 * y31, l12 = x12 * x12 + y12 * y12;
            double p4 = -6 * x23 / l23, p5 = -6 * x31 / l31, p6 = -6 * x12 / l12;
            double t4 = -6 * y23 / l23, t5 = -6 * y31 / l31, t6 = -6 * y12 / l12;
            double q4 = 3 * x23 * y23 / l23, q5 = 3 * x31 * y31 / l31, q6 = 3 * x12 * y12 / l12;
            double r4 = 3 * y23 * y23 / l23, r5 = 3 * y31 * y31 / l31, r6 = 3 * y12 * y12 / l12;
            double a = 1 - 2 * xi, c = 1 - 2 * eta;

            // The derivatives of the rotation interpolations Hx and Hy with respect to ξ and η.
            // There are nine entries each, (w, θx, θy) per corner.
            double[] hxXi =
            {
                p6 * a + (p5 - p6) * eta, q6 * a - (q5 + q6) * eta, -4 + 6 * (xi + eta) + r6 * a - eta * (r5 + r6),
                -p6 * a + eta * (p4 + p6), q6 * a - eta * (q6 - q4), -2 + 6 * xi + r6 * a + eta * (r4 - r6),
                -eta * (p5 + p4), eta * (q4 - q5), -eta * (r5 - r4)
            };
            double[] hyXi =
            {
                t6 * a + eta * (t5 - t6), 1 + r6 * a - eta * (r5 + r6), -q6 * a + eta * (q5 + q6),
                -t6 * a + eta * (t4 + t6), -1 + r6 * a + eta * (r4 - r6), -q6 * a - eta * (q4 - q6),
                -eta * (t4 + t5), eta * (r4 - r5), -eta * (q4 - q5)
            };
            double[] hxEta =
            {
                -p5 * c - xi * (p6 - p5), q5 * c - xi * (q5 + q6), -4 + 6 * (xi + eta) + r5 * c - xi * (r5 + r6),
                xi * (p4 + p6), xi * (q4 - q6), -xi * (r6 - r4),
                p5 * c - xi * (p4 + p5), q5 * c + xi * (q4 - q5), -2 + 6 * eta + r5 * c + xi * (r4 - r5)
            };
            double[] hyEta =
            {
                -t5 * c - xi * (t6 - t5), 1 + r5 * c - xi * (r5 + r6), -q5 * c + xi * (q5 + q6),
                xi * (t4 + t6), xi * (r4 - r6), -xi * (q4 - q6),
                t5 * c - xi * (t4 + t5), -1 + r5 * c + xi * (r4 - r5), -q5 * c - xi * (q4 - q5)
            };
            double d = 2 * t.Area;
            var b = new double[3, 9];
            for (int i = 0; i < 9; i++)
            {
                // The chain rule from (ξ, η) to local (x, y), dividing by the Jacobian 2A. The
                // rows are κx, κy and κxy.
                b[0, i] = (y31 * hxXi[i] + y12 * hxEta[i]) / d;
                b[1, i] = (-x31 * hyXi[i] - x12 * hyEta[i]) / d;
                b[2, i] = (-x31 * hxXi[i] - x12 * hxEta[i] + y31 * hyXi[i] + y12 * hyEta[i]) / d;
            }
            return b;
        }

        /// <summary>
        /// Global nodal loads (6 per plate node) of the pressures (one per node, along local +z),
        /// the self weight and a free thermal strain and curvature (the loads that strain the
        /// plate as the temperature would if it were free).
        /// </summary>
        public double[] NodalLoads(IReadOnlyList<double> pressures, double[] gravity, double strain = 0, double curvature = 0)
        {
            var p = new double[mPlate.Nodes.Count * 6];
            // Self weight per unit area; zero when there is no gravity.
            double selfWeight = gravity != null ? mPlate.Density * mPlate.Thickness : 0;
            foreach (Tri tri in mTris)
            {
                if (strain != 0 || curvature != 0)
                {
                    double[] local = ThermalLoads(tri, strain, curvature);
                    double[] global = DenseMatrix.TransposeMultiply(tri.T, local);
                    for (int a = 0; a < 3; a++)
                        for (int i = 0; i < 6; i++)
                            p[tri.Corners[a] * 6 + i] += tri.Weight * global[a * 6 + i];
                }
                for (int a = 0; a < 3; a++)
                {
                    int n = tri.Corners[a];
                    double f = 0;
                    if (pressures != null)
                        f = tri.Area / 12 * (2 * pressures[n] + pressures[tri.Corners[(a + 1) % 3]] + pressures[tri.Corners[(a + 2) % 3]]);
                    for (int i = 0; i < 3; i++)
                    {
                        // The pressure acts along the triangle normal, and the weight along the
                        // gravity vector, with a third of the triangle per corner. The triangle
                        // weight keeps a quadrilateral from being counted twice.
                        p[n * 6 + i] += tri.Weight * f * tri.R[2, i];
                        if (selfWeight != 0)
                            p[n * 6 + i] += tri.Weight * selfWeight * tri.Area / 3 * gravity[i];
                    }
                }
            }
            return p;
        }

        /// <summary>Local loads (18) of a free strain and curvature on a triangle: ∫Bᵀ D ε0 dA.</summary>
        private double[] ThermalLoads(Tri tri, double strain, double curvature)
        {
            var f = new double[18];
            // The free strain is equal in x and y with no shear, as an isotropic temperature
            // change gives.
            double[] e0 = { strain, strain, 0 };
            double[] fm = DenseMatrix.TransposeMultiply(MembraneB(tri), DenseMatrix.Multiply(mDm, e0));
            for (int a = 0; a < 3; a++)
                for (int i = 0; i < 2; i++)
                    f[a * 6 + i] = tri.Area * fm[a * 2 + i];
            // The bending part is added only when there is a curvature and the plate bends; it
            // uses the same three-point rule as the stiffness, at Area / 3 per point.
            if (mPlate.MembraneOnly || curvature == 0)
                return f;
            double[] m0 = DenseMatrix.Multiply(mDb, new[] { curvature, curvature, 0 });
            double[][] points = { new[] { 0.5, 0.0 }, new[] { 0.5, 0.5 }, new[] { 0.0, 0.5 } };
            foreach (double[] q in points)
            {
                double[] fb = DenseMatrix.TransposeMultiply(BendingB(tri, q[0], q[1]), m0);
                for (int a = 0; a < 3; a++)
                    for (int i = 0; i < 3; i++)
                        f[a * 6 + 2 + i] += tri.Area / 3 * fb[a * 3 + i];
            }
            return f;
        }

        /// <summary>
        /// Forces per unit length (Nx, Ny, Nxy, Mx, My, Mxy, Qx, Qy) in the plate's local axes at each
        /// node and at the centre, from the global displacements of the plate nodes (less the free
        /// thermal strain and curvature).
        /// </summary>
        public void Recover(double[] u, out double[][] nodeForces, out double[] centre, double strain = 0, double curvature = 0)
        {
            // The forces of the free thermal strain and curvature are subtracted, so a freely
            // expanding plate shows zero forces.
            double[] n0 = DenseMatrix.Multiply(mDm, new[] { strain, strain, 0 });
            double[] m0 = mPlate.MembraneOnly ? new double[3] : DenseMatrix.Multiply(mDb, new[] { curvature, curvature, 0 });
            int n = mPlate.Nodes.Count;
            nodeForces = new double[n][];
            var weight = new double[n];
            for (int i = 0; i < n; i++)
                nodeForces[i] = new double[8];
            centre = new double[8];
            double centreWeight = 0;
            double[,] axes = mPlate.LocalAxes();
            // Area coordinates of corners 0, 1 and 2.
            double[][] at = { new[] { 0.0, 0.0 }, new[] { 1.0, 0.0 }, new[] { 0.0, 1.0 } };
            foreach (Tri tri in mTris)
            {
                var ug = new double[18];
                for (int a = 0; a < 3; a++)
                    Array.Copy(u, tri.Corners[a] * 6, ug, a * 6, 6);
                double[] ul = DenseMatrix.Multiply(tri.T, ug);
                // Membrane DOFs u and v per corner, then bending DOFs w, θx and θy in the same
                // order as BendingB.
                double[] um = { ul[0], ul[1], ul[6], ul[7], ul[12], ul[13] };
                double[] nm = DenseMatrix.Multiply(mDm, DenseMatrix.Multiply(MembraneB(tri), um));
                for (int i = 0; i < 3; i++)
                    nm[i] -= n0[i];
                double[] ub = { ul[2], ul[3], ul[4], ul[8], ul[9], ul[10], ul[14], ul[15], ul[16] };
                var m = new double[3][];
                for (int k = 0; k < 3; k++)
                {
                    m[k] = mPlate.MembraneOnly ? new double[3] : DenseMatrix.Multiply(mDb, DenseMatrix.Multiply(BendingB(tri, at[k][0], at[k][1]), ub));
                    for (int i = 0; i < 3; i++)
                        m[k][i] -= m0[i];
                }
                // Moments are linear over the DKT triangle, so the shears are constant.
                double d = 2 * tri.Area;
                double x31 = tri.X[2] - tri.X[0], x12 = tri.X[0] - tri.X[1], y31 = tri.Y[2] - tri.Y[0], y12 = tri.Y[0] - tri.Y[1];
                var dx = new double[3];
                var dy = new double[3];
                for (int i = 0; i < 3; i++)
                {
                    // The moments vary linearly, so their ξ and η derivatives are the corner
                    // differences; these are then mapped to x and y like the curvatures.
                    double dXi = m[1][i] - m[0][i], dEta = m[2][i] - m[0][i];
                    dx[i] = (y31 * dXi + y12 * dEta) / d;
                    dy[i] = (-x31 * dXi - x12 * dEta) / d;
                }
                // Qx = ∂Mx/∂x + ∂Mxy/∂y and Qy = ∂Mxy/∂x + ∂My/∂y.
                double qx = dx[0] + dy[2], qy = dx[2] + dy[1];

                // From the triangle's frame to the plate's: c, s are the plate x axis in the triangle frame.
                double c = 0, s = 0;
                for (int i = 0; i < 3; i++)
                {
                    c += axes[0, i] * tri.R[0, i];
                    s += axes[0, i] * tri.R[1, i];
                }
                // h is the length of the plate x axis projected on the triangle plane; normalising
                // keeps c² + s² = 1. If h is 0, c and s stay 0 and the rotated values are zero.
                double h = Math.Sqrt(c * c + s * s);
                if (h > 0)
                {
                    c /= h;
                    s /= h;
                }
                double[] mc = new double[3];
                for (int k = 0; k < 3; k++)
                {
                    // The membrane forces and shears are constant per triangle, so only the
                    // moments differ between corners.
                    double[] v = Rotate(nm, m[k], qx, qy, c, s);
                    Accumulate(nodeForces[tri.Corners[k]], v, tri.Weight);
                    weight[tri.Corners[k]] += tri.Weight;
                    for (int i = 0; i < 3; i++)
                        mc[i] += m[k][i] / 3;
                }
                Accumulate(centre, Rotate(nm, mc, qx, qy, c, s), tri.Weight);
                centreWeight += tri.Weight;
            }
            // Each node's value is the weighted mean over the triangles touching it. Every plate
            // node belongs to at least one triangle, so the weight is positive. For example, a
            // quadrilateral node lies in three triangles, giving a weight of 1.5.
            for (int i = 0; i < n; i++)
                for (int j = 0; j < 8; j++)
                    nodeForces[i][j] /= weight[i];
            for (int j = 0; j < 8; j++)
                centre[j] /= centreWeight;
        }

        private static void Accumulate(double[] sum, double[] v, double w)
        {
            for (int i = 0; i < 8; i++)
                sum[i] += w * v[i];
        }

        private static double[] Rotate(double[] n, double[] m, double qx, double qy, double c, double s)
        {
            double[] tn = Tensor(n, c, s), tm = Tensor(m, c, s);
            return new[] { tn[0], tn[1], tn[2], tm[0], tm[1], tm[2], c * qx + s * qy, -s * qx + c * qy };
        }

        /// <summary>
        /// Rotates a symmetric 2D tensor given as (xx, yy, xy). For example, c = 0 and s = 1 swap
        /// xx and yy and negate xy.
        /// </summary>
        private static double[] Tensor(double[] t, double c, double s)
            => new[]
            {
                c * c * t[0] + s * s * t[1] + 2 * c * s * t[2],
                s * s * t[0] + c * c * t[1] - 2 * c * s * t[2],
                -c * s * t[0] + c * s * t[1] + (c * c - s * s) * t[2]
            };
    }
}
