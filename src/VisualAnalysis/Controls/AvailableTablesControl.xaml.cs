/*
 * Builds the side-panel tree of report tables that a user can add to the active text report.
 * ResetLists fills five static group nodes from the TableFactory table list. It uses the singleton
 * filter, edited in the inspector above the tree, to choose which tables appear, and grays those
 * that yield no rows for the active report. OnChange reruns ResetLists after project, window,
 * analysis, design or report events. Mouse handlers record a left press, start a drag once the
 * pointer moves far enough, and on release add the dragged table to the active report; a
 * double-click adds the selected table directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.Data.UI;
using IXRARIX.UI.Inspector;

using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Controls
{
    public partial class AvailableTablesControl : UserControl
    {
        public AvailableTablesControl()
        {
            InitializeComponent();
            Loaded += OnWindowLoaded;
            mTreeView.SelectedItemChanged += OnAvailableTableSelectedItemChanged;
            mTreeView.MouseDoubleClick += OnAvailableTableDoubleClick;
            // The tree stays empty until the first ResetLists call, which comes from OnChange or
            // from the inspector that receives ResetLists here.
            SetTableListInspector();
        }

        /// <summary>
        /// Holds the choice between showing all tables or only those with data. One static instance
        /// serves every AvailableTablesControl and starts at WithData.
        /// </summary>
        private class TableListFilter : UIObject
        {
            public enum ShowSelection { All, WithData };

            private ShowSelection mShowType; 

            private static readonly TableListFilter mTableListFilter;

            [Browsable(false)]
            public static TableListFilter Instance { get { return mTableListFilter; } }

            private TableListFilter() { ShowType = ShowSelection.WithData; }

            [Browsable(false)]
            public bool ShowAll { get { return ShowType == ShowSelection.All; } }

            [Browsable(false)]
            public ShowSelection ShowType { get { return mShowType; } set { mShowType = value; } }

            /// <summary>
            /// Supplies display labels for the ShowType dropdown; any other property name falls
            /// back to the base mapping.
            /// </summary>
            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if (propertyName == "ShowType")
                    return ShowMap;

                return base.EnumConverter(propertyName);
            }

            static TableListFilter()
            {
                mTableListFilter = new TableListFilter();

                // Keys are the labels the inspector shows; values are the enum members they
                // select.
                ShowMap = new Dictionary<string, Enum>()
                {
                    { $"All", ShowSelection.All },
                    { $"Tables With Data", ShowSelection.WithData },
                };                
            }

            static readonly IReadOnlyDictionary<string, Enum> ShowMap;
        }

        /// <summary>
        /// The group nodes are static, so every instance of this control shares them and their
        /// items; ResetLists clears and refills them rather than creating new ones.
        /// </summary>
        private static UIReportGroup mProjectGroup;
        private static UIReportGroup mModelGroup;
        private static UIReportGroup mLoadGroup;
        private static UIReportGroup mResultGroup;
        private static UIReportGroup mDesignGroup;

        static AvailableTablesControl()
        {
            // All five groups start expanded.
            mProjectGroup = new UIReportGroup("Project Tables", TableGroup.Project, true);
            mModelGroup = new UIReportGroup("Structure Tables", TableGroup.Model, true);
            mLoadGroup = new UIReportGroup("Load Tables", TableGroup.Loads, true);
            mResultGroup = new UIReportGroup("Result Tables", TableGroup.Results, true);
            mDesignGroup = new UIReportGroup("Design Tables", TableGroup.Design, true);
        }

        private void SetTableListInspector()
        {
            // ResetLists is handed to the inspector together with the filter instance.
            mTableListInspector.Inspector = new NotifyInspector(TableListFilter.Instance, ResetLists);
            // The name column is multiplied once, since this runs only from the constructor.
            mTableListInspector.NameWidth *= 2.5;
        }

        /// <summary>
        /// Rebuilds every group from the full TableFactory list. Nothing happens without an open
        /// project and an active text report. The groups are placed in the tree on the first
        /// successful call only, then cleared and refilled on every call.
        /// </summary>
        private void ResetLists()
        {
            if (VA.Controller.IsProjectOpen == false)
                return;

            var tr = VA.Controller.ActiveTextReport;

            if (tr == null)
                return;

            if (mTreeView.Items.Count == 0)
            {
                mTreeView.Items.Add(mProjectGroup);
                mTreeView.Items.Add(mModelGroup);
                mTreeView.Items.Add(mLoadGroup);
                mTreeView.Items.Add(mResultGroup);
                mTreeView.Items.Add(mDesignGroup);
            }

            mProjectGroup.Reset();
            mModelGroup.Reset();
            mLoadGroup.Reset();
            mResultGroup.Reset();
            mDesignGroup.Reset();

            // A fresh system report acts as an unfiltered baseline: a VAReportTable is listed when
            // it would produce rows for this baseline, even if the active report's filters leave
            // it empty.
            var standard = new VATextReport(VA.Controller.Project, ReportStatus.SystemReport);
            var tables = TableFactory.Instance.Tables;
            bool hasFilters = tr.HasFilters;

            foreach (var table in tables)
            {
                // A graphic table is judged against the active report instead, and a table of any
                // other type is listed only when the filter shows all.
                bool include = false;
                if (table is VAReportTable vaTable)
                    include = vaTable.WouldGenerateRows(standard);
                else if (table is GraphicTable graphicTable)
                    include = table.WouldGenerateRows(tr);

                if (TableListFilter.Instance.ShowAll)
                    include = true;

                if (include)
                {
                    // hasRows is always measured against the active report and decides whether the
                    // item is drawn black or gray. Example: under the default filter, a table with
                    // rows in the baseline but none under the active report's filters appears
                    // gray, titled with the (Empty, Check Filters) suffix.
                    var hasRows = table.WouldGenerateRows(tr);

                    // A table whose group is none of these five, such as Graphic, is placed in no
                    // node.
                    switch (table.Group)
                    {
                        case TableGroup.Project:    mProjectGroup.Add(table, hasRows);    break;
                        case TableGroup.Model:      mModelGroup.Add(table, hasRows);      break;
                        case TableGroup.Loads:      mLoadGroup.Add(table, hasRows);       break;
                        case TableGroup.Results:    mResultGroup.Add(table, hasRows);     break;
                        case TableGroup.Design:     mDesignGroup.Add(table, hasRows);     break;
                    }
                }
            }

            mProjectGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Project));
            mModelGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Model));
            mLoadGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Loads));
            mResultGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Results));
            mDesignGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Design));
        }

        private static bool ShouldExpand(IVATextReport tr, TableGroup groupType)
        {
            // default wants all items expanded
            if (TableListFilter.Instance.ShowAll == false)
                return true;

            // Under ShowAll, a group expands only when at least one of its tables, of any type,
            // yields rows for the active report, so groups holding only empty tables stay
            // collapsed.
            return TableFactory.Instance.Tables.Where(t => t.Group == groupType).Any(t => t.WouldGenerateRows(tr));
        }

        /// <summary>
        /// Ignores changes while no project is open or no text report is active, and ignores any
        /// change type not listed below.
        /// </summary>
        public void OnChange(Change change)
        {
            if (VA.Controller.IsProjectOpen == false)
                return;

            if (VA.Controller.ActiveTextReport == null)
                return;

            switch (change.Type)
            {
                case ChangeType.Project:
                case ChangeType.Window:
                case ChangeType.AnalysisDone:
                case ChangeType.DesignDone:
                case ChangeType.ReportSettings:
                case ChangeType.ReportTables:
                case ChangeType.ReportCreated:
                    ResetLists();
                    break;
            }
        }

        /// <summary>
        /// A null table is ignored.
        /// </summary>
        private void RemoveReport(IReportTable table)
        {
            if (table != null)
                VA.Controller.ActiveReportRemoveTable(table);
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            var report = VA.Controller.ActiveTextReport;

            if (report == null)
                return;
        }

        /// <summary>
        /// Finds the tree's ScrollViewer by taking the tree's first visual child and then that
        /// child's first child, and caches it once found. This depends on the template nesting the
        /// scroll viewer exactly there.
        /// </summary>
        private System.Windows.Controls.ScrollViewer TreeViewScrollViewer
        {
            get
            {
                if (m_scrollViewer == null)
                {
                    DependencyObject border = VisualTreeHelper.GetChild(mTreeView, 0);
                    if (border != null)
                        m_scrollViewer = VisualTreeHelper.GetChild(border, 0) as ScrollViewer;
                }

                return m_scrollViewer;
            }
        }

        /// <summary>
        /// Starts a drag when the left button is held and the pointer has moved more than 10 units
        /// on either axis from the last left press. Example: press at (20, 20), move to (25, 32); Y
        /// differs by 12, so the drag starts. Unless the vertical scroll bar is hidden, the pointer
        /// must also be left of the viewport width, which keeps drags on the scroll bar from
        /// picking up a table.
        /// </summary>
        private void OnAvailableTableMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point p = e.GetPosition(this);

                if ((TreeViewScrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden || p.X < TreeViewScrollViewer.ViewportWidth) &&
                    (Math.Abs(p.X - mLastMouseDown.X) > 10 || Math.Abs(p.Y - mLastMouseDown.Y) > 10))
                {
                    if (mSelectedAvailableItem != null)
                    {
                        mDraggedItem = mSelectedAvailableItem;

                        this.Cursor = UIReportTableItem.Cursor;
                        // Capturing the mouse lets the tree receive the button release even when
                        // it happens over the report view.
                        mTreeView.CaptureMouse();
                    }
                }
            }
            else
                mDraggedItem = null;
        }

        /// <summary>
        /// Records where the left press happened; the move handler measures drag distance from this
        /// point.
        /// </summary>
        private void OnAvailableTableMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)                        
                mLastMouseDown = e.GetPosition(this);
        }

        /// <summary>
        /// Ends a drag by releasing capture, restoring the arrow cursor and adding the dragged
        /// table to the active report.
        /// </summary>
        private void OnAvailableTableMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (mDraggedItem != null)
            {
                mTreeView.ReleaseMouseCapture();
                this.Cursor = Cursors.Arrow;

                Point p = e.GetPosition(this);

                if (mDraggedItem != null && p.X > this.ActualWidth && p.Y >= 0 && p.Y <= this.ActualHeight || mDraggedItem != null)
                {
                    var table = mDraggedItem.Table;

                    MainWindow main = (MainWindow)Application.Current.MainWindow;
                    var docWindow = main.TabbedWindowFrame.ActiveView as ReportView;
                    // tableat stays -1 unless the active tab is a ReportView, in which case it
                    // takes that view's TableAtMousePosition.
                    int tableat = -1;

                    if (docWindow != null)
                        tableat = docWindow.TableAtMousePosition;

                    VA.Controller.ActiveReportAddTable(table, tableat);
                }
            }

            // Cleared on every release, so a release without a drag does nothing further.
            mDraggedItem = null;
        }

        /// <summary>
        /// Adds the selected table with position -1, the same value a drop uses when no report view
        /// is active. The event is marked handled only when a table was selected.
        /// </summary>
        private void OnAvailableTableDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (mSelectedAvailableItem != null)
            {
                VA.Controller.ActiveReportAddTable(mSelectedAvailableItem.Table, -1);
                e.Handled = true;
            }
        }
  
        /// <summary>
        /// Only table items can be dragged or double-clicked: selecting a group node leaves the
        /// selection null.
        /// </summary>
        private void OnAvailableTableSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Marking the event handled stops it from bubbling to ancestor elements.
            e.Handled = true;
            mSelectedAvailableItem = null;           

            if (mTreeView.SelectedItem is UIReportTableItem item)            
                mSelectedAvailableItem = item;            
        }

        /// <summary>
        /// Mirrors a collapse back into the bound node so its IsExpanded matches the tree.
        /// OriginalSource is used because the routed event arrives from whichever nested
        /// TreeViewItem collapsed.
        /// </summary>
        private void OnCollapsed(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TreeViewItem tvi)
            {
                if (tvi.DataContext is TreeViewItemBase n)
                    n.IsExpanded = false;
            }
        }

        /// <summary>
        /// Searches depth-first, checking each child before descending into it. Returns the first
        /// element of the requested type, or null when none exists below obj.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)  where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        UIReportTableItem mSelectedAvailableItem;
        UIReportTableItem mDraggedItem;
        ScrollViewer m_scrollViewer;
        System.Windows.Point mLastMouseDown;
    }

    /// <summary>
    /// Tree node for one table group. ReportItems is observable, so clearing or adding items
    /// updates the bound tree.
    /// </summary>
    public class UIReportGroup : TreeViewItemBase
    {
        public UIReportGroup(string name, TableGroup group, bool expand = false)
        {
            mItems = new ObservableCollection<UIReportTableItem>();
            mName = name;
            mGroup = group;
            IsExpanded = expand;
        }

        public void Reset()
        {
            mItems.Clear();
        }

        public string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// Returns a component-relative image path for each group, falling back to the model image
        /// for any unlisted group.
        /// </summary>
        public string Image
        {
            get
            {
                switch (mGroup)
                {
                    case TableGroup.Project: return "/VisualAnalysis;component/Resources/project-group.png";
                    case TableGroup.Model:   return "/VisualAnalysis;component/Resources/modelview.png";
                    case TableGroup.Loads:   return "/VisualAnalysis;component/Resources/loadgroup.png";
                    case TableGroup.Results: return "/VisualAnalysis;component/Resources/resultview.png";
                    case TableGroup.Design:  return "/VisualAnalysis;component/Resources/designview.png";
                    case TableGroup.Graphic: return "/VisualAnalysis;component/Resources/membergraph.png";
                }

                return "/VisualAnalysis;component/Resources/modelview.png";
            }
        }

        public TableGroup Group { get { return mGroup; } }

        public System.Collections.ObjectModel.ObservableCollection<UIReportTableItem> ReportItems { get { return mItems; } }

        public void Add(IReportTable table, bool hasData)
        {
            var item = new UIReportTableItem(table, hasData);
            mItems.Add(item);
        }

        string mName;
        System.Collections.ObjectModel.ObservableCollection<UIReportTableItem> mItems;
        TableGroup mGroup;
    }

    /// <summary>
    /// Leaf bound to one report table. hasData is fixed at construction and drives the title
    /// suffix, the text brush and the icon.
    /// </summary>
    public class UIReportTableItem : TreeViewItemBase
    {
        public UIReportTableItem(IReportTable table, bool hasData)
        {
            mTable = table;
            mHasRows = hasData;
        }

        public IReportTable Table { get { return mTable; } }

        public string Title => mHasRows ? Table.Title : Table.Title + " (Empty, Check Filters)";

        public string Description => Table.Description;

        public SolidColorBrush TextBrush => mHasRows ? mBlackBrush : mGrayBrush;

        /// <summary>
        /// Both brushes are created once and shared by all items.
        /// </summary>
        static UIReportTableItem()
        {
            mBlackBrush = new SolidColorBrush(Colors.Black);
            mGrayBrush = new SolidColorBrush(Colors.Gray);
        }

        public string Image => mHasRows ?
                @"pack://application:,,,/VisualAnalysis;component/Resources/Reports/reporttable.png"
                : @"pack://application:,,,/VisualAnalysis;component/Resources/Reports/reporttable_gray.png";

        /// <summary>
        /// Looked up by key on every access rather than stored.
        /// </summary>
        public static Cursor Cursor { get { return SmartCursors.Get("TableCursor"); } }

        IReportTable mTable;
        bool mHasRows;

        static readonly SolidColorBrush mBlackBrush;
        static readonly SolidColorBrush mGrayBrush;
    }
}
