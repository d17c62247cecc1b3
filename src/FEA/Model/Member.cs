using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A 3-D frame member of the engine model (a prismatic beam with axial, torsion, bending and,
    /// when shear areas are given, shear deformation), or an axial-only truss member.
    /// Local axes: x runs from end 1 to end 2; y and z follow from the reference vector (or the
    /// default rule of MemberTransformationMatrix) turned by the roll angle Beta.
    /// End DOFs are numbered Fx1, Fy1, Fz1, Mx1, My1, Mz1, Fx2 … Mz2 (local) for releases and
    /// semi-rigid springs. Member end i lies at node i plus Offset i (global); the first
    /// RigidEnd1 and the last RigidEnd2 of the length between the member ends are rigid.
    /// </summary>
    public class Member : FEAData
    {
        public Member(string name, FENode node1, FENode node2)
        {
            Name = name;
            Node1 = node1;
            Node2 = node2;
        }

        public string Name { get; set; }

        public FENode Node1 { get; set; }

        public FENode Node2 { get; set; }

        /// <summary>The position of the member in FEModel.Members.</summary>
        public int Index { get; internal set; } = -1;

        public double E { get; set; }

        public double G { get; set; }

        public double A { get; set; }

        public double Iy { get; set; }

        public double Iz { get; set; }

        public double J { get; set; }

        /// <summary>Shear area along local y; zero ignores shear deformation.</summary>
        public double ShearAreaY { get; set; }

        /// <summary>Shear area along local z; zero ignores shear deformation.</summary>
        public double ShearAreaZ { get; set; }

        /// <summary>Density times the load case gravity vector gives the self weight per volume.</summary>
        public double Density { get; set; }

        /// <summary>Roll angle about local x, radians, applied after the reference vector rule.</summary>
        public double Beta { get; set; }

        /// <summary>Optional: local y lies in the plane of local x and this global vector, on its side.</summary>
        public IVector3D ReferenceVector { get; set; }

        /// <summary>Axial only: the end rotations are released and only Fx carries load.</summary>
        public bool IsTruss { get; set; }

        /// <summary>Released end DOFs (12, local, see the class summary).</summary>
        public bool[] Releases { get; } = new bool[12];

        /// <summary>Semi-rigid end springs (12, local; null = rigid); the linear analysis uses the initial stiffness.</summary>
        public SemiRigidConnection[] EndSprings { get; } = new SemiRigidConnection[12];

        /// <summary>Rigid length at end 1, measured along the member from the member end.</summary>
        public double RigidEnd1 { get; set; }

        /// <summary>Rigid length at end 2, measured along the member from the member end.</summary>
        public double RigidEnd2 { get; set; }

        /// <summary>Global vector from node 1 to member end 1 (null = none).</summary>
        public IVector3D Offset1 { get; set; }

        /// <summary>Global vector from node 2 to member end 2 (null = none).</summary>
        public IVector3D Offset2 { get; set; }

        /// <summary>Member end i in global coordinates (node plus offset).</summary>
        public double[] EndPoint(int end)
        {
            FENode n = end == 1 ? Node1 : Node2;
            IVector3D o = end == 1 ? Offset1 : Offset2;
            return new[] { n.X + (o?.X ?? 0), n.Y + (o?.Y ?? 0), n.Z + (o?.Z ?? 0) };
        }

        /// <summary>The distance between the member ends.</summary>
        public double Length
        {
            get
            {
                double[] p1 = EndPoint(1), p2 = EndPoint(2);
                return Math.Sqrt((p2[0] - p1[0]) * (p2[0] - p1[0]) + (p2[1] - p1[1]) * (p2[1] - p1[1]) + (p2[2] - p1[2]) * (p2[2] - p1[2]));
            }
        }

        /// <summary>The 3×3 rotation whose rows are local x, y, z in global coordinates.</summary>
        public double[,] LocalAxes()
        {
            double[] p1 = EndPoint(1), p2 = EndPoint(2);
            var t = new double[3, 3];
            MemberTransformationMatrix(new Pt(p1), new Pt(p2), ReferenceVector, Beta, t);
            return t;
        }

        /// <summary>
        /// Fills <paramref name="transform"/> (3×3) with the member rotation: row 0 is local x (start to
        /// end), rows 1 and 2 local y and z in global coordinates. Before the roll angle beta, local z is
        /// horizontal (x × global Y) and local y points up; a member along global Y takes z = global Z.
        /// </summary>
        public static void MemberTransformationMatrix(IPoint3D start, IPoint3D end, double beta, double[,] transform)
            => MemberTransformationMatrix(start, end, null, beta, transform);

        /// <summary>
        /// As the other overload, but with a reference vector: local y lies in the plane of local x and
        /// the reference, on its side (null uses the global Y rule). Then y and z are rolled by beta.
        /// </summary>
        public static void MemberTransformationMatrix(IPoint3D start, IPoint3D end, IVector3D reference, double beta, double[,] transform)
        {
            double[] x = { end.X - start.X, end.Y - start.Y, end.Z - start.Z };
            Normalize(x);
            double[] z;
            if (reference != null)
            {
                z = Cross(x, new[] { reference.X, reference.Y, reference.Z });
                if (Normalize(z) < 1e-9)
                    z = null;
            }
            else
                z = null;
            if (z == null)
            {
                z = Cross(x, new[] { 0.0, 1.0, 0.0 });
                if (Normalize(z) < 1e-9)
                    z = new[] { 0.0, 0.0, 1.0 };
            }
            double[] y = Cross(z, x);
            Normalize(y);
            double c = Math.Cos(beta), s = Math.Sin(beta);
            for (int i = 0; i < 3; i++)
            {
                transform[0, i] = x[i];
                transform[1, i] = c * y[i] + s * z[i];
                transform[2, i] = -s * y[i] + c * z[i];
            }
        }

        private static double[] Cross(double[] a, double[] b)
            => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };

        private static double Normalize(double[] v)
        {
            double l = Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
            if (l > 0)
                for (int i = 0; i < 3; i++)
                    v[i] /= l;
            return l;
        }

        private sealed class Pt : IPoint3D
        {
            public Pt(double[] p) { X = p[0]; Y = p[1]; Z = p[2]; }
            public double X { get; }
            public double Y { get; }
            public double Z { get; }
        }

        public override string ToString() => "Member " + Name;
    }
}
