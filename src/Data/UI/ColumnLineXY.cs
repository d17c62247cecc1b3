using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.UI
{
    /// <summary>
    /// A column line (building grid line) in plan: a horizontal line (along X) at its location's
    /// Y, or a vertical line (along Y) at its location's X, with the name shown in its bubble.
    /// </summary>
    public class ColumnLineXY
    {
        /// <summary>
        /// The global direction the line runs along.
        /// </summary>
        public enum ETGridLineXYDir
        {
            X,
            Y
        }

        public ColumnLineXY(Point3D location, int length, ETGridLineXYDir direction, string name, ColumnLines columnLines)
        {
            Location = location;
            Length = length;
            Direction = direction;
            Name = name;
            ColumnLines = columnLines;
        }

        public Point3D Location { get; }

        /// <summary>
        /// The drawn length, in inches.
        /// </summary>
        public int Length { get; }

        public ETGridLineXYDir Direction { get; }

        public string Name { get; }

        /// <summary>
        /// The set of column lines the line is made for.
        /// </summary>
        public ColumnLines ColumnLines { get; }

        /// <summary>
        /// The position across the line: Y for a line along X, X for a line along Y.
        /// </summary>
        public double Position => Direction == ETGridLineXYDir.X ? Location.Y : Location.X;

        /// <summary>
        /// Null when the line can be added to the given lines; otherwise why not: one of them
        /// already runs the same way at the same position.
        /// </summary>
        public string IsValid(IEnumerable<ColumnLineXY> gridLines)
        {
            if (gridLines.Any(l => l.Direction == Direction && DoubleUtility.Equals(l.Position, Position)))
                return "A column line already exists at this position.";
            return null;
        }
    }
}
