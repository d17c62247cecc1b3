using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The common part of text reports: the name, where the report comes from, its tables in
    /// order and the selected one, and reading and writing them. A program's report adds the
    /// project the tables read and its filters. The page settings for printing reports are user
    /// preferences kept here.
    /// </summary>
    public abstract class BaseTextReport : ITextReport
    {
        private const int Version = 1;

        private string mName;
        private ReportStatus mStatus;
        private List<ReportTable> mTables = new List<ReportTable>();
        private int mSelected = -1;
        private List<ReportTable> mAvailable;

        #region Page preferences

        /// <summary>Print reports across the page (landscape) rather than down it.</summary>
        public static readonly BoolPreference PrintLandscape = new BoolPreference("Print Landscape", false);

        /// <summary>Page margins for printed reports, in inches (0 to 3).</summary>
        public static readonly DoublePreference LeftMargin = new DoublePreference("Left Margin", 0.5, 0, 3);
        public static readonly DoublePreference RightMargin = new DoublePreference("Right Margin", 0.5, 0, 3);
        public static readonly DoublePreference TopMargin = new DoublePreference("Top Margin", 0.5, 0, 3);
        public static readonly DoublePreference BottomMargin = new DoublePreference("Bottom Margin", 0.5, 0, 3);

        #endregion

        protected BaseTextReport(string name, ReportStatus status)
        {
            mName = name;
            mStatus = status;
        }

        #region Properties

        public string Name
        {
            get => mName;
            set => mName = value;
        }

        public ReportStatus Status
        {
            get => mStatus;
            set => mStatus = value;
        }

        public bool IsCustomerStyle => mStatus == ReportStatus.CustomerStyle;

        public IReadOnlyList<IReportTable> IncludedTables => mTables.Cast<IReportTable>().ToList();

        /// <summary>The report's own tables (in report order).</summary>
        protected IReadOnlyList<ReportTable> Tables => mTables;

        /// <summary>
        /// One table of each kind, made for this report (so a tool may change their settings
        /// without touching other reports).
        /// </summary>
        public IEnumerable<IReportTable> AvailableTables
        {
            get
            {
                if (mAvailable == null)
                {
                    mAvailable = TableFactory.Instance.Tables.Select(t => t.CloneDefault()).ToList();
                }
                return mAvailable;
            }
        }

        public IReportTable SelectedTable => mSelected >= 0 && mSelected < mTables.Count ? mTables[mSelected] : null;

        #endregion

        #region Tables

        /// <summary>
        /// Adds the table before the table at this position, or at the end for -1 (or any position
        /// past the end). The new table becomes the selected one.
        /// </summary>
        public void AddTable(ReportTable table, int beforeTable = -1)
        {
            if (table == null)
            {
                return;
            }
            int at = beforeTable < 0 || beforeTable > mTables.Count ? mTables.Count : beforeTable;
            mTables.Insert(at, table);
            mSelected = at;
        }

        /// <summary>
        /// Removes the table; returns false when it is not one of this report's.
        /// </summary>
        public bool RemoveTable(IReportTable table)
        {
            var selected = SelectedTable;
            if (!(table is ReportTable own) || !mTables.Remove(own))
            {
                return false;
            }
            mSelected = selected == null || ReferenceEquals(selected, table) ? (mTables.Count > 0 ? 0 : -1) : mTables.IndexOf((ReportTable)selected);
            return true;
        }

        /// <summary>
        /// Puts the report's tables in this order; tables not listed are removed, tables not of
        /// this report are ignored.
        /// </summary>
        public void RearrangeTables(IReadOnlyList<IReportTable> tables)
        {
            var selected = SelectedTable;
            mTables = tables.OfType<ReportTable>().Where(t => mTables.Contains(t)).Distinct().ToList();
            mSelected = selected is ReportTable s && mTables.Contains(s) ? mTables.IndexOf(s) : (mTables.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// Makes this table the report's only table (the table itself, not a copy), and makes its
        /// rows when asked to or when it has none.
        /// </summary>
        public void SetSingleTable(ReportTable table, bool regenerate)
        {
            mTables = new List<ReportTable> { table };
            mSelected = 0;
            if (regenerate || !table.HaveGeneratedRows)
            {
                table.Generate(this);
            }
        }

        /// <summary>
        /// Selects the first table with this title; returns false when there is none.
        /// </summary>
        public bool SelectTable(string title)
        {
            int index = mTables.FindIndex(t => t.Title == title);
            if (index < 0)
            {
                return false;
            }
            mSelected = index;
            return true;
        }

        /// <summary>The first of the report's tables with this title, or null.</summary>
        public ReportTable FindTable(string title)
        {
            return mTables.FirstOrDefault(t => t.Title == title);
        }

        public IEnumerable<IReportTable> GetGeneratedReportTables()
        {
            foreach (var table in mTables)
            {
                table.Generate(this);
            }
            return mTables.Where(t => t.HaveGeneratedRows).Cast<IReportTable>().ToList();
        }

        /// <summary>
        /// Takes over another report's name, status, tables (copies) and selected table.
        /// </summary>
        public virtual void CopyFrom(ITextReport other)
        {
            mName = other.Name;
            mStatus = other.Status;
            mTables = other.IncludedTables.OfType<ReportTable>().Select(t => t.Clone()).ToList();
            mSelected = other.SelectedTable == null ? (mTables.Count > 0 ? 0 : -1) : other.IncludedTables.ToList().IndexOf(other.SelectedTable);
        }

        #endregion

        #region File

        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(mName ?? string.Empty);
            stream.Write((int)mStatus);
            stream.Write(mTables.Count);
            foreach (var table in mTables)
            {
                table.Write(stream);
            }
            stream.Write(mSelected);
            WriteSettings(stream);
            stream.Write(Version);
        }

        /// <summary>
        /// Reads what <see cref="Write"/> wrote into this report. Tables whose kind the program no
        /// longer offers are left out.
        /// </summary>
        public void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "TextReport", Version);
            mName = stream.ReadString();
            mStatus = (ReportStatus)stream.ReadInt32();
            int count = stream.ReadInt32();
            var tables = new List<ReportTable>();
            int selected = -1;
            for (int i = 0; i < count; i++)
            {
                var table = ReportTable.Read(stream);
                if (table != null)
                {
                    tables.Add(table);
                }
            }
            selected = stream.ReadInt32();
            ReadSettings(stream);
            ReadFile.DoubleCheckVersion(stream, version);
            mTables = tables;
            mSelected = selected >= 0 && selected < mTables.Count ? selected : (mTables.Count > 0 ? 0 : -1);
        }

        /// <summary>Writes what a program's report adds (its filters).</summary>
        protected abstract void WriteSettings(BinaryWriter stream);

        /// <summary>Reads what <see cref="WriteSettings"/> wrote.</summary>
        protected abstract void ReadSettings(BinaryReader stream);

        #endregion

        public override string ToString() => mName;
    }
}
