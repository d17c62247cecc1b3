using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The texts of the member load directions.
    /// </summary>
    public static class MemberLoadExtensions
    {
        /// <summary>
        /// Every direction, in order.
        /// </summary>
        public static IReadOnlyList<MemberLoadDirection> Directions { get; } = Enum.GetValues(typeof(MemberLoadDirection)).Cast<MemberLoadDirection>().ToList();

        /// <summary>
        /// The text of a direction, e.g. "Force Global X" or "Shear Local Y".
        /// </summary>
        public static string Name(this MemberLoadDirection direction)
        {
            switch (direction)
            {
                case MemberLoadDirection.ForceGlobalX: return "Force Global X";
                case MemberLoadDirection.ForceGlobalY: return "Force Global Y";
                case MemberLoadDirection.ForceGlobalZ: return "Force Global Z";
                case MemberLoadDirection.MomentGlobalX: return "Moment Global X";
                case MemberLoadDirection.MomentGlobalY: return "Moment Global Y";
                case MemberLoadDirection.MomentGlobalZ: return "Moment Global Z";
                case MemberLoadDirection.AxialForce: return "Axial Force";
                case MemberLoadDirection.ShearLocalY: return "Shear Local Y";
                case MemberLoadDirection.ShearLocalZ: return "Shear Local Z";
                case MemberLoadDirection.Torsion: return "Torsion";
                case MemberLoadDirection.MomentLocalY: return "Moment Local Y";
                case MemberLoadDirection.MomentLocalZ: return "Moment Local Z";
                default: return "Axial Strain";
            }
        }

        /// <summary>
        /// The direction of a text of <see cref="Name"/> (or the enum name), ignoring case and
        /// spaces; null if none.
        /// </summary>
        public static MemberLoadDirection? Parse(string text)
        {
            string key = (text ?? string.Empty).Replace(" ", string.Empty);
            foreach (var d in Directions)
                if (string.Equals(d.Name().Replace(" ", string.Empty), key, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(d.ToString(), key, StringComparison.OrdinalIgnoreCase))
                    return d;
            return null;
        }
    }
}
