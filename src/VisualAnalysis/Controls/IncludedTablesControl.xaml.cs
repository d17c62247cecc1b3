/*
 * A WPF control showing the active report's included tables as a reorderable list. Each row shows
 * the table title, with " (Empty)" appended when the table would produce no rows. Every edit (drag
 * reorder, remove button, Delete key, remove all, reverse order) goes to the controller. The list
 * is then rebuilt from the report only when OnChange passes on a relevant change type. Dragging is
 * done by ListViewDragDropManager on the bound ObservableCollection, and the drop handler sends
 * the resulting order back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXRARIX.UI.Reporting;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;


using IXRARIX.VisualAnalysis.Data;


using IXRARIX.Data.UI;


namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// Interaction logic for IncludedTablesControl.xaml
    /// </summary>
    public partial class IncludedTablesControl : UserControl
    {

        /// <summary>
        /// Reorders items within mIncludedTablesList during a drag; OnListViewDrop reads the
        /// reordered collection afterwards.
        /// </summary>
        ListViewDragDropManager<DisplayTable> mIncludedDragDropManager;

        public IncludedTablesControl()
        {
            InitializeComponent();

            Loaded += OnWindowLoaded;

            mIncludedDragDropManager = new ListViewDragDropManager<DisplayTable>(mIncludedTablesList, true, false);

            mIncludedTablesList.Drop += OnListViewDrop;
        }

        /// <summary>
        /// Row wrapper whose Title is recomputed against the current active report on every read.
        /// </summary>
        class DisplayTable
        {
            readonly IReportTable mTable;
            public IReportTable Table { get { return mTable; } }

            public DisplayTable(IReportTable table) { mTable = table; }

            public string Title 
            { 
                get 
                { 
                    // Example: a table titled "Member Forces" that would generate no rows displays
                    // as "Member Forces (Empty)".
                    return Table.Title + (Table.WouldGenerateRows(VA.Controller.ActiveTextReport) ? "" : " (Empty)"); 
                } 
            }
        }


        void ResetLists()
        {
            // Reset to an empty collection first, so the list stays empty when no project is open
            // or no report is active.
            mIncludedTablesList.ItemsSource = new ObservableCollection<DisplayTable>();
            if (VA.Controller.IsProjectOpen)
            {
                var rep = VA.Controller.ActiveTextReport;
                if (rep == null) return;
                mIncludedTablesList.ItemsSource = new ObservableCollection<DisplayTable>(rep.IncludedTables.Select(t=>new DisplayTable(t)));
            }
        }

        public void OnChange(Change change)
        {
            if (VA.Controller.IsProjectOpen)
            {
                // Without an active report the list is not rebuilt and keeps its previous
                // contents.
                if (VA.Controller.ActiveTextReport == null) return;

                switch (change.Type)
                {
                    case ChangeType.Project:
                    case ChangeType.Window:
                    case ChangeType.AnalysisDone:
                    case ChangeType.DesignDone:
                    case ChangeType.ReportSettings:
                    case ChangeType.ReportTables:
                    case ChangeType.ReportCreated:
                        {
                            ResetLists();
                            break;
                        }
                    case ChangeType.ModelCheckDone:
                    case ChangeType.ResultCheckDone:
                    case ChangeType.ReportTableSelect:
                        {
                            break;
                        }
                }
            }
        }



        void RemoveReport(DisplayTable table)
        {
            // Tolerates a null row or a row without a table, as happens when the selected item is
            // not a DisplayTable.
            if(table?.Table != null)
            { 
                VA.Controller.ActiveReportRemoveTable(table.Table);
            }
        }


        

        void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (VA.Controller.ActiveTextReport == null) return;

            // If no report is active when the control loads, the Delete key shortcut is never
            // attached.
            KeyUp += OnKeyUp;
        }

        void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (mIncludedTablesList.SelectedItem != null && e.Key == Key.Delete)
            {
                RemoveReport(mIncludedTablesList.SelectedItem as DisplayTable);
            }
        }

        void OnRemoveTable(object sender, RoutedEventArgs e)
        {
            if(sender is Button)
            {
                var dataContext = (sender as FrameworkElement).DataContext;

                // IndexOf gives -1 when the button's DataContext is not one of the list's items,
                // and nothing is removed.
                var index = mIncludedTablesList.Items.IndexOf(dataContext);
                if (index >= 0)
                {
                    RemoveReport(mIncludedTablesList.Items[index] as DisplayTable);
                }
            }
        }

        void OnListViewDrop(object sender, DragEventArgs e)
        {
            // Drops whose effect is None are ignored before any reorder is sent.
            if (e.Effects == DragDropEffects.None) return;

            // Only drags run by the manager are treated as reorders; other drops onto the list do
            // nothing.
            if (sender == mIncludedTablesList && mIncludedDragDropManager.IsDragInProgress)
            {
                var list = mIncludedTablesList.ItemsSource as ObservableCollection<DisplayTable>;
                if (list != null)
                {
                    // The whole list, in its new order, is sent as the report's table list.
                    VA.Controller.ActiveReportRearrangeTables(list.Select(l => l.Table).ToList());
                }
            }
        }

        void OnIncludedTablesContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A new menu with the same two entries is built each time the menu opens.
            ContextMenu = new ContextMenu();
            var items = ContextMenu.Items;
            items.Clear();

            {
                var item = new MenuItem();
                item.Header = "Remove All Tables";
                item.Click += OnRemoveAllTables;

                items.Add(item);
            }

            {
                var item = new MenuItem();
                item.Header = "Reverse Table Order";
                item.Click += OnReverseTableOrder;

                items.Add(item);
            }

            ContextMenu.IsOpen = true;
            ContextMenu.StaysOpen = true;
        }

        void OnRemoveAllTables(object sender, RoutedEventArgs e)
        {
            // Sending an empty list removes every table from the active report.
            VA.Controller.ActiveReportRearrangeTables(new List<IReportTable>());
        }

        void OnReverseTableOrder(object sender, RoutedEventArgs e)
        {
            var report = VA.Controller.ActiveTextReport;
            if (report == null) return;

            // Reverses a copy of the report's list and hands that to the controller, leaving the
            // report's own collection untouched here.
            List<IReportTable> l = new List<IReportTable>(report.IncludedTables);
            l.Reverse();

            VA.Controller.ActiveReportRearrangeTables(l);
        }

        void OnCollapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeItem = e.OriginalSource as TreeViewItem;
            if (treeItem != null)
            {
                // Keeps the bound view model's IsExpanded in step when the user collapses a tree
                // node.
                TreeViewItemBase ti = treeItem.DataContext as TreeViewItemBase;
                if (ti != null)
                {
                    ti.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Auto-scrolls while dragging near an edge. Example: in a list 200 high, a pointer at
        /// Y=195 is past 190, so the view scrolls down by 3. At Y=5 it is under 10, so it scrolls
        /// up by 3.
        /// </summary>
        private void mIncludedTablesList_DragOver(object sender, DragEventArgs e)
        {
            var listViewItem = sender as ListView;
            var scrollViewer = FindVisualChild<ScrollViewer>(mIncludedTablesList);
            var mouseMargin = 10;
            var mousePos = e.GetPosition(listViewItem);
            var scrollMargin = 3;

            if (mousePos.Y < mouseMargin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollMargin);
            }
            else if (mousePos.Y > listViewItem.ActualHeight - mouseMargin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + scrollMargin);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that tests each child before descending into it
        /// and returns the first match, or null when none exists.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    var childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }
    }
}
