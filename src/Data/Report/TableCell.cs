using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// One cell of a report table row, held as the text it is shown with. A number is shown in
    /// its column's unit (without the unit name, which the heading carries); a note, when there
    /// is one, follows the value in parentheses.
    /// </summary>
    public class TableCell
    {
        private readonly ITableColumn mColumn;
        private readonly string mText;

        public TableCell(ITableColumn column, double value, string note = null)
            : this(column, Unit.show(column.Unit ?? ETUnit.UNITLESS_UNIT, value, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT), note)
        {
        }

        public TableCell(ITableColumn column, string text, string note = null)
        {
            mColumn = column;
            mText = string.IsNullOrEmpty(note) ? text : text + " (" + note + ")";
        }

        public ITableColumn Column => mColumn;

        public string Text => mText;
    }
}
