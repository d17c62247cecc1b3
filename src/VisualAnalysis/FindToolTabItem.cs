/*
 * A tab page that shows its own copy of a report table in a read-only DataGrid and keeps the
 * grid's row selection in step with a selection held outside the tab. The constructor clones the
 * table and calls SetupGrid, which wires the grid events and makes the grid the tab content.
 * ShowActive rebuilds the grid from the table's generated rows. When the user selects rows, the
 * matching BaseData objects are sent to VA.Controller.ChangeSelection, while
 * ExternalSelectionChange re-applies the outside selection to the grid. Grid row positions are
 * taken to match positions in GeneratedRows, and two flags stop the two directions from echoing
 * into each other.
 */
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.Data.Report;
using IXRARIX.Data;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System.Data;

namespace IXRARIX.VisualAnalysis
{
    internal class FindToolTabItem : TabItem
    {
        /// <summary>
        /// Report handed in through SetReport; it is only read when a sort regenerates the table.
        /// </summary>
        IVATextReport mFindToolReport;
        /// <summary>
        /// Object returned by CloneDefault on the constructor's table, so sorts and column moves
        /// made on this tab go to it rather than to the caller's table reference.
        /// </summary>
        VAReportTable mTable;
        readonly DataGrid mDataGrid;
        /// <summary>
        /// Built by ShowActive from the generated rows and null until then; GenerateGridColumns
        /// reads its column captions.
        /// </summary>
        DataTable mDataTable;
        /// <summary>
        /// True while this tab is pushing its own selection to the controller, so
        /// ExternalSelectionChange ignores the resulting echo.
        /// </summary>
        bool mInternalSelectionChange;
        /// <summary>
        /// True while code is setting the grid selection, so OnGridRowSelectionChange does not
        /// report those changes and ShowActive does not re-enter itself.
        /// </summary>
        bool mLoadingTable;
        /// <summary>
        /// When true, the selection and double-click handlers are never attached, so the grid only
        /// displays, sorts and reorders.
        /// </summary>
        readonly bool mSuppressMessages;

        /// <summary>
        /// Shared by every instance, so the placeholder text boxes get distinct names: Tab0, Tab1
        /// and so on.
        /// </summary>
        private static int mTabCounter;

        internal FindToolTabItem(TabControl parent, IReportTable table, bool suppressMessages)
        {
            // The as cast leaves mTable null if the clone is not a VAReportTable.
            mTable = table.CloneDefault() as VAReportTable;
            if (table.Group == TableGroup.Results)
            {
                mTable.ExtremeFilter = ExtremeFilter.ShowAllDefault;
            }
            Header = table.Title;

            HeaderTemplate = parent.FindResource("TabHeader") as System.Windows.DataTemplate;

            // Temporary content; SetupGrid replaces it with the grid.
            var contentTextBox = new TextBox();
            contentTextBox.Name = "Tab" + mTabCounter.ToString();
            mTabCounter++;

            Content = contentTextBox;

            mSuppressMessages = suppressMessages;
            mDataGrid = new DataGrid();
            // Must run after mSuppressMessages is assigned, because SetupGrid reads it to decide
            // which handlers to attach.
            SetupGrid();
        }

        public VAReportTable Table => mTable; 

        public void SetReport(IVATextReport report)
        {
            mFindToolReport = report;
        }

        public DataGrid DataGrid => mDataGrid;

        internal void SetupGrid()
        {
            mDataGrid.SelectionMode = DataGridSelectionMode.Extended;
            mDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
            mDataGrid.HorizontalGridLinesBrush = Brushes.LightGray;
            mDataGrid.VerticalGridLinesBrush = Brushes.LightGray;

            if (mSuppressMessages == false)
            {
                mDataGrid.SelectionChanged += OnGridRowSelectionChange;
                mDataGrid.PreviewMouseDoubleClick += OnGridRowDoubleClick;
            }
            mDataGrid.Sorting += OnGridColumnSort;
            mDataGrid.ColumnReordered += OnGridColumnsArranged;

            mDataGrid.AutoGenerateColumns = true;
            mDataGrid.AutoGeneratingColumn += GenerateGridColumns;
            mDataGrid.IsReadOnly = true;

            // Keeps selected rows in the active highlight colour with white text when the grid
            // loses focus.
            mDataGrid.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, SystemColors.HighlightBrush);
            mDataGrid.Resources.Add(SystemColors.InactiveSelectionHighlightTextBrushKey, Brushes.White);

            Content = mDataGrid;

            mDataTable = null;
        }

        private void GenerateGridColumns(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (mDataTable != null && mDataTable.Columns.Count > 0)
            {
                string key = e.Column.Header.ToString();
                if (mDataTable.Columns.Contains(key))
                {
                    DataColumn dataColumn = mDataTable.Columns[key];
                    if (dataColumn != null)
                    {
                        e.Column.Header = dataColumn.Caption;
                    }
                }
            }
       }

        /// <summary>
        /// Returns whether the table has generated rows; a re-entrant call returns true at once
        /// without doing anything.
        /// </summary>
        internal bool ShowActive()
        {
            if (mLoadingTable)
            {
                return true;
            }

            mLoadingTable = true;

            if (mTable.HaveGeneratedRows)
            {
                // mDataTable is assigned before ItemsSource because binding the view makes the
                // grid generate columns, and GenerateGridColumns needs the table to look up
                // captions.
                mDataTable = mTable.AsDataTable(false, int.MaxValue); ;
                mDataGrid.ItemsSource = mDataTable.DefaultView;

                DataRowView lastFoundRow = null;

                // Runs with mLoadingTable set, so these selections are not reported back; each row
                // whose BaseData is selected is added, and the last one is scrolled into view.
                foreach (System.Data.DataRowView drv in mDataGrid.ItemsSource)
                {
                    if (DataItem(drv) != null && DataItem(drv).IsSelected)
                    {
                        mDataGrid.SelectedItems.Add(drv);
                        lastFoundRow = drv;
                    }
                }

                if (lastFoundRow != null)
                {
                    ScrollIntoView(lastFoundRow);
                }
            }

            mLoadingTable = false;

            return mTable.HaveGeneratedRows;
        }

