using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// Whether a connection can be designed as a given kind: a framing connection (shear tab,
    /// welded flange plate) needs a member to frame into and suitable end releases; a base plate
    /// needs a column end on a support.
    /// </summary>
    public static class ConnectionController
    {
        /// <summary>
        /// How far (as the sine of the angle) a column may lean off the vertical axis.
        /// </summary>
        private const double VerticalTolerance = 0.01;

        /// <summary>
        /// Why the connection cannot be of the kind, or null when it can.
        /// </summary>
        public static string ValidateConnection(Connection connection, CxnType type, VAModel model)
        {
            switch (type)
            {
                case CxnType.ShearTab:
                    return ValidateFraming(connection, ShearTab.Instance, model);
                case CxnType.WeldedFlangePlate:
                    return ValidateFraming(connection, WeldedFlangePlate.Instance, model);
                default:
                    return ValidateBasePlate(connection, model);
            }
        }

        /// <summary>
        /// The members (not rigid links) other than the connection's own that meet at its node,
        /// which it may frame into.
        /// </summary>
        public static IEnumerable<Member> SupportingMembers(Connection connection, VAModel model)
        {
            var node = connection.Node;
            return model.Members.Where(m => m != connection.Member && !m.IsARigidLink && (m.Node1 == node || m.Node2 == node));
        }

        /// <summary>
        /// Valid when the kind accepts the end with some member at the node as its support.
        /// </summary>
        private static string ValidateFraming(Connection connection, ShearTab kind, VAModel model)
        {
            if (!connection.CanCheck)
                return $"{connection.Name} is the end of a rigid link.";
            var supports = SupportingMembers(connection, model).ToList();
            if (supports.Count == 0)
                return $"{connection.Name} frames into no other member.";
            string first = null;
            foreach (var support in supports)
            {
                string error = kind.Validate(connection, support.Section?.Shape);
                if (error == null)
                    return null;
                first = first ?? error;
            }
            return first;
        }

        /// <summary>
        /// Valid for the end of a column (a member along the vertical axis) whose node is
        /// supported vertically and meets no other member, with an I-shape or tube section.
        /// </summary>
        private static string ValidateBasePlate(Connection connection, VAModel model)
        {
            if (!connection.CanCheck)
                return $"{connection.Name} is the end of a rigid link.";
            var member = connection.Member;
            Cartesian vertical = model.VerticalAxis;
            if (!IsVertical(member, vertical))
                return $"{member.Name} is not a column, so {connection.Name} cannot have a base plate.";
            var node = connection.Node;
            if (node == null || !node.IsSupportedIn((GlobalDOF)(int)vertical))
                return $"The node of {connection.Name} is not a support, so it cannot have a base plate.";
            if (SupportingMembers(connection, model).Any())
                return $"Other members meet at the base of {connection.Name}.";
            var section = member.Section?.Shape;
            if (!(section is I_IShape || section is IRectangularTube || section is DB_RoundTube))
                return $"The section of {member.Name} does not suit a base plate.";
            return null;
        }

        private static bool IsVertical(Member member, Cartesian vertical)
        {
            if (member.Length <= 0)
                return false;
            IVector3D axis = member.LocalX;
            IVector3D up = Vector3D.GlobalVector(vertical);
            double along = Math.Abs(axis.X * up.X + axis.Y * up.Y + axis.Z * up.Z);
            return Math.Sqrt(Math.Max(0, 1 - along * along)) <= VerticalTolerance;
        }
    }
}
