using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The base of every report table. The table's kind (title, group, columns) comes from the
    /// <see cref="TableType"/> the table factory holds for the class; a subclass only makes the
    /// rows (<see cref="GenerateRows"/>), each cell placed by its column's index. The settings a
    /// user changes (title, shown columns and their order, sorting, width, extremes, ...) are kept
    /// here, written with the report and copied with <see cref="Clone"/>.
    /// </summary>
    public abstract class ReportTable : IReportTable
    {
        private const int Version = 1;

        /// <summary>The number of result locations along a member a new table lists.</summary>
        public const int DefaultMemberResultLocations = 11;

        private readonly TableType mType;
        private string mTitle;
        private List<int> mIncluded;
        private int mSortColumn;
        private ColumnSortOrder mSortOrder = ColumnSortOrder.Ascending;
        private TableWidthType mWidthType = TableWidthType.Full;
        private int mMemberResultLocations = DefaultMemberResultLocations;
        private ExtremeFilter mExtremeFilter = ExtremeFilter.ShowAllDefault;
        private Conciseness mConciseness = Conciseness.Summary;
        private bool mEchoInput;
        private PlaneFilter mPlane = PlaneFilter.MidPlane;
        private readonly Dictionary<int, Justification> mJustifications = new Dictionary<int, Justification>();
        private readonly Dictionary<int, double> mColumnWidths = new Dictionary<int, double>();
        private List<TableRow> mRows = new List<TableRow>();

        /// <summary>
        /// A table with the default settings of its kind; the kind must be known to the table
        /// factory (<see cref="TableFactory.InitializeTableFactory"/>).
        /// </summary>
        protected ReportTable()
        {
            mType = TableFactory.TypeOf(GetType());
            if (mType == null)
            {
                throw new InvalidOperationException("The report table " + GetType().Name + " is not defined in the table factory.");
            }
            mTitle = mType.Title;
            mIncluded = Enumerable.Range(0, mType.Columns.Count).Where(i => mType.Columns[i].IsIncluded).ToList();
        }

        /// <summary>
        /// A table of a kind the table factory does not offer (such as a picture pasted into a
        /// report), with the default settings of that kind.
        /// </summary>
        protected ReportTable(TableType type)
        {
            mType = type ?? throw new ArgumentNullException(nameof(type));
            mTitle = mType.Title;
            mIncluded = Enumerable.Range(0, mType.Columns.Count).Where(i => mType.Columns[i].IsIncluded).ToList();
        }

        #region Kind

        /// <summary>The definition of this kind of table.</summary>
        public TableType Type => mType;

        /// <summary>The title of the table's kind (the title it started with).</summary>
        public string TypeTitle => mType.Title;

        public string Title
        {
            get => mTitle;
            set => mTitle = string.IsNullOrWhiteSpace(value) ? mType.Title : value;
        }

        public abstract string Description { get; }

        public TableGroup Group => mType.Group;

        public abstract Type DataType { get; }

        public bool IsPrimary => mType.IsPrimary;

        public abstract ReportTable CloneDefault();

        /// <summary>
        /// A new table of the same kind with this table's settings (its rows are not copied).
        /// </summary>
        public ReportTable Clone()
        {
            var copy = CloneDefault();
            copy.CopySettingsFrom(this);
            return copy;
        }

        #endregion

        #region Columns

        public IReadOnlyList<ITableColumn> AvailableColumns => mType.Columns;

        public IReadOnlyList<ITableColumn> IncludedColumns => mIncluded.Select(i => (ITableColumn)mType.Columns[i]).ToList();

        public bool IsColumnIncluded(ITableColumn column)
        {
            return mIncluded.Contains(IndexOf(column));
        }

        /// <summary>
        /// Shows these columns, in this order (columns of other tables are ignored); at least one
        /// column stays shown.
        /// </summary>
        public void SetIncludedColumns(IEnumerable<ITableColumn> columns)
        {
            var included = columns.Select(IndexOf).Where(i => i >= 0).Distinct().ToList();
            if (included.Count == 0)
            {
                return;
            }
            mIncluded = included;
            mSortColumn = Math.Min(mSortColumn, mIncluded.Count - 1);
        }

        /// <summary>
        /// Moves the shown column at one position to another.
        /// </summary>
        public void MoveColumn(int from, int to)
        {
            if (from < 0 || from >= mIncluded.Count || to < 0 || to >= mIncluded.Count || from == to)
            {
                return;
            }
            var sorted = mIncluded[mSortColumn];
            var column = mIncluded[from];
            mIncluded.RemoveAt(from);
            mIncluded.Insert(to, column);
            mSortColumn = mIncluded.IndexOf(sorted);
        }

        /// <summary>
        /// Puts the shown columns in the order of these headings (as <see cref="AsDataTable"/>
        /// captions them); headings that name no shown column are skipped and shown columns not
        /// named keep their place after the named ones.
        /// </summary>
        public void MoveColumns(List<string> headers)
        {
            var sorted = mIncluded[mSortColumn];
            var ordered = new List<int>();
            foreach (var header in headers)
            {
                var index = mIncluded.FirstOrDefault(i => !ordered.Contains(i) && (Caption(i, false) == header || Caption(i, true) == header), -1);
                if (index >= 0)
                {
                    ordered.Add(index);
                }
            }
            ordered.AddRange(mIncluded.Where(i => !ordered.Contains(i)));
            mIncluded = ordered;
            mSortColumn = mIncluded.IndexOf(sorted);
        }

        /// <summary>
        /// For a plane structure, hides the columns of values out of its plane; otherwise shows
        /// the columns a new table shows.
        /// </summary>
        public void SetPlaneStructureIncludedColumns(bool isPlaneStructure)
        {
            var included = Enumerable.Range(0, mType.Columns.Count)
                .Where(i => mType.Columns[i].IsIncluded && !(isPlaneStructure && mType.OutOfPlaneColumns.Contains(i)))
                .ToList();
            if (included.Count > 0)
            {
                mIncluded = included;
                mSortColumn = Math.Min(mSortColumn, mIncluded.Count - 1);
            }
        }

        public Justification ColumnJustification(ITableColumn column)
        {
            var index = IndexOf(column);
            if (mJustifications.TryGetValue(index, out var justification))
            {
                return justification;
            }
            return column?.Unit == null ? Justification.Left : Justification.Right;
        }

        public void SetColumnJustification(ITableColumn column, Justification justification)
        {
            var index = IndexOf(column);
            if (index >= 0)
            {
                mJustifications[index] = justification;
            }
        }

        /// <summary>
        /// The fraction of the table width each shown column takes, in the order shown. Columns
        /// without a set width share what is left equally.
        /// </summary>
        public IReadOnlyList<double> ColumnWidths
        {
            get
            {
                double set = mIncluded.Where(mColumnWidths.ContainsKey).Sum(i => mColumnWidths[i]);
                int unset = mIncluded.Count(i => !mColumnWidths.ContainsKey(i));
                double share = unset == 0 ? 0 : Math.Max(0, 1 - set) / unset;
                return mIncluded.Select(i => mColumnWidths.TryGetValue(i, out var w) ? w : share).ToList();
            }
        }

        /// <summary>
        /// Sets the width fractions of the shown columns (in the order shown); they are scaled to
        /// add up to one. A list of the wrong length or with no positive total is ignored.
        /// </summary>
        public void ChangeColumnWidths(double[] fractions)
        {
            if (fractions == null || fractions.Length != mIncluded.Count || fractions.Any(f => f < 0 || double.IsNaN(f)))
            {
                return;
            }
            double total = fractions.Sum();
            if (total <= 0)
            {
                return;
            }
            for (int i = 0; i < fractions.Length; i++)
            {
                mColumnWidths[mIncluded[i]] = fractions[i] / total;
            }
        }

        private int IndexOf(ITableColumn column)
        {
            for (int i = 0; i < mType.Columns.Count; i++)
            {
                if (ReferenceEquals(mType.Columns[i], column))
                {
                    return i;
                }
            }
            // A column from another copy of the same kind matches by heading.
            for (int i = 0; i < mType.Columns.Count; i++)
            {
                if (column != null && mType.Columns[i].Header == column.Header && mType.Columns[i].Unit == column.Unit)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A column's heading on one line, with its unit in parentheses when asked and it has one.
        /// </summary>
        private string Caption(int column, bool withUnit)
        {
            var c = mType.Columns[column];
            var header = c.Header.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            if (withUnit && c.Unit != null && c.Unit != ETUnit.UNITLESS_UNIT)
            {
                header += " (" + Unit.showUnit(c.Unit.Value) + ")";
            }
            return header;
        }

        #endregion

        #region Settings

        public int SortColumn
        {
            get => mSortColumn;
            set => mSortColumn = Math.Max(0, Math.Min(value, mIncluded.Count - 1));
        }

        public ColumnSortOrder SortOrder
        {
            get => mSortOrder;
            set => mSortOrder = value;
        }

        public void ToggleSortOrder()
        {
            mSortOrder = mSortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
        }

        public TableWidthType WidthType
        {
            get => mWidthType;
            set => mWidthType = value;
        }

        public int MemberResultLocations
        {
            get => mMemberResultLocations;
            set => mMemberResultLocations = Math.Max(2, value);
        }

        public ExtremeFilter ExtremeFilter
        {
            get => mExtremeFilter;
            set => mExtremeFilter = value ?? ExtremeFilter.ShowAllDefault;
        }

        /// <summary>Result tables can be cut down to their extremes.</summary>
        public virtual bool CouldShowExtremesOnly => Group == TableGroup.Results;

        public Conciseness ConcisenessLevel
        {
            get => mConciseness;
            set => mConciseness = value;
        }

        public bool EchoInput
        {
            get => mEchoInput;
            set => mEchoInput = value;
        }

        public virtual bool HasSubTables => false;

        public PlaneFilter PlatePlaneFilter
        {
            get => mPlane;
            set => mPlane = value;
        }

        public virtual bool NeedsPlaneFilter => false;

        /// <summary>
        /// Takes over another table's settings (it must be of the same kind).
        /// </summary>
        public void CopySettingsFrom(ReportTable other)
        {
            mTitle = other.mTitle;
            mIncluded = other.mIncluded.ToList();
            mSortColumn = other.mSortColumn;
            mSortOrder = other.mSortOrder;
            mWidthType = other.mWidthType;
            mMemberResultLocations = other.mMemberResultLocations;
            mExtremeFilter = other.mExtremeFilter;
            mConciseness = other.mConciseness;
            mEchoInput = other.mEchoInput;
            mPlane = other.mPlane;
            mJustifications.Clear();
            foreach (var pair in other.mJustifications)
            {
                mJustifications[pair.Key] = pair.Value;
            }
            mColumnWidths.Clear();
            foreach (var pair in other.mColumnWidths)
            {
                mColumnWidths[pair.Key] = pair.Value;
            }
        }

        #endregion

        #region Rows

        /// <summary>
        /// Makes the rows for the report (or, with testOnly, only says whether there would be
        /// any, adding none). Returns true when there are rows.
        /// </summary>
        protected abstract bool GenerateRows(ITextReport report, bool testOnly);

        /// <summary>
        /// Adds an empty row for the object; the caller fills its cells.
        /// </summary>
        protected TableRow AddRow(object dataObject)
        {
            var row = new TableRow(mType.Columns, dataObject);
            mRows.Add(row);
            return row;
        }

        /// <summary>
        /// Makes the rows for the report, then applies the extremes filter and the sort.
        /// </summary>
        public void Generate(ITextReport report)
        {
            mRows = new List<TableRow>();
            GenerateRows(report, false);
            if (mExtremeFilter.ExtremesOnly && CouldShowExtremesOnly)
            {
                mRows = ExtremeRows(mRows);
            }
            mRows = Sort(mRows);
        }

        public bool WouldGenerateRows(ITextReport report)
        {
            var rows = mRows;
            mRows = new List<TableRow>();
            try
            {
                return GenerateRows(report, true);
            }
            finally
            {
                mRows = rows;
            }
        }

        /// <summary>The rows of the last <see cref="Generate"/>, in the order shown.</summary>
        public IEnumerable<TableRow> GeneratedRows => mRows;

        public int GeneratedRowCount => mRows.Count;

        public bool HaveGeneratedRows => mRows.Count > 0;

        /// <summary>True when one of the generated rows is about this object.</summary>
        public bool RowsContain(BaseData data)
        {
            return data != null && mRows.Any(r => ReferenceEquals(r.DataObject, data));
        }

        /// <summary>
        /// Keeps the rows that hold the largest or the smallest value of a shown number column.
        /// </summary>
        private List<TableRow> ExtremeRows(List<TableRow> rows)
        {
            var keep = new HashSet<TableRow>();
            foreach (var column in mIncluded)
            {
                var numbered = rows.Where(r => r.Value(column).HasValue).ToList();
                if (numbered.Count == 0)
                {
                    continue;
                }
                keep.Add(numbered.OrderBy(r => r.Value(column).Value).First());
                keep.Add(numbered.OrderByDescending(r => r.Value(column).Value).First());
            }
            return rows.Where(keep.Contains).ToList();
        }

        /// <summary>
        /// Sorts by the sort column in the sort order, then by the other shown columns, left to
        /// right, ascending.
        /// </summary>
        private List<TableRow> Sort(List<TableRow> rows)
        {
            if (mIncluded.Count == 0)
            {
                return rows;
            }
            var sortColumn = mIncluded[Math.Max(0, Math.Min(mSortColumn, mIncluded.Count - 1))];
            var others = mIncluded.Where(i => i != sortColumn).ToList();
            var list = rows.ToList();
            // List.Sort is not stable, so equal rows keep their order through their index.
            var position = new Dictionary<TableRow, int>();
            for (int i = 0; i < list.Count; i++)
            {
                position[list[i]] = i;
            }
            list.Sort((a, b) =>
            {
                int c = CompareCells(a, b, sortColumn);
                if (mSortOrder == ColumnSortOrder.Descending)
                {
                    c = -c;
                }
                foreach (var column in others)
                {
                    if (c != 0)
                    {
                        break;
                    }
                    c = CompareCells(a, b, column);
                }
                return c != 0 ? c : position[a].CompareTo(position[b]);
            });
            return list;
        }

        private static int CompareCells(TableRow a, TableRow b, int column)
        {
            var va = a.Value(column);
            var vb = b.Value(column);
            if (va.HasValue && vb.HasValue)
            {
                return va.Value.CompareTo(vb.Value);
            }
            return NaturalCompare(a.Text(column), b.Text(column));
        }

        /// <summary>
        /// Compares text with runs of digits compared as numbers, so "N2" comes before "N10".
        /// </summary>
        public static int NaturalCompare(string a, string b)
        {
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int si = i, sj = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    var na = a.Substring(si, i - si).TrimStart('0');
                    var nb = b.Substring(sj, j - sj).TrimStart('0');
                    int c = na.Length != nb.Length ? na.Length.CompareTo(nb.Length) : string.CompareOrdinal(na, nb);
                    if (c != 0)
                    {
                        return c;
                    }
                }
                else
                {
                    int c = char.ToUpperInvariant(a[i]).CompareTo(char.ToUpperInvariant(b[j]));
                    if (c != 0)
                    {
                        return c;
                    }
                    i++;
                    j++;
                }
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }

        #endregion

        #region Output

        /// <summary>
        /// The generated rows (at most maxRows) as a data table: one text column per shown column,
        /// named "C" and the column's index and captioned with its heading (and unit, when asked).
        /// </summary>
        public DataTable AsDataTable(bool withUnits, int maxRows)
        {
            var table = new DataTable(mTitle);
            foreach (var i in mIncluded)
            {
                var column = table.Columns.Add("C" + i.ToString(CultureInfo.InvariantCulture), typeof(string));
                column.Caption = Caption(i, withUnits);
            }
            foreach (var row in mRows.Take(Math.Max(0, maxRows)))
            {
                table.Rows.Add(mIncluded.Select(i => (object)row.Text(i)).ToArray());
            }
            return table;
        }

        public string AsDelimitedText(ITextReport report, char delimiter)
        {
            Generate(report);
            var text = new StringBuilder();
            text.AppendLine(mTitle);
            text.AppendLine(string.Join(delimiter.ToString(), mIncluded.Select(i => Caption(i, true))));
            foreach (var row in mRows)
            {
                text.AppendLine(string.Join(delimiter.ToString(), mIncluded.Select(i => row.Text(i))));
            }
            return text.ToString().TrimEnd();
        }

        #endregion

        #region File

        /// <summary>
        /// Writes the table's kind and settings (not its rows).
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(mType.Title);
            stream.Write(mTitle);
            stream.Write(mIncluded.Count);
            foreach (var i in mIncluded)
            {
                stream.Write(i);
            }
            stream.Write(mSortColumn);
            stream.Write((int)mSortOrder);
            stream.Write((int)mWidthType);
            stream.Write(mMemberResultLocations);
            mExtremeFilter.Write(stream);
            stream.Write((int)mConciseness);
            stream.Write(mEchoInput);
            stream.Write((int)mPlane);
            stream.Write(mJustifications.Count);
            foreach (var pair in mJustifications)
            {
                stream.Write(pair.Key);
                stream.Write((int)pair.Value);
            }
            stream.Write(mColumnWidths.Count);
            foreach (var pair in mColumnWidths)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value);
            }
            stream.Write(Version);
        }

        /// <summary>
        /// Reads a table written by <see cref="Write"/>; null when its kind is not known to the
        /// table factory (its settings are then skipped).
        /// </summary>
        public static ReportTable Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "ReportTable", Version);
            var typeTitle = stream.ReadString();
            var table = TableFactory.Instance.Create(typeTitle);
            var title = stream.ReadString();
            int count = stream.ReadInt32();
            var included = new List<int>();
            for (int i = 0; i < count; i++)
            {
                included.Add(stream.ReadInt32());
            }
            int sortColumn = stream.ReadInt32();
            var sortOrder = (ColumnSortOrder)stream.ReadInt32();
            var widthType = (TableWidthType)stream.ReadInt32();
            int locations = stream.ReadInt32();
            var extremes = ExtremeFilter.Read(stream);
            var conciseness = (Conciseness)stream.ReadInt32();
            bool echo = stream.ReadBoolean();
            var plane = (PlaneFilter)stream.ReadInt32();
            var justifications = new Dictionary<int, Justification>();
            count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                justifications[stream.ReadInt32()] = (Justification)stream.ReadInt32();
            }
            var widths = new Dictionary<int, double>();
            count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                widths[stream.ReadInt32()] = stream.ReadDouble();
            }
            ReadFile.DoubleCheckVersion(stream, version);

            if (table == null)
            {
                return null;
            }
            int columns = table.mType.Columns.Count;
            table.mTitle = title;
            included = included.Where(i => i >= 0 && i < columns).Distinct().ToList();
            if (included.Count > 0)
            {
                table.mIncluded = included;
            }
            table.mSortColumn = Math.Max(0, Math.Min(sortColumn, table.mIncluded.Count - 1));
            table.mSortOrder = sortOrder;
            table.mWidthType = widthType;
            table.mMemberResultLocations = locations;
            table.mExtremeFilter = extremes;
            table.mConciseness = conciseness;
            table.mEchoInput = echo;
            table.mPlane = plane;
            foreach (var pair in justifications.Where(p => p.Key < columns))
            {
                table.mJustifications[pair.Key] = pair.Value;
            }
            foreach (var pair in widths.Where(p => p.Key < columns))
            {
                table.mColumnWidths[pair.Key] = pair.Value;
            }
            return table;
        }

        #endregion

        public override string ToString() => mTitle;
    }
}
