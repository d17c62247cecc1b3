/*
 * Provides a WPF dialog for entering many nodes at once, in a grid of 100 preset NodeGroup rows.
 * When OK is pressed, rows with a location are added to the open project through the controller.
 * Rows can be typed in, where tabbing fills blank cells with a generated name or "0". They can
 * also be pasted from tabular clipboard text: ClipboardHasData parses it into mNameList and
 * mDataList, and PasteButtonClick copies those into the first free rows. While open, the window
 * sits in the Win32 clipboard viewer chain so WinProc can update the paste button whenever the
 * clipboard changes.
 */
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Interaction logic for MultipleNodeView.xaml
    /// </summary>
    public partial class MultipleNodeView : Window
    {
        /// <summary>
        /// Fixed set of editable rows bound to the grid, each built with a reference to the grid;
        /// OK, paste and the edit handlers all address it by row index.
        /// </summary>
        private readonly ObservableCollection<NodeGroup> mNodes;
        /// <summary>
        /// Names parsed from the clipboard, one per line, or null when the first cell of the first
        /// line parses as a number.
        /// </summary>
        private string[] mNameList;
        /// <summary>
        /// Parsed clipboard coordinates indexed [column, line]: GetLength(0) is the number of
        /// numeric columns and GetLength(1) the number of lines.
        /// </summary>
        private double[,] mDataList;
        /// <summary>
        /// True when the last key pressed was Tab and cleared by a mouse click; CurrentCellChanged
        /// fills defaults only while it is true, so tabbing through blank cells fills them but
        /// clicking does not.
        /// </summary>
        private bool LastKeyTabKey;
        private HwndSource hWndSource;
        /// <summary>
        /// Next window in the clipboard viewer chain, as returned by SetClipboardViewer; clipboard
        /// messages are forwarded to it and it is replaced when WM_CHANGECBCHAIN reports its
        /// removal.
        /// </summary>
        private System.IntPtr hWndNextViewer;

        /// <summary>
        /// Win32 clipboard viewer chain calls: join the chain on load, forward chain messages, and
        /// leave the chain on close.
        /// </summary>
        [DllImport("User32.dll")]
        protected static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);
 
        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        private static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

        /// <summary>
        /// InitializeComponent must run before the rows are built, because each NodeGroup is given
        /// mGrid.
        /// </summary>
        public MultipleNodeView(Window owner)
        {
            LastKeyTabKey = true;
            this.Owner = owner;
            this.InitializeComponent();

            this.mNodes = new ObservableCollection<NodeGroup>();
            // The row count is fixed at 100; a paste that needs more rows than remain is truncated
            // after asking the user.
            for(int i = 0; i < 100; i++)
            {
                this.mNodes.Add(new NodeGroup(this.mGrid));
            }
           

            this.mGrid.ItemsSource = this.mNodes;

            this.mNameList = null;
            this.mDataList = null;
             
        }

        /// <summary>
        /// Places the window relative to its owner, for example an owner at Left 100 with Height
        /// 800 puts this window at Left 132 and 200 below the owner's top.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Owner != null)
            {
                this.Left = this.Owner.Left + 32.0;
                this.Top = this.Owner.Top + this.Owner.Height / 4.0;
            }
            // Puts the first cell into edit mode; GetRow and GetCell cope with containers that
            // have not been generated yet.
            DataGridRow dr = GetRow(0);
            DataGridCell c = GetCell(mGrid, dr, 0);
            c.Focus();
            mGrid.BeginEdit();

            // The clipboard hook is installed here rather than in the constructor because the
            // Win32 handle exists once the window has been shown.
            WindowInteropHelper _windowInteropHelper = new WindowInteropHelper(this);
            hWndSource = HwndSource.FromHwnd(_windowInteropHelper.Handle);
            hWndSource.AddHook(WinProc);
            hWndNextViewer = SetClipboardViewer(hWndSource.Handle);
            // The handle is kept in a local so the Closed handler removes this window from the
            // chain, linking the saved next viewer in its place, and then unhooks WinProc.
            IntPtr hWndThis = hWndSource.Handle;
            this.Closed += (s, args) =>
            {
                ChangeClipboardChain(hWndThis, hWndNextViewer);
                hWndSource.RemoveHook(WinProc);
            };
            // Passing false only checks that the clipboard holds a consistent table of 2 to 4
            // columns; the parsed lists it leaves behind are reparsed when pasting.
            this.mPasteButton.IsEnabled = ClipboardHasData(false);
        }

        /// <summary>
        /// IsValid returns null for a good row and error text otherwise, so any row with an error
        /// blocks the whole dialog.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if(mNodes.Any(n=> n.IsValid() != null))
            {
                MessageBox.Show("There are errors in your data (see the Status column).  Please correct the issues before or Cancel.",
                    IXRARIX.Data.Management.Controller<IXRARIX.VisualAnalysis.Data.VAProject, IXRARIX.VisualAnalysis.Data.Change>.ProductName,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                 
            }
            else
            {
                // Only rows with a location are sent, as (location, name) pairs; rows left empty
                // are ignored.
                var newNodes = mNodes.Where(n => n.HasLocation()).ToList();
                if (newNodes.Any())
                {
                    var nodes = newNodes.Select(ng => Tuple.Create(ng.Location(), ng.Name)).ToList();

                    // When the controller refuses the nodes the dialog stays open so the user can
                    // change the data.
                    if (!Management.VA.Controller.AddNodes(nodes))
                        return;

                }
                // Setting DialogResult closes a dialog shown with ShowDialog.
                this.DialogResult = true;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void mGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // The Z column is shown for every structure type except plane frame and plane.
            bool is3d = Management.VA.Controller.Project.Criteria.StructureType != Data.StructureType.PlaneFrame && Management.VA.Controller.Project.Criteria.StructureType != Data.StructureType.Plane;
            string lengthUnit = Core.Units.Unit.showUnit(Core.Units.ETUnit.LENGTH_LARGE_UNIT);

            double ncolumnWidth = 75;
            if(e.Column is DataGridTextColumn)
            {
                // Text columns validate on data errors and exceptions and push values to the row
                // when the cell loses focus, so the error styles reflect the row's validation.
                DataGridTextColumn dc = (DataGridTextColumn)e.Column;

                ((Binding)dc.Binding).ValidatesOnDataErrors = true;
                ((Binding)dc.Binding).ValidatesOnExceptions = true;
                ((Binding)dc.Binding).UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

                dc.EditingElementStyle = (Style)mGrid.FindResource("editErrorStyle");
                dc.ElementStyle = (Style)mGrid.FindResource("errorStyle");
            }
            string toolTip = null;
            switch (e.PropertyName)
            {
            case "Name":
                e.Column.Header = "Name";
                toolTip = "Name of the node";
                e.Column.Width = ncolumnWidth;
                break;
            case "XCoordinate":
                e.Column.Header = "X, " + lengthUnit;
                toolTip = "X Coordinate of the node";
                e.Column.Width = ncolumnWidth;
                break;
            case "YCoordinate":
                e.Column.Header = "Y, " + lengthUnit;
                toolTip = "Y Coordinate of the node";
                e.Column.Width = ncolumnWidth;
                break;
            case "ZCoordinate":
                e.Column.Header = "Z, " + lengthUnit;
                toolTip = "Z Coordinate of the node";
                if (is3d)
                    e.Column.Visibility = Visibility.Visible;
                else
                    e.Column.Visibility = Visibility.Hidden;
                e.Column.Width = ncolumnWidth;
                break;
            case "Status":
                e.Column.Header = "Status?";
                toolTip = "Error status for this node.  Name and position checks are made.";
                // Star width lets the Status column take the space the fixed-width columns leave.
                e.Column.Width = new DataGridLength(100.0, DataGridLengthUnitType.Star);
                break;
            } 

            // MinWidth is applied to every column, including Status.
            e.Column.MinWidth = ncolumnWidth;

            // Tooltip is attached through a header style; it is null for properties not listed in
            // the switch.
            Style hs = new Style(typeof(DataGridColumnHeader));
            hs.Setters.Add(new Setter(ToolTipService.ToolTipProperty, toolTip));
            e.Column.HeaderStyle = hs;

        }
         

        /// <summary>
        /// Focuses and selects an editable cell on the first click so a single click reaches the
        /// cell, honouring the grid's selection unit; it also marks that the last input was not
        /// Tab.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            LastKeyTabKey = false;
            if (cell == null)
                return;
            if (!cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                DataGrid dataGrid = FindVisualParent<DataGrid>(cell);
                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                            cell.IsSelected = true;
                    }
                    else
                    {
                        DataGridRow row = FindVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a non-empty value is committed in a row that has no name yet, the row gets a
        /// generated name.
        /// </summary>
        private void EditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var txt = (TextBox)e.EditingElement;
            if (txt == null || txt.Text == "")
            {
                return;
            }
            // Returns early when this index is 0.
            int cnum =  mGrid.ItemContainerGenerator.IndexFromContainer(e.Column);
            if (cnum == 0)
            {
                return;
            }

            var dg = (DataGrid)sender;
            if (dg == null)
            {
                return;
            }
            var row = e.Row;
            if (row == null)
            {
                return;
            }
            // Maps the row container back to its index in mNodes; an index outside the list is
            // ignored.
            int rnum = mGrid.ItemContainerGenerator.IndexFromContainer(row);

            if (rnum >= 0 && rnum < mNodes.Count())
            {
                var node = mNodes[rnum];
                if (!node.HasName())
                {
                    node.Name = NextName();
                }
            }
        }
         
        /// <summary>
        /// Enter is consumed and moves focus to the next element, so it steps across cells like Tab
        /// instead of using the grid's default Enter handling.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            UIElement element = e.OriginalSource as UIElement;
            if (e.Key == Key.Enter && element != null)
            {
                e.Handled = true;
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            LastKeyTabKey = e.Key == Key.Tab;
        }

        // for reference see: http://stackoverflow.com/questions/4034193/wpf-datagrid-set-focus-to-new-added-row
        private DataGridRow GetRow(int index)
        {
            // Virtualized rows have no container until scrolled into view, so on null the grid is
            // laid out, scrolled to the item and asked again; the result can still be null.
            DataGridRow row = (DataGridRow)mGrid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // may be virtualized, bring into view and try again
                mGrid.UpdateLayout();
                mGrid.ScrollIntoView(mGrid.Items[index]);
                row = (DataGridRow)mGrid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }
 
        //  cut and pasted from Microsoft Help documentation
        //      http://msdn.microsoft.com/en-us/library/ms742813.aspx
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }
        /// <summary>
        /// Lazy depth-first, pre-order enumeration of all descendants of type T; a null root yields
        /// nothing.
        /// </summary>
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Finds a Child of a given item in the visual tree. 
        /// </summary>
        /// <param name="obj">A parent of the queried item.</param>
        /// <typeparam name="childItem">The type of the queried item.</typeparam>
        /// <returns>The first descendant of specified type</returns>
        private static childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            foreach (childItem child in FindVisualChildren<childItem>(obj))
                return child;

            return null;
        }

        /// <summary>
        /// Returns null when the row is null or no cells presenter can be found.
        /// </summary>
        private static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer != null)
            {
                // The presenter may not exist until the row template is applied, so the template
                // is applied and the search repeated.
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    // otherwise, try manual UI virtualization
                    rowContainer.ApplyTemplate();
                    presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                if (presenter != null)
                {
                    // A virtualized cell has no container until its column is scrolled into view,
                    // so the lookup is retried after scrolling.
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    if (cell == null)
                    {
                        // bring the column into view
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                        
                    }
                    return cell;
                }
            }
            return null;
        }

         
        /// <summary>
        /// Hook for the window's Win32 messages; it never sets handled and always returns zero, so
        /// WPF keeps processing every message.
        /// </summary>
        private IntPtr WinProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
            case (int)IXRARIX.VisualAnalysis.Win32.ClipboardMessages.WM_CHANGECBCHAIN:
                // When the window being removed is our next viewer, the one after it becomes our
                // next; otherwise the notice is passed down the chain.
                if (wParam == hWndNextViewer)
                {
                    // clipboard viewer chain changed, need to fix it.
                    hWndNextViewer = lParam;
                }
                else if (hWndNextViewer != IntPtr.Zero)
                {
                    // pass the message to the next viewer.
                    SendMessage(hWndNextViewer, msg, wParam, lParam);
                }
                break;
             
            // The paste button state is recomputed on each clipboard change before the message is
            // passed on.
            case (int)IXRARIX.VisualAnalysis.Win32.ClipboardMessages.WM_DRAWCLIPBOARD:
                // clipboard content changed.
                this.mPasteButton.IsEnabled = ClipboardHasData(false);
                // pass the message to the next viewer.
                SendMessage(hWndNextViewer, msg, wParam, lParam);
                break;
            }
             
            return IntPtr.Zero;
        }

        /// <summary>
        /// Routes the paste command to the same logic as the paste button.
        /// </summary>
        private void PasteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PasteButtonClick(null, null);
        }

        /// <summary>
        /// paste button:
        ///     find clipboard data
        ///     find start row and number of rows
        ///     find any load data
        ///     set fields
        /// </summary>
        private void PasteButtonClick(object sender, RoutedEventArgs e)
        {
            // Paste is refused while the grid is adding or editing a row, because Items.Refresh at
            // the end is not allowed during such a transaction.
            if (ClipboardHasData(true) && !InAddOrEdit())
            {

                // Pasting starts after the last row holding a name or any location entry, so gaps
                // above it are not filled; for example, rows 0 to 4 used with row 2 blank gives a
                // start of 5.
                var lastRow = mNodes.LastOrDefault(ng => ng.HasName() || ng.HasLocationEntry());
                int startRow = lastRow == null ? 0 : mNodes.IndexOf(lastRow) + 1;
                int availableRows = mNodes.Count - startRow;
                int numRows = 0;
                // The row count comes from the names when there are any, otherwise from the number
                // of lines in the data.
                if (this.mNameList != null && this.mNameList.Length > 0)
                {
                    numRows = this.mNameList.Length;
                }
                else if (this.mDataList != null && this.mDataList.Length > 0)
                {
                    numRows = this.mDataList.GetLength(1);
                }

                if (numRows < 1)
                {
                    MessageBox.Show("There is no valid data on the clipboard",
                    IXRARIX.Data.Management.Controller<IXRARIX.VisualAnalysis.Data.VAProject, IXRARIX.VisualAnalysis.Data.Change>.ProductName,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // For example, a start row of 95 leaves 5 rows, so an 8-line clipboard is cut to 5
                // rows after the user answers Yes.
                if (numRows > availableRows)
                {
                    MessageBoxResult mr =  MessageBox.Show("There is not enough room for all the clipboard data." +
                        "  It will be truncated to the available rows. Do you want to continue with the paste operation?",
                    IXRARIX.Data.Management.Controller<IXRARIX.VisualAnalysis.Data.VAProject, IXRARIX.VisualAnalysis.Data.Change>.ProductName,
                    MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (mr == MessageBoxResult.No)
                        return;
                    numRows = availableRows;
                }
                
                // Each pasted coordinate is divided by the large length unit factor before it is
                // assigned.
                double lengthUnitFactor = Core.Units.Unit.unitFactor(Core.Units.ETUnit.LENGTH_LARGE_UNIT);
                for (int i = 0; i < numRows; i++)
                {
                    string name = "";
                    if (this.mNameList != null && this.mNameList.Length > i)
                    {
                        name = this.mNameList[i];
                    }
                    else
                    {
                        // Generated names take account of existing nodes, grid rows and clipboard
                        // names through NextName.
                        name = this.NextName();
                    }
                    double x = 0, y = 0, z = 0;
                    if (this.mDataList != null && this.mDataList.GetLength(1) > i)
                    {
                       // Columns the clipboard lacks stay 0, so two numeric columns give z = 0.
                       int length = this.mDataList.GetLength(0);

                        if (length >= 1) x = this.mDataList[0, i];
                        if (length >= 2) y = this.mDataList[1, i];
                        if (length >= 3) z = this.mDataList[2, i];
                    }
                    mNodes[startRow + i].Assign(name, x / lengthUnitFactor, y / lengthUnitFactor, z / lengthUnitFactor);
                }

                // Refresh makes the grid show values assigned directly to the rows.
                this.mGrid.Items.Refresh();
            }
        }

        private bool InAddOrEdit()
        {
            // The grid's item collection is used through its editable-view interface to see
            // whether a row add or edit is pending.
            var iecv = (System.ComponentModel.IEditableCollectionView)this.mGrid.Items;
            return iecv.IsAddingNew || iecv.IsEditingItem ;
        }

        /// <summary>
        /// ClipHasData: 
        /// 
        /// read the clipboard, it is expected to be in a tabular format:
        ///     Name1 x1 y1 z1
        ///     Name2 x2 y2 z2
        /// with row separations by new-line and cell separations by tab, comma or space.
        /// x, y, are numbers.  z is required only for 3D.  Name is optional.
        /// 
        /// </summary>
        /// <returns>If true, mNameList and mDataList are valid.</returns>
        private bool ClipboardHasData(bool needData)
        {
            try
            {
                if (Clipboard.ContainsData(DataFormats.CommaSeparatedValue) || Clipboard.ContainsData(DataFormats.Text))
                {
                    string text = Clipboard.GetText();

                     
                    // Splitting on CR and LF with empty entries removed means CRLF line ends and
                    // blank lines produce no rows.
                    char[] seps = new char[] {'\r', '\n'};
                    this.mNameList = null;
                    this.mDataList = null;
                    string[] lines = text.Split(seps, StringSplitOptions.RemoveEmptyEntries);
                    int numRows = lines.Length;
                    if (numRows < 1)
                        return false;

                    // Cells split on tab, comma or space with empties removed, so "A, 1, 2" gives
                    // three cells; every line must have the same count or the clipboard is
                    // rejected.
                    char[] rowSeps = new char[] { '\t', ',', ' ' };
                    int nCols = 0;
                    foreach (var line in lines)
                    {
                        string[] cells = line.Split(rowSeps, StringSplitOptions.RemoveEmptyEntries);
                        if (nCols == 0)
                        {
                            nCols = cells.Length;
                        }
                        else
                        {
                            if (nCols != cells.Length)
                                return false;
                        }
                    }
                    if (!needData)
                    {
                        // The 2 to 4 column limit is checked only when needData is false.
                        if (nCols < 2 || nCols > 4)
                            return false;
                    }
                    double value;
                    // The first cell of the first line decides whether there is a name column; for
                    // example, "N1 1 2" gives names and two data columns, while "1,2,3" gives no
                    // names and three data columns.
                    bool numbers = double.TryParse(lines[0].Split(rowSeps, StringSplitOptions.RemoveEmptyEntries)[0], out value);
                    int nColDatas = nCols;
                    int firstData = 0;
                    if (!numbers)
                    {
                        this.mNameList = new string[numRows];
                        --nColDatas;
                        firstData = 1;
                    }
                    // Fewer than two numeric columns is rejected.
                    if (nColDatas < 2)
                        return false;
                    this.mDataList = new double[nColDatas, numRows];
                    
                    int jrow = -1;
                    foreach (var line in lines)
                    {
                        ++jrow;
                        var cells = line.Split(rowSeps, StringSplitOptions.RemoveEmptyEntries);
                        double x;
                        if (!double.TryParse(cells[0], out x))
                        {
                            this.mNameList[jrow] = cells[0];
                        }
                        else
                        {
                            this.mDataList[0, jrow] = x;
                        }
                        // Reads nColDatas cells starting after the name column, if any; a cell
                        // that does not parse stores 0.
                        for (int jcol = 0; jcol < nColDatas; ++jcol)
                        {
                            double val;
                            if (double.TryParse(cells[jcol + firstData], out val))
                            {
                                this.mDataList[jcol, jrow] = val;
                            }
                            else
                            {
                                this.mDataList[jcol, jrow] = 0;
                            }
                        }
                    }
                    // True once the data array is allocated.
                    return this.mNameList != null || this.mDataList != null;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception during clipboard access or parsing is logged and both lists are
                // cleared.
                IXRARIX.Core.Utility.Log.Error("MultipleNodeView.ClipboardHasData failed: " + ex.Message);
                this.mNameList = null;
                this.mDataList = null;
                return false;
            }
        }
        /// <summary>
        /// Collects the names of the project's nodes, the grid rows and any clipboard names, and
        /// passes the non-blank ones to the name generator with the node prefix and a three-digit
        /// number pattern.
        /// </summary>
        private string NextName()
        {
            Debugging.AssertCondition(Management.VA.Controller.IsProjectOpen, "No project to add multiple nodes");
            var names = new List<string>(Management.VA.Controller.Project.Model.Nodes.Select(n => n.Name));
            names.AddRange(mNodes.Select(n => n.Name));
            if(this.mNameList != null)
                names.AddRange(this.mNameList);
            return IXRARIX.Data.NameGenerator.Generate(
                Management.VA.Controller.Project.Model.CurrentPrefix<Data.Structure.Node>() + "{0:000}", names.Where(n => string.IsNullOrWhiteSpace(n) == false), false, 1);
        }

        private void PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
        }

        /// <summary>
        /// When the current cell is reached by Tab, a blank cell at display position 0 to 3 gets a
        /// default: a generated name at position 0 and "0" at positions 1 to 3.
        /// </summary>
        private void CurrentCellChanged(object sender, EventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (dg == null)
                return;

            DataGridCellInfo dci = dg.CurrentCell;
            if (dci.Column == null)
                return;

            if (dci.Item is NodeGroup && LastKeyTabKey)
            {
                NodeGroup ng = dci.Item as NodeGroup;

                int col = dci.Column.DisplayIndex;
                if (col == 0)
                {
                    if (ng.Name == "")
                        ng.Name = NextName();
                }
                else if (col == 1)
                {
                    if (ng.XCoordinate == "")
                        ng.XCoordinate = "0";
                }
                else if (col == 2)
                {
                    if (ng.YCoordinate == "")
                        ng.YCoordinate = "0";
                }
                else if (col == 3)
                {
                    if (ng.ZCoordinate == "")
                        ng.ZCoordinate = "0";
                }
            }
        }
    }
}
