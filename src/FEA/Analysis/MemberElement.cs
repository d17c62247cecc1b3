using System;
using System.Collections.Generic;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// The stiffness and the result recovery of one engine Member. Along the member, x runs from
    /// member end 1 (0) to member end 2 (L); the flexible part lies between RigidEnd1 and
    /// L - RigidEnd2. Its 12×12 stiffness comes from the cantilever flexibility, integrated
    /// from the same strain law (N/EA, T/GJ, M/EI, V/GAs) that recovers the deflected shape, so
    /// stiffness, fixed-end forces and station results agree. Releases and semi-rigid ends are
    /// springs (zero for a release) to extra internal DOFs, condensed out. Rigid zones and offsets
    /// are rigid links from the nodes.
    /// Section forces at x are those on the positive cut face (the part beyond x acting on the
    /// part before it): tension is +Fx, and a beam sagging under a -y load has +Mz.
    /// </summary>
    internal sealed class MemberElement
    {
        /// <summary>
        /// A load on the member in local axes: Kind 0 point force, 1 point moment, 2 linear
        /// distributed force, 3 axial strain, 4 thermal curvature (Axis 1: the +y face expands,
        /// bending about z; Axis 2: the +z face expands, bending about y), 5 linear distributed moment.
        /// </summary>
        internal struct Piece
        {
            public int Kind;
            public int Axis;
            public double A, B, WA, WB;

            public double W(double x) => B > A ? WA + (WB - WA) * (x - A) / (B - A) : WA;
        }

        private static readonly double[] sGauss = { -Math.Sqrt(0.6), 0, Math.Sqrt(0.6) };
        private static readonly double[] sWeight = { 5.0 / 9, 8.0 / 9, 5.0 / 9 };

        private readonly Member mMember;
        private readonly double[,] mAxes;
        private readonly double mL, mR1, mR2;
        private readonly double mFA, mFT, mFY, mFZ, mFVy, mFVz;
        private readonly double[,] mKSeg;
        private readonly int[] mInternal;
        private readonly double[] mSpring;
        private readonly double[,] mT;
        private readonly double[] mE1, mE2;

        public MemberElement(Member member)
        {
            mMember = member;
            if (member.Node1 == null || member.Node2 == null || member.Node1 == member.Node2)
                throw Bad("has the same node at both ends");
            mL = member.Length;
            mR1 = Math.Max(0, member.RigidEnd1);
            mR2 = Math.Max(0, member.RigidEnd2);
            if (mL <= 0 || mL - mR1 - mR2 <= 1e-9 * mL)
                throw Bad("has no flexible length");
            if (member.E <= 0 || member.A <= 0)
                throw Bad("needs E and A greater than zero");
            mAxes = member.LocalAxes();

            double iy = member.Iy, iz = member.Iz, j = member.J, g = member.G;
            if (member.IsTruss)
            {
                // Only the axial stiffness reaches the nodes; the bending and torsion properties
                // just keep the released inner rotations well defined.
                double r2 = member.A * member.A;
                iy = iy > 0 ? iy : r2;
                iz = iz > 0 ? iz : r2;
                j = j > 0 ? j : r2;
                g = g > 0 ? g : member.E;
            }
            else if (iy <= 0 || iz <= 0 || j <= 0 || g <= 0)
                throw Bad("needs G, Iy, Iz and J greater than zero");
            mFA = 1 / (member.E * member.A);
            mFT = 1 / (g * j);
            mFY = 1 / (member.E * iy);
            mFZ = 1 / (member.E * iz);
            mFVy = member.ShearAreaY > 0 ? 1 / (g * member.ShearAreaY) : 0;
            mFVz = member.ShearAreaZ > 0 ? 1 / (g * member.ShearAreaZ) : 0;

            mKSeg = SegmentStiffness();

            // End connections: a released or semi-rigid DOF gets an inner DOF joined by a spring.
            mInternal = new int[12];
            mSpring = new double[12];
            int count = 0;
            for (int d = 0; d < 12; d++)
            {
                bool released = member.Releases[d] || (member.IsTruss && d % 6 >= 3);
                if (released || member.EndSprings[d] != null)
                {
                    mInternal[d] = count++;
                    mSpring[d] = released ? 0 : Math.Max(0, member.EndSprings[d].InitialStiffness);
                }
                else
                    mInternal[d] = -1;
            }
            InternalCount = count;

            double[] x = { mAxes[0, 0], mAxes[0, 1], mAxes[0, 2] };
            double[] n1 = { member.Node1.X, member.Node1.Y, member.Node1.Z }, n2 = { member.Node2.X, member.Node2.Y, member.Node2.Z };
            double[] p1 = member.EndPoint(1), p2 = member.EndPoint(2);
            mE1 = new double[3];
            mE2 = new double[3];
            for (int i = 0; i < 3; i++)
            {
                mE1[i] = p1[i] - n1[i] + mR1 * x[i];
                mE2[i] = p2[i] - n2[i] - mR2 * x[i];
            }
            mT = new double[12, 12];
            FillRigidLink(0, mE1);
            FillRigidLink(6, mE2);
            Condense(new double[12], out double[,] kc, out _);
            GlobalStiffness = DenseMatrix.Congruent(mT, kc);
        }

        public Member Member => mMember;

        public double Length => mL;

        public int InternalCount { get; }

        /// <summary>12×12 stiffness on the global DOFs of node 1 and node 2.</summary>
        public double[,] GlobalStiffness { get; }

        /// <summary>Local x, y, z (rows) in global coordinates.</summary>
        public double[,] Axes => mAxes;

        private FEAStopException Bad(string what)
            => new FEAStopException("Member " + mMember.Name + " " + what + ".", ETTaskError.BAD_MODEL, mMember);

        private double Flexible => mL - mR1 - mR2;

        private double SegmentEnd => mL - mR2;

        // u_local(segment end) = R (t + θ × e), θ_local = R θ
        private void FillRigidLink(int o, double[] e)
        {
            double[,] skew = { { 0, -e[2], e[1] }, { e[2], 0, -e[0] }, { -e[1], e[0], 0 } };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    mT[o + i, o + j] = mAxes[i, j];
                    mT[o + 3 + i, o + 3 + j] = mAxes[i, j];
                    double s = 0;
                    for (int k = 0; k < 3; k++)
                        s -= mAxes[i, k] * skew[k, j];
                    mT[o + i, o + 3 + j] = s;
                }
        }

        private double[,] SegmentStiffness()
        {
            var c = new double[6, 6];
            for (int j = 0; j < 6; j++)
            {
                var f2 = new double[6];
                f2[j] = 1;
                double[] u = Displacement(SegmentEnd, new double[6], StartForceFromEnd(f2), null);
                for (int i = 0; i < 6; i++)
                    c[i, j] = u[i];
            }
            double[,] k22 = DenseMatrix.Inverse(c);
            double lf = Flexible;
            var gamma = new double[6, 6];
            for (int i = 0; i < 6; i++)
                gamma[i, i] = 1;
            gamma[1, 5] = lf;
            gamma[2, 4] = -lf;
            double[,] k21 = DenseMatrix.Multiply(k22, gamma);
            double[,] k11 = DenseMatrix.Congruent(gamma, k22);
            var k = new double[12, 12];
            for (int i = 0; i < 6; i++)
                for (int j = 0; j < 6; j++)
                {
                    k[i, j] = k11[i, j];
                    k[i + 6, j] = -k21[i, j];
                    k[j, i + 6] = -k21[i, j];
                    k[i + 6, j + 6] = k22[i, j];
                }
            return k;
        }

        /// <summary>The end-1 force that balances a force f2 at end 2 of the flexible part (no span loads).</summary>
        private double[] StartForceFromEnd(double[] f2)
        {
            double lf = Flexible;
            return new[] { -f2[0], -f2[1], -f2[2], -f2[3], -(f2[4] - lf * f2[2]), -(f2[5] + lf * f2[1]) };
        }

        /// <summary>Force (6) acting at position 'at' moved to a moment centre at 'about'.</summary>
        private static double[] Move(double[] f, double at, double about)
        {
            double d = at - about;
            return new[] { f[0], f[1], f[2], f[3], f[4] - d * f[2], f[5] + d * f[1] };
        }

        /// <summary>Resultant (local forces, moments about 'about') of the pieces within [from, to) or [from, to].</summary>
        private static double[] Resultant(List<Piece> pieces, double from, double to, double about, bool inclusiveEnd)
        {
            var r = new double[6];
            if (pieces == null)
                return r;
            foreach (Piece p in pieces)
            {
                if (p.Kind == 0 || p.Kind == 1)
                {
                    if (p.A < from || p.A > to || (p.A == to && !inclusiveEnd))
                        continue;
                    if (p.Kind == 1)
                        r[3 + p.Axis] += p.WA;
                    else
                        AddForce(r, p.Axis, p.WA, (p.A - about) * p.WA);
                }
                else if (p.Kind == 2)
                {
                    double a = Math.Max(p.A, from), b = Math.Min(p.B, to);
                    if (b <= a)
                        continue;
                    double wa = p.W(a), wb = p.W(b), f = (wa + wb) / 2 * (b - a);
                    AddForce(r, p.Axis, f, (b - a) * (b - a) * (wa + 2 * wb) / 6 + (a - about) * f);
                }
                else if (p.Kind == 5)
                {
                    double a = Math.Max(p.A, from), b = Math.Min(p.B, to);
                    if (b > a)
                        r[3 + p.Axis] += (p.W(a) + p.W(b)) / 2 * (b - a);
                }
            }
            return r;
        }

        private static void AddForce(double[] r, int axis, double f, double firstMoment)
        {
            r[axis] += f;
            if (axis == 1)
                r[5] += firstMoment;
            else if (axis == 2)
                r[4] -= firstMoment;
        }

        /// <summary>Section forces at x in the flexible part, from the force f1 on the part's start.</summary>
        private double[] SegmentForces(double x, double[] f1, List<Piece> pieces)
        {
            double[] m = Move(f1, mR1, x);
            double[] r = Resultant(pieces, mR1, x, x, false);
            var s = new double[6];
            for (int i = 0; i < 6; i++)
                s[i] = -m[i] - r[i];
            return s;
        }

        /// <summary>Local displacements at x in the flexible part from the start displacements u1 and force f1.</summary>
        private double[] Displacement(double x, double[] u1, double[] f1, List<Piece> pieces)
        {
            var cuts = new List<double> { mR1, x };
            if (pieces != null)
                foreach (Piece p in pieces)
                {
                    if (p.A > mR1 && p.A < x)
                        cuts.Add(p.A);
                    if ((p.Kind == 2 || p.Kind == 5) && p.B > mR1 && p.B < x)
                        cuts.Add(p.B);
                }
            cuts.Sort();
            double iN = 0, iT = 0, iMy = 0, iMz = 0, jMy = 0, jMz = 0, iVy = 0, iVz = 0, strain = 0;
            for (int c = 0; c + 1 < cuts.Count; c++)
            {
                double a = cuts[c], b = cuts[c + 1], h = (b - a) / 2, mid = (a + b) / 2;
                if (h <= 0)
                    continue;
                for (int g = 0; g < 3; g++)
                {
                    double xi = mid + h * sGauss[g], w = h * sWeight[g];
                    double[] s = SegmentForces(xi, f1, pieces);
                    iN += w * s[0];
                    iVy += w * s[1];
                    iVz += w * s[2];
                    iT += w * s[3];
                    iMy += w * s[4];
                    iMz += w * s[5];
                    jMy += w * (x - xi) * s[4];
                    jMz += w * (x - xi) * s[5];
                }
            }
            // Thermal curvatures: an expanding +y face bends the member towards -y (v'' = -k), an
            // expanding +z face towards -z (w'' = -k, so ry' = +k).
            double kzRot = 0, kzDisp = 0, kyRot = 0, kyDisp = 0;
            if (pieces != null)
                foreach (Piece p in pieces)
                {
                    double s = Math.Max(p.A, mR1), e = Math.Min(p.B, x);
                    if (p.Kind == 3)
                        strain += p.WA * Math.Max(0, e - s);
                    else if (p.Kind == 4 && e > s)
                    {
                        double turn = p.WA * (e - s), move = p.WA * ((x - s) * (x - s) - (x - e) * (x - e)) / 2;
                        if (p.Axis == 1)
                        {
                            kzRot -= turn;
                            kzDisp -= move;
                        }
                        else
                        {
                            kyRot += turn;
                            kyDisp -= move;
                        }
                    }
                }
            double sl = x - mR1;
            return new[]
            {
                u1[0] + mFA * iN + strain,
                u1[1] + u1[5] * sl + mFZ * jMz + mFVy * iVy + kzDisp,
                u1[2] - u1[4] * sl - mFY * jMy + mFVz * iVz + kyDisp,
                u1[3] + mFT * iT,
                u1[4] + mFY * iMy + kyRot,
                u1[5] + mFZ * iMz + kzRot
            };
        }

        /// <summary>Fixed-end forces (on the flexible part's ends, local) of the span loads.</summary>
        private double[] FixedEndForces(List<Piece> pieces)
        {
            var f0 = new double[12];
            if (pieces == null || pieces.Count == 0)
                return f0;
            double[] r = Resultant(pieces, mR1, SegmentEnd, mR1, false);
            var f1c = new double[6];
            for (int i = 0; i < 6; i++)
                f1c[i] = -r[i];
            double[] tip = Displacement(SegmentEnd, new double[6], f1c, pieces);
            var k22 = new double[6, 6];
            for (int i = 0; i < 6; i++)
                for (int j = 0; j < 6; j++)
                    k22[i, j] = mKSeg[i + 6, j + 6];
            double[] r2 = DenseMatrix.Multiply(k22, tip);
            for (int i = 0; i < 6; i++)
                r2[i] = -r2[i];
            double[] f1r = StartForceFromEnd(r2);
            for (int i = 0; i < 6; i++)
            {
                f0[i] = f1c[i] + f1r[i];
                f0[i + 6] = r2[i];
            }
            return f0;
        }

        /// <summary>
        /// The stiffness kc and fixed-end forces fc on the outer DOFs of the flexible part's ends
        /// after the inner (released / semi-rigid) DOFs are condensed out.
        /// </summary>
        private void Condense(double[] f0, out double[,] kc, out double[] fc)
        {
            kc = new double[12, 12];
            fc = new double[12];
            int m = InternalCount;
            if (m == 0)
            {
                Array.Copy(mKSeg, kc, 144);
                Array.Copy(f0, fc, 12);
                return;
            }
            BuildFull(f0, out double[,] kee, out double[,] kei, out double[,] kii, out double[] fe, out double[] fi);
            for (int j = 0; j < 12; j++)
            {
                var col = new double[m];
                for (int i = 0; i < m; i++)
                    col[i] = kei[j, i];
                double[] x = DenseMatrix.SolveSemiDefinite(kii, col);
                for (int i = 0; i < 12; i++)
                {
                    double s = kee[i, j];
                    for (int q = 0; q < m; q++)
                        s -= kei[i, q] * x[q];
                    kc[i, j] = s;
                }
            }
            double[] xf = DenseMatrix.SolveSemiDefinite(kii, fi);
            for (int i = 0; i < 12; i++)
            {
                double s = fe[i];
                for (int q = 0; q < m; q++)
                    s -= kei[i, q] * xf[q];
                fc[i] = s;
            }
        }

        private void BuildFull(double[] f0, out double[,] kee, out double[,] kei, out double[,] kii, out double[] fe, out double[] fi)
        {
            int m = InternalCount;
            kee = new double[12, 12];
            kei = new double[12, m];
            kii = new double[m, m];
            fe = new double[12];
            fi = new double[m];
            for (int i = 0; i < 12; i++)
            {
                int ii = mInternal[i];
                if (ii < 0)
                    fe[i] = f0[i];
                else
                    fi[ii] = f0[i];
                for (int j = 0; j < 12; j++)
                {
                    int jj = mInternal[j];
                    if (ii < 0 && jj < 0)
                        kee[i, j] += mKSeg[i, j];
                    else if (ii < 0)
                        kei[i, jj] += mKSeg[i, j];
                    else if (jj >= 0)
                        kii[ii, jj] += mKSeg[i, j];
                }
            }
            for (int d = 0; d < 12; d++)
            {
                int q = mInternal[d];
                if (q < 0)
                    continue;
                kee[d, d] += mSpring[d];
                kii[q, q] += mSpring[d];
                kei[d, q] -= mSpring[d];
            }
        }

        /// <summary>
        /// Splits the case's loads on this member into local pieces (global directions resolved,
        /// self weight added as a uniform load along the whole length).
        /// </summary>
        public List<Piece> Pieces(IEnumerable<FEMemberLoad> loads, double[] gravity)
        {
            var pieces = new List<Piece>();
            if (loads != null)
                foreach (FEMemberLoad l in loads)
                {
                    if (l.Type == FEMemberLoadType.Thermal)
                    {
                        pieces.Add(new Piece { Kind = 3, Axis = 0, A = 0, B = mL, WA = l.Magnitude1, WB = l.Magnitude1 });
                        continue;
                    }
                    if (l.Type == FEMemberLoadType.ThermalGradient)
                    {
                        if (l.Direction == FEMemberDirection.LocalY || l.Direction == FEMemberDirection.LocalZ)
                            pieces.Add(new Piece { Kind = 4, Axis = (int)l.Direction, A = 0, B = mL, WA = l.Magnitude1, WB = l.Magnitude1 });
                        continue;
                    }
                    int kind = l.Type == FEMemberLoadType.PointForce ? 0 : l.Type == FEMemberLoadType.PointMoment ? 1
                        : l.Type == FEMemberLoadType.DistributedMoment ? 5 : 2;
                    double a = Math.Max(0, Math.Min(mL, l.Start)), b = kind >= 2 ? Math.Max(a, Math.Min(mL, l.End)) : a;
                    if (l.Direction <= FEMemberDirection.LocalZ)
                        pieces.Add(new Piece { Kind = kind, Axis = (int)l.Direction, A = a, B = b, WA = l.Magnitude1, WB = l.Magnitude2 });
                    else
                        for (int i = 0; i < 3; i++)
                        {
                            double c = mAxes[i, (int)l.Direction - 3];
                            if (Math.Abs(c) > 1e-12)
                                pieces.Add(new Piece { Kind = kind, Axis = i, A = a, B = b, WA = c * l.Magnitude1, WB = c * l.Magnitude2 });
                        }
                }
            if (gravity != null && mMember.Density != 0)
            {
                double w = mMember.Density * mMember.A;
                for (int i = 0; i < 3; i++)
                {
                    double c = w * (mAxes[i, 0] * gravity[0] + mAxes[i, 1] * gravity[1] + mAxes[i, 2] * gravity[2]);
                    if (Math.Abs(c) > 1e-14 * Math.Abs(w))
                        pieces.Add(new Piece { Kind = 2, Axis = i, A = 0, B = mL, WA = c, WB = c });
                }
            }
            return pieces;
        }

        /// <summary>The global nodal loads (12) equivalent to the pieces.</summary>
        public double[] EquivalentNodalLoads(List<Piece> pieces)
        {
            Condense(FixedEndForces(pieces), out _, out double[] fc);
            double[] p = DenseMatrix.TransposeMultiply(mT, fc);
            for (int i = 0; i < 12; i++)
                p[i] = -p[i];
            double[] z = RigidZoneNodalLoads(pieces);
            for (int i = 0; i < 12; i++)
                p[i] += z[i];
            return p;
        }

        /// <summary>Loads on the rigid zones, carried straight to the nodes (global, 12).</summary>
        private double[] RigidZoneNodalLoads(List<Piece> pieces)
        {
            var p = new double[12];
            if (mR1 > 0)
                ToNode(Resultant(pieces, 0, mR1, mR1, false), mE1, p, 0);
            ToNode(Resultant(pieces, SegmentEnd, mL, SegmentEnd, true), mE2, p, 6);
            return p;
        }

        // A local resultant about the point at node + e, added to the node's global loads.
        private void ToNode(double[] local, double[] e, double[] p, int o)
        {
            var f = new double[3];
            var m = new double[3];
            for (int i = 0; i < 3; i++)
                for (int k = 0; k < 3; k++)
                {
                    f[i] += mAxes[k, i] * local[k];
                    m[i] += mAxes[k, i] * local[3 + k];
                }
            p[o] += f[0];
            p[o + 1] += f[1];
            p[o + 2] += f[2];
            p[o + 3] += m[0] + e[1] * f[2] - e[2] * f[1];
            p[o + 4] += m[1] + e[2] * f[0] - e[0] * f[2];
            p[o + 5] += m[2] + e[0] * f[1] - e[1] * f[0];
        }

        /// <summary>
        /// Recovers the member from its nodes' global displacements (12). nodeForces receives the
        /// forces the member needs from its nodes (global, K u - p).
        /// </summary>
        public MemberRecovery Recover(List<Piece> pieces, double[] nodeDisplacements, out double[] nodeForces)
        {
            double[] f0 = FixedEndForces(pieces);
            double[] ue = DenseMatrix.Multiply(mT, nodeDisplacements);
            var um = (double[])ue.Clone();
            if (InternalCount > 0)
            {
                BuildFull(f0, out _, out double[,] kei, out double[,] kii, out _, out double[] fi);
                var rhs = new double[InternalCount];
                for (int q = 0; q < InternalCount; q++)
                {
                    double s = -fi[q];
                    for (int i = 0; i < 12; i++)
                        s -= kei[i, q] * ue[i];
                    rhs[q] = s;
                }
                double[] ui = DenseMatrix.SolveSemiDefinite(kii, rhs);
                for (int d = 0; d < 12; d++)
                    if (mInternal[d] >= 0)
                        um[d] = ui[mInternal[d]];
            }
            double[] fs = DenseMatrix.Multiply(mKSeg, um);
            for (int i = 0; i < 12; i++)
                fs[i] += f0[i];
            // Outer end forces: through the connection springs these equal the part's end forces.
            nodeForces = DenseMatrix.TransposeMultiply(mT, fs);
            double[] z = RigidZoneNodalLoads(pieces);
            for (int i = 0; i < 12; i++)
                nodeForces[i] -= z[i];

            var fseg1 = new double[6];
            var fseg2 = new double[6];
            var u1 = new double[6];
            Array.Copy(fs, 0, fseg1, 0, 6);
            Array.Copy(fs, 6, fseg2, 0, 6);
            Array.Copy(um, 0, u1, 0, 6);
            double[] q1 = Resultant(pieces, 0, mR1, 0, false), m1 = Move(fseg1, mR1, 0);
            double[] q2 = Resultant(pieces, SegmentEnd, mL, mL, true), m2 = Move(fseg2, SegmentEnd, mL);
            var end1 = new double[6];
            var end2 = new double[6];
            for (int i = 0; i < 6; i++)
            {
                end1[i] = m1[i] - q1[i];
                end2[i] = m2[i] - q2[i];
            }
            var g1 = new double[6];
            var g2 = new double[6];
            Array.Copy(nodeDisplacements, 0, g1, 0, 6);
            Array.Copy(nodeDisplacements, 6, g2, 0, 6);
            return new MemberRecovery(this, pieces, fseg1, u1, end1, end2, g1, g2);
        }

        /// <summary>Section forces at x (0..L) given the recovered end forces.</summary>
        internal double[] ForcesAt(double x, MemberRecovery r)
        {
            if (x < mR1)
            {
                double[] m = Move(r.EndForces1, 0, x), q = Resultant(r.Pieces, 0, x, x, false);
                return new[] { -m[0] - q[0], -m[1] - q[1], -m[2] - q[2], -m[3] - q[3], -m[4] - q[4], -m[5] - q[5] };
            }
            if (x > SegmentEnd)
            {
                double[] m = Move(r.EndForces2, mL, x), q = Resultant(r.Pieces, x, mL, x, true);
                return new[] { m[0] + q[0], m[1] + q[1], m[2] + q[2], m[3] + q[3], m[4] + q[4], m[5] + q[5] };
            }
            return SegmentForces(x, r.SegmentForces1, r.Pieces);
        }

        /// <summary>Local displacements (dx, dy, dz, rx, ry, rz) at x (0..L).</summary>
        internal double[] DisplacementsAt(double x, MemberRecovery r)
        {
            if (x >= mR1 && x <= SegmentEnd)
                return Displacement(x, r.SegmentDisplacements1, r.SegmentForces1, r.Pieces);
            // Rigid zone: the rigid-body motion of its node.
            bool first = x < mR1;
            double[] g = first ? r.Node1Displacements : r.Node2Displacements;
            double[] e = first ? mE1 : mE2;
            double dx = first ? x - mR1 : x - SegmentEnd;
            var v = new double[3];
            for (int i = 0; i < 3; i++)
                v[i] = e[i] + dx * mAxes[0, i];
            double[] t = { g[0] + g[4] * v[2] - g[5] * v[1], g[1] + g[5] * v[0] - g[3] * v[2], g[2] + g[3] * v[1] - g[4] * v[0] };
            var local = new double[6];
            for (int i = 0; i < 3; i++)
                for (int k = 0; k < 3; k++)
                {
                    local[i] += mAxes[i, k] * t[k];
                    local[3 + i] += mAxes[i, k] * g[3 + k];
                }
            return local;
        }
    }
}
