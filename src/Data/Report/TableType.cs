using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The definition of one kind of report table: its title, the group it is offered under, the
    /// class that fills its rows and the columns those rows fill (a row's cell index is the
    /// column's index here). The table factory is initialised with the program's list of these.
    /// </summary>
    public class TableType
    {
        public TableType(string title, TableGroup group, Type tableClass, IEnumerable<TableColumn> columns, bool isPrimary = true, IEnumerable<int> outOfPlaneColumns = null)
        {
            Title = title;
            Group = group;
            TableClass = tableClass;
            Columns = columns.ToList();
            IsPrimary = isPrimary;
            OutOfPlaneColumns = (outOfPlaneColumns ?? Enumerable.Empty<int>()).ToList();
        }

        /// <summary>The title a new table of this kind gets; it also names the kind in files.</summary>
        public string Title { get; }

        public TableGroup Group { get; }

        /// <summary>The <see cref="ReportTable"/> class that makes the rows.</summary>
        public Type TableClass { get; }

        public IReadOnlyList<TableColumn> Columns { get; }

        /// <summary>False for a table that only repeats what other tables show in another form.</summary>
        public bool IsPrimary { get; }

        /// <summary>
        /// The columns (by index) that hold values out of the plane of a plane structure; they are
        /// left out when the structure is planar.
        /// </summary>
        public IReadOnlyList<int> OutOfPlaneColumns { get; }
    }
}
