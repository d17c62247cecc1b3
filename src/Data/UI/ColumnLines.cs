using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.UI
{
    /// <summary>
    /// The column lines (building grid lines) of a model.
    /// </summary>
    public class ColumnLines
    {
        public List<ColumnLineXY> GridLines { get; } = new List<ColumnLineXY>();

        /// <summary>
        /// The lines running along X, named by letters.
        /// </summary>
        public int HorizontalLineCount => GridLines.Count(l => l.Direction == ColumnLineXY.ETGridLineXYDir.X);

        /// <summary>
        /// The lines running along Y, named by numbers.
        /// </summary>
        public int VerticalLineCount => GridLines.Count(l => l.Direction == ColumnLineXY.ETGridLineXYDir.Y);
    }
}
