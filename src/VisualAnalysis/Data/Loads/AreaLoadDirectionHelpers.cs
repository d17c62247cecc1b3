using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The texts of the area load directions.
    /// </summary>
    public static class AreaLoadDirectionHelpers
    {
        private const string mNormal = "Normal to Area";

        /// <summary>
        /// The text of a direction; the normal names its vector, e.g. "Normal to Area (0, 1, 0)".
        /// </summary>
        public static string Print(AreaLoadDirection direction, IVector3D normal)
        {
            switch (direction)
            {
                case AreaLoadDirection.GlobalX: return "Global X";
                case AreaLoadDirection.GlobalY: return "Global Y";
                case AreaLoadDirection.GlobalZ: return "Global Z";
                default:
                    return normal == null ? mNormal : $"{mNormal} ({Math.Round(normal.X, 3)}, {Math.Round(normal.Y, 3)}, {Math.Round(normal.Z, 3)})";
            }
        }

        /// <summary>
        /// The direction a text of <see cref="Print"/> names.
        /// </summary>
        public static AreaLoadDirection Parse(string text)
        {
            switch (text?.Trim())
            {
                case "Global X": return AreaLoadDirection.GlobalX;
                case "Global Y": return AreaLoadDirection.GlobalY;
                case "Global Z": return AreaLoadDirection.GlobalZ;
                default: return AreaLoadDirection.Normal;
            }
        }
    }
}
