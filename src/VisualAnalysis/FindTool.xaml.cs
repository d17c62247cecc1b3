/*
 * Builds one tab per primary report table in the geometry, loads, results and design groups, all
 * sharing a single system text report. Change broadcasts from the controller arrive through
 * OnChange, which marks affected tabs dirty and, while the control is visible, refreshes case
 * filters, columns and the set of tabs shown for the active graphic mode. Only the selected tab's
 * rows are ever regenerated, in GenerateActiveTabReport, and only when it is dirty or newly
 * selected. mCurrentTab, DirtyFlag and LastSelectedTab together decide when that regeneration
 * happens and which tab is restored after a mode switch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXRARIX.Data.Report;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Interaction logic for FindTool.xaml
    /// </summary>
    public partial class FindTool : UserControl
    {
        /// <summary>
        /// Bound as the tab control's data context, so adding or removing items changes the tabs
        /// shown.
        /// </summary>
        ObservableCollection<FindToolTabItem> mTabItems;

        /// <summary>
        /// True means the tab's rows are stale and need a full regeneration before it is shown; the
        /// keys are fixed at construction, one per tab item.
        /// </summary>
        private Dictionary<FindToolTabItem, bool> DirtyFlag;


        private VATextReport mTextReport;


        /// <summary>
        /// Remembers the selected tab per graphic mode so that switching back restores it; the
        /// constructor seeds Model, Results and Design with null.
        /// </summary>
        private Dictionary<GraphicMode, FindToolTabItem> LastSelectedTab;



        /// <summary>
        /// The tab whose rows were last generated; setting it to null makes the next
        /// GenerateActiveTabReport treat the selection as new.
        /// </summary>
        private FindToolTabItem mCurrentTab = null;
        /// <summary>
        /// Starts at NodeGraph, a mode without the find tool, so the first UpdateVisibleTabs in
        /// Model, Results or Design takes the mode-switch branch.
        /// </summary>
        private GraphicMode mCurrentViewType = GraphicMode.NodeGraph;

        public FindTool()
        {
            mTabItems = new ObservableCollection<FindToolTabItem>();
            DirtyFlag = new Dictionary<FindToolTabItem, bool>();
            LastSelectedTab = new Dictionary<GraphicMode, FindToolTabItem>();
            this.DataContext = this;
            InitializeComponent();


            //Create Tables
            mTextReport = new VATextReport(Controller.Project, ReportStatus.SystemReport);
            // The suffix is the current second, 0 to 59, so names are not unique.
            mTextReport.Name = "FT Report " + DateTime.Now.Second;
            foreach (IReportTable table in mTextReport.AvailableTables.Where((tb) => TableNeededForFindTool(tb)))
            {
                FindToolTabItem item = new FindToolTabItem(mTabControl, table, false);
                // Column sets follow the project's plane-structure setting; UpdateIncludedColumns
                // reapplies this when criteria change.
                item.Table.SetPlaneStructureIncludedColumns(mTextReport.Project.Criteria.IsPlaneStructure);
                item.SetReport(mTextReport);
                mTabItems.Add(item);

                // Every tab starts dirty, so its first display does a full regeneration.
                DirtyFlag.Add(item, true);
            }

            //Set Last Selected Tabs
            LastSelectedTab.Add(GraphicMode.Model, null);
            LastSelectedTab.Add(GraphicMode.Results, null);
            LastSelectedTab.Add(GraphicMode.Design, null);

            // Setting the first index adds a tab without removing one, so OnTabSelectionChange
            // ignores it and no report is generated here.
            mTabControl.SelectedIndex = 0;
            mTabControl.DataContext = mTabItems;
            mCurrentTab = null;
            mCurrentViewType = GraphicMode.NodeGraph;

            // Delete typed anywhere inside the control is forwarded to the shared Delete command,
            // with this control as the target.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Delete)
                {
                    if (UICommands.Delete.CanExecute(null, this))
                    {
                        UICommands.Delete.Execute(null, this);
                    }
                }
            };
        }

        /// <summary>
        /// True only while the control is visible and the current tab has generated rows that
        /// include the object.
        /// </summary>
        public bool IsObjectVisible(IXRARIX.Data.BaseData obj)
        {
            if (obj != null && Visibility == Visibility.Visible && mTabControl != null && mCurrentTab?.Table?.HaveGeneratedRows == true)
                return mCurrentTab.Table.RowsContain(obj);
            return false;
        }

        /// <summary>
        /// Only primary tables in the four groups the find tool shows get a tab.
        /// </summary>
        private bool TableNeededForFindTool(IReportTable table)
        {
            if (!table.IsPrimary)
                return false;
            TableGroup group = table.Group;
            switch (group)
            {
                case TableGroup.Geometry:
                case TableGroup.Loads:
                case TableGroup.Results:
                case TableGroup.Design:
                    return true;
                default:
                    return false;
            }

        }

        public void OnChange(Change change, bool isVisible)
        {
            if (!Controller.IsProjectOpen)
                return;

            // Marks tabs dirty without ever clearing them; flags are cleared only once a tab has
            // been regenerated.
            void setDirty()
            {
                foreach (FindToolTabItem tabItem in mTabItems)
                {
                    if (VAReportManager.IsDirty(change, tabItem.Table, false))
                        DirtyFlag[tabItem] = true;
                }
            }

            // In modes without the find tool, only Clear is acted on, rebuilding the report and
            // marking tabs dirty; tab visibility is refreshed by a later change in a find-tool
            // mode.
            if (NoFindToolMode())
            {
                if (change.Type == ChangeType.Clear)
                {
                    ResetProject(Controller.Project);
                    setDirty();
                }
                return;
            }

            switch (change.Type)
            {
                case ChangeType.Project:
                case ChangeType.Criteria:
                case ChangeType.Data:
                case ChangeType.Window:
                case ChangeType.Units:
                case ChangeType.MemberMeshingDone:
                case ChangeType.AnalysisDone:
                case ChangeType.DesignDone:
                    if (change.Type == ChangeType.Clear)
                    {
                        ResetProject(Controller.Project);
                    }
                    setDirty();
                    // Dirty flags are always kept, but visible work is skipped while hidden, so a
                    // hidden control catches up on its next visible change.
                    if (isVisible)
                    {
                        // Window changes may switch the graphic mode and AnalysisDone may change
                        // the visible result case, so the case filters are refreshed.
                        if (change.Type == ChangeType.Window || change.Type == ChangeType.AnalysisDone)
                            SetActiveCases();
                        if (change.Type == ChangeType.Criteria)
                            UpdateIncludedColumns();
                        UpdateVisibleTabs();
                    }
                    break;
                // Selection is handled even while hidden, so row selection stays in step with the
                // graphics.
                case ChangeType.Selection:
                    OnSelectionChange(change.Modified);
                    break;
                // These changes leave the tables unaffected.
                case ChangeType.Save:
                case ChangeType.Grid:
                case ChangeType.MeshingDone:
                case ChangeType.AreaLoadsDone:
                    break;
            }
        }

        public static bool NoFindToolMode()
        {
            return NoFindToolMode(BaseGraphics.ActiveViewType);
        }
        public static bool NoFindToolMode(GraphicMode mode)
        {
            return mode == GraphicMode.ReportView
                || mode == GraphicMode.MemberGraph
                || mode == GraphicMode.NodeGraph
                || mode == GraphicMode.InfluenceDiagram;
        }

        /// <summary>
        /// Builds a fresh report for the project, rebinds every tab to it and reapplies columns and
        /// case filters; the caller marks the tabs dirty.
        /// </summary>
        private void ResetProject(IReadOnlyVAProject project)
        {
            VATextReport report = new VATextReport(project, ReportStatus.SystemReport);
            mTextReport = report;
            mTextReport.Name = "FT Report " + DateTime.Now.Second;
            foreach (FindToolTabItem tabItem in mTabItems)
                tabItem.SetReport(report);
            UpdateIncludedColumns();
            SetActiveCases();
        }

        private void UpdateIncludedColumns()
        {
            foreach (FindToolTabItem tabItem in mTabItems)
            {
                tabItem.Table.SetPlaneStructureIncludedColumns(mTextReport.Project.Criteria.IsPlaneStructure);
            }
        }

        /// <summary>
        /// Reacts only to a switch from one tab to another; a selection that only adds or only
        /// removes an item is ignored.
        /// </summary>
        private void OnTabSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1 && e.AddedItems[0] is FindToolTabItem && e.RemovedItems[0] is FindToolTabItem)
            {
                GenerateActiveTabReport();
            }
        }

        /// <summary>
        /// Narrows the report to the case shown in the graphics. For example, in Model view with
        /// filter ["Dead"] and visible case "Dead" nothing changes, while a visible case "Live"
        /// sets the filter to Live and dirties every loads tab.
        /// </summary>
        private void SetActiveCases()
        {
            switch (BaseGraphics.ActiveViewType)
            {
                case GraphicMode.Model:
                    var serviceCaseFilter = mTextReport.ServiceCaseNameFilter;
                    string serviceCaseName = VAModelFilter.Filter.VisibleServiceCase?.Name;
                    if (serviceCaseFilter?.Count == 1 && serviceCaseFilter[0] == serviceCaseName)
                        break;
                    mTextReport.SetSingleLoadCaseFilter(serviceCaseName);
                    foreach (var tb in mTabItems.Where((FindToolTabItem tb) => tb.Table.Group == TableGroup.Loads))
                        DirtyFlag[tb] = true;
                    break;
                case GraphicMode.Results:
                    var resultCaseFilter = mTextReport.ResultCaseNameFilter;
                    string resultCaseName = VAResultFilter.Filter.VisibleResultCase?.FullName;
                    if (resultCaseFilter?.Count == 1 && resultCaseFilter[0] == resultCaseName)
                        break;
                    mTextReport.SetSingleResultCaseFilter(resultCaseName);
                    foreach (var tb in mTabItems.Where((FindToolTabItem tb) => tb.Table.Group == TableGroup.Results))
                        DirtyFlag[tb] = true;
                    break;
                // Other modes keep their current filters.
                default:
                    return;
            }

        }

        /// <summary>
        /// Model mode shows geometry and loads tabs, Results mode shows results tabs and Design
        /// mode shows design tabs; every other mode shows none.
        /// </summary>
        private bool IsViewTypeVisible(IReportTable table)
        {
            switch (BaseGraphics.ActiveViewType)
            {
                case GraphicMode.Model:
                    return table.Group == TableGroup.Geometry || table.Group == TableGroup.Loads;
                case GraphicMode.Results:
                    return table.Group == TableGroup.Results;
                case GraphicMode.Design:
                    return table.Group == TableGroup.Design;
                case GraphicMode.MemberGraph:
                default:
                    return false;
            }
        }

        private bool IsResultView => BaseGraphics.ActiveViewType == GraphicMode.Results;
        private bool IsDesignView => BaseGraphics.ActiveViewType == GraphicMode.Design;

        /// <summary>
        /// A tab matches an object only when its data type equals the object's exact runtime type,
        /// and each tab is notified at most once per change.
        /// </summary>
        private void OnSelectionChange(IEnumerable<IXRARIX.Data.BaseData> modified)
        {
            if (mTextReport == null) return;

            if (modified.Any())
            {
                List<FindToolTabItem> changedTabs = new List<FindToolTabItem>();
                foreach (IXRARIX.Data.BaseData obj in modified)
                {
                    foreach (FindToolTabItem tab in mTabItems.Where((tb) => tb.Table.DataType == obj.GetType()).Where((t)=>!changedTabs.Contains(t)))
                    {
                        changedTabs.Add(tab);

                        tab.ExternalSelectionChange();

                        // Tabs whose grid is not loaded and visible are marked dirty, so they
                        // regenerate when next shown.
                        if (!(tab.DataGrid.IsLoaded && tab.DataGrid.Visibility == Visibility.Visible))
                        {
                            DirtyFlag[tab] = true;                            
                        }
                    }
                }
            }
        }

        private void UpdateVisibleTabs()
        {
            foreach (FindToolTabItem tab in mTabItems)
            {
                IXRARIX.VisualAnalysis.Data.Reporting.VAReportTable table = tab.Table;
                //set group visibility
                tab.Visibility = IsViewTypeVisible(table) && table.WouldGenerateRows(mTextReport) ? Visibility.Visible : Visibility.Collapsed;
            }

            // On a mode switch, the outgoing tab is saved and the one last used in the new mode is
            // restored if it is still shown and has rows; otherwise the first visible tab is
            // chosen.
            if (mCurrentViewType != BaseGraphics.ActiveViewType)
            {
                LastSelectedTab[mCurrentViewType] = mCurrentTab;
                FindToolTabItem selected = LastSelectedTab[BaseGraphics.ActiveViewType];
                if (selected != null && mTabItems.Contains(selected) && selected.Visibility == Visibility.Visible && selected.Table.WouldGenerateRows(mTextReport))
                {
                    mCurrentTab = selected;
                }
                else
                {
                    mCurrentTab = mTabItems.FirstOrDefault((tb) => tb.Visibility == Visibility.Visible);
                }

                mCurrentViewType = BaseGraphics.ActiveViewType;
                selected = mCurrentTab;
                // Clearing mCurrentTab before selecting makes GenerateActiveTabReport regenerate,
                // even if the same tab is selected again.
                mCurrentTab = null;
                mTabControl.SelectedItem = selected;
            }
            else
            {
                //try to keep the tab open
                FindToolTabItem currentTab = (FindToolTabItem)mTabControl.SelectedItem;
                if (currentTab == null || currentTab.Visibility == Visibility.Collapsed || !currentTab.Table.WouldGenerateRows(mTextReport))
                {
                    //if it can't be open, take the first avail
                    mTabControl.SelectedItem = mTabItems.FirstOrDefault((tb) => tb.Visibility == Visibility.Visible);
                }
            }

            //Regenerate Current Tab report if it needs it.
            GenerateActiveTabReport();
        }

        /// <summary>
        /// Regenerates the selected tab only when it is new or dirty, and does a full regeneration
        /// when it is dirty or has no rows yet; for example, returning to a clean tab holding 12
        /// rows calls SetSingleTable with fullRegen false.
        /// </summary>
        private void GenerateActiveTabReport()
        {
            FindToolTabItem selected = mTabControl.SelectedItem as FindToolTabItem;
            if (selected != null)
            {
                if (mCurrentTab != selected || DirtyFlag[selected]) //changes have been made
                {
                    bool fullRegen = DirtyFlag[selected] || (selected.Table.GeneratedRowCount < 1);
                    mTextReport.SetSingleTable(selected.Table, fullRegen);
                    selected.ShowActive();
                }                


                // Clearing the flag and recording the tab means repeated calls do no work until a
                // change or selection marks the tab again.
                DirtyFlag[selected] = false;
                mCurrentTab = selected;
            }
        }
    }
}