        /// <summary>
        /// Re-applies the table's selection by row position and skips changes this tab made itself;
        /// for example, with 5 generated rows but 3 grid items, only the first 3 rows are checked,
        /// and the view scrolls to the first selected one.
        /// </summary>
        internal void ExternalSelectionChange()
        {
            if (mInternalSelectionChange)
            {
                return;
            }

            if (mTable.HaveGeneratedRows == false)
            {
                return;
            }

            mLoadingTable = true;

            mDataGrid.UnselectAll();

            int index = -1;
            bool first = true;
            foreach (var r in mTable.GeneratedRows)
            {
                ++index;
                if (index >= mDataGrid.Items.Count)
                {
                    break;
                }

                if (r.IsSelected)
                {
                    var gridItem = mDataGrid.Items[index];
                    if (gridItem != null)
                    {
                        mDataGrid.SelectedItems.Add(gridItem);
                        if (first)
                        {
                            ScrollIntoView(gridItem as DataRowView);
                            first = false;
                        }
                    }
                }
            }

            mLoadingTable = false;
        }

        /// <summary>
        /// Orders the headers by DisplayIndex: columns A, B and C with display indexes 2, 0 and 1
        /// give [B, C, A]. The headers are the captions set by GenerateGridColumns. The grid is
        /// then rebuilt.
        /// </summary>
        internal void OnGridColumnsArranged(object sender, DataGridColumnEventArgs e)
        {
            List<string> columnHeaders = new List<string>(mDataGrid.Columns.Count);
            foreach (var col in mDataGrid.Columns)
                columnHeaders.Add("");

            for (int i = 0; i < mDataGrid.Columns.Count; i++)
            {
                DataGridColumn col = mDataGrid.Columns[i];
                columnHeaders[col.DisplayIndex] = col.Header.ToString();
            }
            mTable.MoveColumns(columnHeaders);

            ShowActive();
        }

        /// <summary>
        /// Takes over from the grid's own sorting: it records the column, flips the order,
        /// regenerates with mFindToolReport and rebuilds the grid, and Handled stops the built-in
        /// sort.
        /// </summary>
        internal void OnGridColumnSort(object sender, DataGridSortingEventArgs e)
        {
            mTable.SortColumn = e.Column.DisplayIndex;
            mTable.ToggleSortOrder();
            mTable.Generate(mFindToolReport);

            ShowActive();
            e.Handled = true;
        }

        /// <summary>
        /// Maps a grid row to a generated row by its position; a row that is not found (-1) or lies
        /// past GeneratedRowCount gives null.
        /// </summary>
        private BaseData DataItem(DataRowView rv)
        {
            int row = mDataGrid.Items.IndexOf(rv);
            if (row >= 0 && row < mTable.GeneratedRowCount)
            {
                var xxData = mTable.GeneratedRows.ElementAt(row).DataObject as BaseData;
                return xxData;
            }
            return null;
        }

        internal void OnGridRowSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // Marked handled so the event does not bubble further up the tree.
            e.Handled = true;

            if (mLoadingTable)
            {
                return;
            }

            var selected = new List<BaseData>();
            // With Ctrl held, only the rows just toggled (both added and removed) are sent;
            // otherwise the whole current grid selection is sent.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                foreach (System.Data.DataRowView drv in e.AddedItems)
                {
                    var xData = DataItem(drv);
                    if (xData != null)
                    {
                        selected.Add(xData);
                    }
                }
                foreach (System.Data.DataRowView drv in e.RemovedItems)
                {
                    var xData = DataItem(drv);
                    if (xData != null)
                    {
                        selected.Add(xData);
                    }
                }
            }
            else
            {
                foreach (System.Data.DataRowView drv in mDataGrid.SelectedItems)
                {
                    var xData = DataItem(drv);
                    if (xData != null)
                    {
                        selected.Add(xData);
                    }
                }
            }

            // An empty list sends nothing; the flag around the call makes ExternalSelectionChange
            // skip the update this call triggers.
            if (selected.Any())
            {
                mInternalSelectionChange = true;
                VA.Controller.ChangeSelection(selected);
                mInternalSelectionChange = false;
            }
        }

        internal void OnGridRowDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the left button is pressed and ClickCount is 1, and uses
            // SelectedIndex to find the generated row; only that branch marks the event handled.
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
            {
                var row = mDataGrid.SelectedIndex;
                if (row >= 0 && row < mTable.GeneratedRowCount)
                {
                    var xData = mTable.GeneratedRows.ElementAt(row).DataObject as BaseData;
                    if (xData != null)
                    {
                        // Zooms only when the application's main window is a MainWindow.
                        MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
                        if (mainWindow != null)
                        {
                            mainWindow.ZoomToObject(xData);
                        }
                    }
                }
                e.Handled = true;
            }
        }

        private void ScrollIntoView(System.Data.DataRowView drv)
        {
            mDataGrid.ScrollIntoView(drv);
        }
    }
}
