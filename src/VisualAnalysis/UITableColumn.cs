/*
 * Pairs a report column with an inclusion flag that can be changed, for display in a list.
 */
using IXRARIX.Data.Report;
using System;

namespace IXRARIX.VisualAnalysis
{
    public class UITableColumn
    {
        private ITableColumn mColumn;

        public UITableColumn(ITableColumn column, bool isIncluded)
        {
            mColumn = column;
            IsIncluded = isIncluded;
        }

        /// <summary>
        /// Newlines become spaces, so "Max\nLoad" shows as "Max Load".
        /// </summary>
        public string Header => mColumn.Header.Replace('\n', ' ');

        public bool IsIncluded { get; set; }

        public ITableColumn Column => mColumn;
    }
}
