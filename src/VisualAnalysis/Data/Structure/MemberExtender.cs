using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Members to lengthen (or, with a boundary, trim) at one end: either by a length, or to
    /// where their line meets a boundary member's line.
    /// </summary>
    public class MemberExtender
    {
        public MemberExtender(IEnumerable<Member> members, Member boundary, double length)
        {
            OriginalMembers = new List<Member>(members);
            Boundary = boundary;
            Length = length;
        }

        public IReadOnlyList<Member> OriginalMembers { get; }

        /// <summary>
        /// The member to extend to, or null to extend by Length.
        /// </summary>
        public Member Boundary { get; }

        public double Length { get; }

        /// <summary>
        /// Whether the end at Node2 (true) or Node1 moves: the end nearer the boundary, or Node2
        /// when extending by a length.
        /// </summary>
        public bool MovesEnd(Member m)
            => Boundary == null || m.Node2.DistanceTo(Boundary.MidPoint()) <= m.Node1.DistanceTo(Boundary.MidPoint());

        /// <summary>
        /// Where the moving end goes, or null when the member's line never meets the boundary's.
        /// </summary>
        public Point3D NewEndPoint(Member m)
        {
            bool end2 = MovesEnd(m);
            Node fixedNode = end2 ? m.Node1 : m.Node2, moving = end2 ? m.Node2 : m.Node1;
            var dir = new Vector3D(moving, fixedNode, true);
            if (Boundary == null)
                return new Point3D(moving.X + dir.X * Length, moving.Y + dir.Y * Length, moving.Z + dir.Z * Length);
            // Closest points of two lines; they meet when those coincide.
            var u = dir;
            var v = new Vector3D(Boundary.Node2, Boundary.Node1, true);
            var w = new Vector3D(fixedNode, Boundary.Node1);
            double b = u.Dot(v), d = u.Dot(w), e = v.Dot(w);
            double den = 1 - b * b;
            if (den < 1e-12)
                return null;
            double s = (b * e - d) / den, t = (e - b * d) / den;
            var p = new Point3D(fixedNode.X + s * u.X, fixedNode.Y + s * u.Y, fixedNode.Z + s * u.Z);
            var q = new Point3D(Boundary.Node1.X + t * v.X, Boundary.Node1.Y + t * v.Y, Boundary.Node1.Z + t * v.Z);
            return p.DistanceTo(q) <= 1e-6 * System.Math.Max(1, m.Length) && s > 0 ? p : null;
        }
    }
}
