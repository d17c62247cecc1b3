using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The project's reports: the active text report the report view shows and edits, and the
    /// reports saved in the project file. Report styles (templates) live on this machine, in
    /// <see cref="ReportStyleManager"/>. Each command returns a change of one of the report change
    /// types; a refused command returns the error.
    /// </summary>
    public partial class VAProject
    {
        private const int ReportsVersion = 1;

        private VATextReport mActiveReport;
        private readonly List<VATextReport> mProjectReports = new List<VATextReport>();

        #region Reports

        /// <summary>
        /// The report the report view shows; a new, empty one until the user makes another.
        /// </summary>
        public IVATextReport ActiveTextReport => mActiveReport ?? (mActiveReport = new VATextReport(this, ReportStatus.SystemReport));

        private VATextReport ActiveReport => (VATextReport)ActiveTextReport;

        /// <summary>The reports saved in the project, in the order saved.</summary>
        public IEnumerable<ITextReport> ProjectReports => mProjectReports;

        /// <summary>A new, empty, unsaved active report.</summary>
        public Change CreateNewReport()
        {
            mActiveReport = new VATextReport(this, ReportStatus.SystemReport);
            return new Change(ChangeType.ReportCreated);
        }

        /// <summary>
        /// A new active report made from a style or saved report: its tables, settings and
        /// filters, for this project.
        /// </summary>
        public Change CreateReport(ITextReport style)
        {
            if (style == null)
            {
                return new Change(ChangeType.ReportCreated, "No report style was given.");
            }
            mActiveReport = new VATextReport(this, style);
            return new Change(ChangeType.ReportCreated);
        }

        /// <summary>
        /// A report of the selected model objects: every structure table with rows for them and,
        /// for a load case, the load tables of that case.
        /// </summary>
        public Change CreateSelectedModelReport(LoadCase loadCase)
        {
            var report = SelectedReport("Selected Model");
            if (loadCase != null)
            {
                report.SetSingleLoadCaseFilter(loadCase.Name);
            }
            var groups = loadCase == null ? new[] { TableGroup.Model, TableGroup.Geometry } : new[] { TableGroup.Model, TableGroup.Geometry, TableGroup.Loads };
            return CreateSelectedReport(report, groups, "Nothing selected has model data to report.");
        }

        /// <summary>
        /// A report of the results of the selected objects, for one result case or all.
        /// </summary>
        public Change CreateSelectedResultReport(ResultCase resultCase)
        {
            var report = SelectedReport("Selected Results");
            if (resultCase != null)
            {
                report.SetSingleResultCaseFilter(resultCase.FullName);
            }
            return CreateSelectedReport(report, new[] { TableGroup.Results }, "Nothing selected has results to report.");
        }

        /// <summary>
        /// A report of the design of the selected objects.
        /// </summary>
        public Change CreateSelectedDesignReport()
        {
            return CreateSelectedReport(SelectedReport("Selected Design"), new[] { TableGroup.Design }, "Nothing selected has design results to report.");
        }

        /// <summary>
        /// An unsaved report that lists only selected objects and loads.
        /// </summary>
        private VATextReport SelectedReport(string name)
        {
            var report = new VATextReport(this, ReportStatus.SystemReport) { Name = name };
            report.SetFilter<Structure.Node>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Structure.Member>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Structure.Plate>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Structure.Spring>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Structure.Cable>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Structure.Area>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Structure.AreaSide>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Design.DesignGroup>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Design.DesignMesh>(ModelObjectFilter.ShowSelected);
            report.SetFilter<Design.Connections.ConnectionGroup>(ModelObjectFilter.ShowSelected);
            return report;
        }

        /// <summary>
        /// Adds to the report every primary table of the groups that has rows with its filters,
        /// and makes it the active report; refused when there is none.
        /// </summary>
        private Change CreateSelectedReport(VATextReport report, IEnumerable<TableGroup> groups, string nothing)
        {
            foreach (var table in TableFactory.Instance.Tables.Where(t => groups.Contains(t.Group) && t.IsPrimary))
            {
                if (table.WouldGenerateRows(report))
                {
                    report.AddTable(table.CloneDefault());
                }
            }
            if (!report.IncludedTables.Any())
            {
                return new Change(ChangeType.ReportCreated, nothing);
            }
            mActiveReport = report;
            return new Change(ChangeType.ReportCreated);
        }

        /// <summary>
        /// Saves a copy of the active report in the project under this name, replacing a saved
        /// report of the same name.
        /// </summary>
        public Change SaveActiveReportInProject(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return new Change(ChangeType.ReportCreated, "A report needs a name to be saved.");
            }
            var report = ActiveReport;
            report.Name = name;
            report.Status = ReportStatus.ProjectReport;
            var copy = new VATextReport(this, report);
            int index = mProjectReports.FindIndex(r => r.Name == name);
            if (index >= 0)
            {
                mProjectReports[index] = copy;
            }
            else
            {
                mProjectReports.Add(copy);
            }
            return new Change(ChangeType.ReportCreated);
        }

        /// <summary>Renames the active report.</summary>
        public Change ActiveReportRename(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return new Change(ChangeType.ReportCreated, "A report needs a name.");
            }
            ActiveReport.Name = name;
            return new Change(ChangeType.ReportCreated);
        }

        /// <summary>Removes the report saved in the project under this name.</summary>
        public Change RemoveProjectReport(string name)
        {
            if (mProjectReports.RemoveAll(r => r.Name == name) == 0)
            {
                return new Change(ChangeType.ReportCreated, "The project has no report named '" + name + "'.");
            }
            return new Change(ChangeType.ReportCreated);
        }

        /// <summary>
        /// Saves the active report as a style of this user's under this name (replacing the
        /// user's style of that name); a built-in style's name is refused.
        /// </summary>
        public Change SaveActiveReportAsStyle(string newName)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                return new Change(ChangeType.ReportCreated, "A report style needs a name.");
            }
            var existing = ReportStyleManager.Instance.FindStyleByName(newName);
            if (existing != null && existing.Status == ReportStatus.IXRARIXStyle)
            {
                return new Change(ChangeType.ReportCreated, "'" + newName + "' is a built-in report style; choose another name.");
            }
            var report = ActiveReport;
            report.Name = newName;
            report.Status = ReportStatus.CustomerStyle;
            ReportStyleManager.Instance.SaveStyle(report);
            return new Change(ChangeType.ReportCreated);
        }

        /// <summary>
        /// Removes these styles of the user's; built-in styles cannot be removed.
        /// </summary>
        public Change RemoveStyles(IEnumerable<ITextReport> styles)
        {
            var list = styles.ToList();
            if (list.Any(s => s.Status == ReportStatus.IXRARIXStyle))
            {
                return new Change(ChangeType.ReportCreated, "Built-in report styles cannot be removed.");
            }
            ReportStyleManager.Instance.RemoveStyles(list);
            return new Change(ChangeType.ReportCreated);
        }

        #endregion

        #region Active report tables

        /// <summary>
        /// Adds a copy of the table (with its settings) before the table at this position, or at
        /// the end for -1.
        /// </summary>
        public Change ActiveReportAddTable(IReportTable table, int beforeTable)
        {
            if (!(table is ReportTable reportTable))
            {
                return new Change(ChangeType.ReportTables, "No table was given to add.");
            }
            ActiveReport.AddTable(reportTable.Clone(), beforeTable);
            return new Change(ChangeType.ReportTables);
        }

        public Change ActiveReportRemoveTable(IReportTable table)
        {
            if (!ActiveReport.RemoveTable(table))
            {
                return new Change(ChangeType.ReportTables, "The table is not in the report.");
            }
            return new Change(ChangeType.ReportTables);
        }

        /// <summary>
        /// Puts the report's tables in this order (tables left out are removed).
        /// </summary>
        public Change ActiveReportRearrangeTables(IReadOnlyList<IReportTable> includedTables)
        {
            ActiveReport.RearrangeTables(includedTables);
            return new Change(ChangeType.ReportTables);
        }

        public Change ActiveReportSelectTable(string tableName)
        {
            if (!ActiveReport.SelectTable(tableName))
            {
                return new Change(ChangeType.ReportTableSelect, "The report has no table named '" + tableName + "'.");
            }
            return new Change(ChangeType.ReportTableSelect);
        }

        public Change ActiveReportRenameSelectedTable(string tableName)
        {
            return ChangeSelectedTable(ChangeType.Text_Report_Table, t => t.Title = tableName);
        }

        /// <summary>
        /// Sorts the named table by its shown column at this position (a second click on the same
        /// column reverses the order).
        /// </summary>
        public Change ActiveReportSortTableColumn(string tableName, int columnIndex)
        {
            return ChangeNamedTable(tableName, ChangeType.Text_Report_Column, t =>
            {
                if (t.SortColumn == columnIndex)
                {
                    t.ToggleSortOrder();
                }
                else
                {
                    t.SortColumn = columnIndex;
                    t.SortOrder = ColumnSortOrder.Ascending;
                }
            });
        }

        public Change ActiveReportMoveTableColumn(string tableName, int iColumnFrom, int iColumnTo)
        {
            return ChangeNamedTable(tableName, ChangeType.Text_Report_Column, t => t.MoveColumn(iColumnFrom, iColumnTo));
        }

        public Change ActiveReportChangeColumnWidths(string tableName, double[] fractions)
        {
            return ChangeNamedTable(tableName, ChangeType.Text_Report_Column, t => t.ChangeColumnWidths(fractions));
        }

        public Change ActiveReportSetColumnJustification(ITableColumn column, Justification j)
        {
            return ChangeSelectedTable(ChangeType.Text_Report_Column, t => t.SetColumnJustification(column, j));
        }

        /// <summary>Shows these columns of the selected table, in this order.</summary>
        public Change ActiveReportColumnsChanged(IReadOnlyList<ITableColumn> newCols)
        {
            if (newCols == null || newCols.Count == 0)
            {
                return new Change(ChangeType.Text_Report_Column, "A table must show at least one column.");
            }
            return ChangeSelectedTable(ChangeType.Text_Report_Column, t => t.SetIncludedColumns(newCols));
        }

        /// <summary>Sorts the selected table by the shown column with this heading.</summary>
        public Change ActiveReportSortColumn(string value)
        {
            return ChangeSelectedTable(ChangeType.ReportSettings, t =>
            {
                var columns = t.IncludedColumns.Select(c => c.Header).ToList();
                int index = columns.IndexOf(value);
                if (index >= 0)
                {
                    t.SortColumn = index;
                }
            });
        }

        public Change ActiveReportSortOrder(ColumnSortOrder value) => ChangeSelectedTable(ChangeType.ReportSettings, t => t.SortOrder = value);

        public Change ActiveReportWidthType(TableWidthType value) => ChangeSelectedTable(ChangeType.ReportSettings, t => t.WidthType = value);

        public Change ActiveReportDesignConciseness(Conciseness detail) => ChangeSelectedTable(ChangeType.ReportSettings, t => t.ConcisenessLevel = detail);

        public Change ActiveReportPlane(PlaneFilter plane) => ChangeSelectedTable(ChangeType.ReportSettings, t => t.PlatePlaneFilter = plane);

        public Change ActiveReportDesignShowInput(bool value) => ChangeSelectedTable(ChangeType.ReportSettings, t => t.EchoInput = value);

        public Change ActiveReportShowExtremes(ExtremeFilter value) => ChangeSelectedTable(ChangeType.ReportSettings, t => t.ExtremeFilter = value);

        public Change ActiveReportMemberResultLocations(int value)
        {
            if (value < 2)
            {
                return new Change(ChangeType.ReportSettings, "At least two result locations are needed.");
            }
            return ChangeSelectedTable(ChangeType.ReportSettings, t => t.MemberResultLocations = value);
        }

        private Change ChangeSelectedTable(ChangeType type, Action<ReportTable> change)
        {
            if (!(ActiveReport.SelectedTable is ReportTable table))
            {
                return new Change(type, "No report table is selected.");
            }
            change(table);
            return new Change(type);
        }

        private Change ChangeNamedTable(string tableName, ChangeType type, Action<ReportTable> change)
        {
            var table = ActiveReport.FindTable(tableName);
            if (table == null)
            {
                return new Change(type, "The report has no table named '" + tableName + "'.");
            }
            change(table);
            return new Change(type);
        }

        #endregion

        #region Active report filters

        public Change ActiveReportChangeFilter<T>(ModelObjectFilter filter)
        {
            ActiveReport.SetFilter<T>(filter);
            return new Change(ChangeType.ReportSettings);
        }

        public Change ActiveReportChangePrefix<T>(string prefix)
        {
            ActiveReport.SetNameFilter<T>(prefix);
            return new Change(ChangeType.ReportSettings);
        }

        public Change ActiveReportClearFilters()
        {
            ActiveReport.ClearFilters();
            return new Change(ChangeType.ReportSettings);
        }

        public Change ActiveReportServiceCaseFilter(IReadOnlyList<string> value)
        {
            ActiveReport.SetServiceCaseFilter(value);
            return new Change(ChangeType.ReportSettings);
        }

        public Change ActiveReportResultCaseFilter(IReadOnlyList<string> value)
        {
            ActiveReport.SetResultCaseFilter(value);
            return new Change(ChangeType.ReportSettings);
        }

        #endregion

        #region File

        /// <summary>
        /// Writes the reports saved in the project and the active report.
        /// </summary>
        public void WriteReports(BinaryWriter stream)
        {
            stream.Write(ReportsVersion);
            stream.Write(mProjectReports.Count);
            foreach (var report in mProjectReports)
            {
                report.Write(stream);
            }
            stream.Write(mActiveReport != null);
            mActiveReport?.Write(stream);
            stream.Write(ReportsVersion);
        }

        /// <summary>
        /// Reads what <see cref="WriteReports"/> wrote.
        /// </summary>
        public void ReadReports(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "VAProject Reports", ReportsVersion);
            mProjectReports.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                mProjectReports.Add(new VATextReport(this, stream));
            }
            mActiveReport = stream.ReadBoolean() ? new VATextReport(this, stream) : null;
            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion
    }
}
