using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Members;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// Picks the design type a member is grouped under when the user does not choose one.
    /// </summary>
    public static class AutoGroup
    {
        /// <summary>
        /// How far (as a sine of the angle) a member may lean from the vertical and still be taken
        /// for a column.
        /// </summary>
        private const double VerticalTolerance = 0.01;

        /// <summary>
        /// The design type that fits the member's material (and, for concrete, its orientation:
        /// vertical members are columns, the rest beams). The code checks of concrete, wood,
        /// aluminum and cold-formed steel need the advanced level; without it those members get
        /// the generic design. Unknown for rigid links and members without material or section.
        /// </summary>
        public static MemberDesignType BestType(DesignMember member, bool hasAdvanced, Cartesian verticalDirection)
        {
            var model = member?.Member;
            if (model == null || model.Material == null || model.Section == null || model.IsARigidLink)
                return MemberDesignType.Unknown;

            MemberDesignType type;
            string family = model.Material.Path ?? string.Empty;
            if (model.Material.IsConcrete())
                type = IsVertical(member, verticalDirection) ? MemberDesignType.ConcreteColumn : MemberDesignType.ConcreteBeam;
            else if (family.StartsWith("Steel", StringComparison.OrdinalIgnoreCase))
                type = IsColdFormed(member) ? MemberDesignType.ColdForm : MemberDesignType.Steel;
            else if (family.StartsWith("Aluminum", StringComparison.OrdinalIgnoreCase))
                type = MemberDesignType.Aluminum;
            else if (family.StartsWith("Wood", StringComparison.OrdinalIgnoreCase))
                type = MemberDesignType.Wood;
            else
                type = MemberDesignType.Generic;

            if (!hasAdvanced && type != MemberDesignType.Steel && type != MemberDesignType.Generic)
                return MemberDesignType.Generic;
            return type;
        }

        /// <summary>
        /// The members can be designed in one group: the same material, section and length, and
        /// both vertical or both not.
        /// </summary>
        public static bool Alike(DesignMember a, DesignMember b, Cartesian verticalDirection)
        {
            return a.Member.Material?.ShortName == b.Member.Material?.ShortName
                   && a.Member.Section.IsSameSection(b.Member.Section)
                   && DoubleUtility.EngineeringEquals(a.Length, b.Length)
                   && IsVertical(a, verticalDirection) == IsVertical(b, verticalDirection);
        }

        /// <summary>
        /// The member runs along the vertical axis (within <see cref="VerticalTolerance"/>).
        /// </summary>
        private static bool IsVertical(DesignMember member, Cartesian verticalDirection)
        {
            if (member.Length <= 0)
                return false;
            IVector3D axis = member.Member.LocalX;
            IVector3D up = Vector3D.GlobalVector(verticalDirection);
            double along = Math.Abs(axis.X * up.X + axis.Y * up.Y + axis.Z * up.Z);
            return Math.Sqrt(Math.Max(0, 1 - along * along)) <= VerticalTolerance;
        }

        /// <summary>
        /// The section is a cold-formed shape from the shape database.
        /// </summary>
        private static bool IsColdFormed(DesignMember member)
        {
            return member.Section is DB_Base shape
                   && ((shape.Source ?? string.Empty).IndexOf("CFS", StringComparison.OrdinalIgnoreCase) >= 0
                       || (shape.Source ?? string.Empty).IndexOf("Cold", StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
