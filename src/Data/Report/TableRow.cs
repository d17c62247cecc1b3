using System.Collections.Generic;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// One row of a generated report table: the object it describes and one cell for each of the
    /// table's columns (by column index). Number cells also keep their value, for sorting and
    /// for finding extremes.
    /// </summary>
    public class TableRow
    {
        private readonly IReadOnlyList<ITableColumn> mColumns;
        private readonly TableCell[] mCells;
        private readonly double?[] mValues;

        public TableRow(IReadOnlyList<ITableColumn> columns, object dataObject)
        {
            mColumns = columns;
            mCells = new TableCell[columns.Count];
            mValues = new double?[columns.Count];
            DataObject = dataObject;
        }

        /// <summary>The object the row describes (a node, member, load, result, ...).</summary>
        public object DataObject { get; }

        /// <summary>True when the object the row describes is selected in the project.</summary>
        public bool IsSelected => DataObject is BaseData data && data.IsSelected;

        /// <summary>The cell of the column with this index; null when none was added.</summary>
        public TableCell this[int column] => column >= 0 && column < mCells.Length ? mCells[column] : null;

        /// <summary>The number in the cell of this column; null for a text cell or no cell.</summary>
        public double? Value(int column) => column >= 0 && column < mValues.Length ? mValues[column] : null;

        /// <summary>The text of the cell of this column, or an empty string.</summary>
        public string Text(int column) => this[column]?.Text ?? string.Empty;

        /// <summary>
        /// Sets the cell of a number column; the note (for example the load case that governs)
        /// follows the value.
        /// </summary>
        public void AddCell(int column, double value, string note)
        {
            if (column < 0 || column >= mCells.Length)
            {
                return;
            }
            mCells[column] = new TableCell(mColumns[column], value, note);
            mValues[column] = value;
        }

        /// <summary>
        /// Sets the cell of a text column.
        /// </summary>
        public void AddCell(int column, string text, string note)
        {
            if (column < 0 || column >= mCells.Length)
            {
                return;
            }
            mCells[column] = new TableCell(mColumns[column], text ?? string.Empty, note);
            mValues[column] = null;
        }
    }
}
