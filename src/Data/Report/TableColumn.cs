using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// A column of a report table built in code.
    /// </summary>
    public class TableColumn : ITableColumn
    {
        private readonly string mHeader;
        private readonly ETUnit? mUnit;
        private readonly bool mIsIncluded;

        public TableColumn(string header, ETUnit? unit = null, bool isIncluded = true)
        {
            mHeader = header;
            mUnit = unit;
            mIsIncluded = isIncluded;
        }

        public string Header => mHeader;

        public ETUnit? Unit => mUnit;

        /// <summary>Whether the column is shown when the report is first made.</summary>
        public bool IsIncluded => mIsIncluded;
    }
}
