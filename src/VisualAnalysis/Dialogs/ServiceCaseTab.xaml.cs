/*
 * Backs a WPF tab that lists a project's service cases in a data grid and lets the user create,
 * modify, delete, include or exclude them, and generate pattern copies. Each change goes through
 * VA.Controller, and then UpdateCaseList rebuilds the bound Cases collection from the load
 * manager. Button enable states are recomputed from the current selection on every
 * SelectionChanged. Column layout is kept in a static field: Close saves it and the next
 * constructed tab restores it.
 */
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class ServiceCaseTab : UserControl
    {
        /// <summary>
        /// Shared by every instance of the tab, so column widths and order persist across openings
        /// only if Close runs before the tab is discarded.
        /// </summary>
        private static DataGridColumnState.State[] mColumnState;

        #region Constructor
        public ServiceCaseTab()
        {
            InitializeComponent();
            this.Cases = new ObservableCollection<ServiceCase>();
            // The grid binds to this collection, so refreshing the list means clearing and
            // refilling it rather than replacing it.
            this.ServiceCaseDataGrid.ItemsSource = this.Cases;

            // Defaults
            this.IncludeInAnalysis.IsChecked = false;
            this.IncludeInAnalysis.IsEnabled = false;
            this.ShowEmpty.IsChecked = false;
            this.ShowEmpty.IsEnabled = true;
            this.Delete.IsEnabled = false;
            this.Modify.IsEnabled = false;
            this.CreatePatternCases.IsEnabled = false;
            this.PatternCount.Text = "3";
            this.PatternCount.IsEnabled = false;

            // Keeps selected rows visibly gray when the grid loses focus, for example while a
            // modal dialog is open.
            this.ServiceCaseDataGrid.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, System.Windows.Media.Brushes.DarkGray);
            DataGridColumnState.Get(this.ServiceCaseDataGrid, mColumnState);
        }

        public void Setup()
        {
            UpdateCaseList();
        }
        #endregion

        #region Close
        public void Close()
        {
            mColumnState = DataGridColumnState.Save(this.ServiceCaseDataGrid);
        }
        #endregion

        #region Properties
        public ObservableCollection<ServiceCase> Cases { get; private set; }

        /// <summary>
        /// Each Can* property re-queries the grid selection on every read, so the values are always
        /// current.
        /// </summary>
        public bool CanDelete { get { return this.GetSelectedCases().Any(); } }
        public bool CanModify { get { return this.GetSelectedCases().Count() == 1; } }
        /// <summary>
        /// Pattern cases can only be generated from exactly one selected case that is not
        /// user-defined.
        /// </summary>
        public bool CanCreatePatterns { get { return this.GetSelectedCases().Count() == 1 && !this.GetSelectedCases().First().IsUserDefined; } }
        #endregion

        #region Event Handlers
        private void ServiceCaseGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reset first so the checkbox stays disabled and unchecked whenever nothing is
            // selected.
            this.IncludeInAnalysis.IsChecked = false;
            this.IncludeInAnalysis.IsEnabled = false;

            if (this.ServiceCaseDataGrid.SelectedItems.Count > 0)
            {
                // Need at least on service case selected to set the include in analysis
                this.IncludeInAnalysis.IsEnabled = true;
                // May be null when the selection mixes included and excluded cases, which shows
                // the checkbox's indeterminate state.
                this.IncludeInAnalysis.IsChecked = this.GetIncludeInAnalysis();

                // Marks the routed event handled so it does not bubble further to enclosing
                // selectors.
                e.Handled = true;
            }

            this.Delete.IsEnabled = this.CanDelete;
            this.Modify.IsEnabled = this.CanModify;
            this.CreatePatternCases.IsEnabled = this.CanCreatePatterns;
            this.PatternCount.IsEnabled = this.CanCreatePatterns;
        }

        private void IncludeInAnalysis_Click(object sender, RoutedEventArgs e)
        {
            // Collapses a null (indeterminate) state to false, so the IsChecked.Value read below
            // always has a definite value.
            this.IncludeInAnalysis.IsChecked = this.IncludeInAnalysis.IsChecked == true;
            var selected = this.GetSelectedCases().ToList();

            if (selected.Any())
            {
                VA.Controller.ModifyServiceCases(selected, this.IncludeInAnalysis.IsChecked.Value);
                // Maintain selection
                this.UpdateCaseList(maintainSelection: true);
            }
        }

        private void ShowEmpty_Click(object sender, RoutedEventArgs e)
        {
            UpdateCaseList();
        }

        private void CreateServiceCase_Click(object sender, RoutedEventArgs e)
        {
            // The new case takes the next free name, uses the Live_Loads source and the three
            // boolean flags; the grid refreshes only if the dialog returns true.
            var dialog = new ServiceCaseDialog(new ServiceCase(VA.Controller.Project.LoadManager.NextCaseName<ServiceCase>(), LoadSource.Live_Loads, true, true, true), Window.GetWindow(this));
            var result = dialog.ShowDialog();

            if (result.HasValue && result.Value)
            {
                this.UpdateCaseList();

                if (BaseGraphics.ActiveViewType is GraphicMode.Model)
                {
                    // In model view, the case the dialog reports as created becomes the visible
                    // one.
                    VAModelFilter.Filter.VisibleServiceCase = dialog.CreatedCase;
                }
            }

            return;
        }

        private void Modify_Click(object sender, RoutedEventArgs e)
        {
            if (this.CanModify)
            {
                var service_case = this.ServiceCaseDataGrid.SelectedItems[0];
                if (service_case is ServiceCase)
                {
                    var dialog = new ServiceCaseDialog((ServiceCase)service_case, Window.GetWindow(this));
                    var result = dialog.ShowDialog();
                    // Refreshes whatever the dialog result, keeping the edited row selected.
                    this.UpdateCaseList(maintainSelection: true);
                }
            }

            return;
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteSelectedCases();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                this.DeleteSelectedCases();
            }
        }

        /// <summary>
        /// Unselect all rows when clicking on an empty area of the service case list
        /// </summary>
        private void ServiceCaseDataGrid_MouseUp(object sender, MouseButtonEventArgs args)
        {
            DependencyObject dep = (DependencyObject)args.OriginalSource;
            // An OriginalSource that is the ScrollViewer itself means the click hit empty space
            // below the rows rather than a cell.
            if (dep is System.Windows.Controls.ScrollViewer)
            {
                this.ServiceCaseDataGrid.UnselectAll();
            }
        }

        private void ServiceCaseDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.CanModify)
                this.Modify_Click(sender, e);
        }

        private void CreatePatternCases_Click(object sender, RoutedEventArgs e)
        {
            // Guards the double-click path as well as the button, because both reach this handler.
            if (!this.CanCreatePatterns) return;

            // Verify number of cases to create
            var servCase = this.ServiceCaseDataGrid.SelectedItems[0] as ServiceCase;
            if (servCase.IsDirectional)
            {
                // Source of forces are direction which we can't create pattern loads for i.e. Wind / Seismic
                MainWindow.ShowMessage("Directional loads sources (e.g. Wind / Seismic) cannot be pattern loads.");
                return;
            }

            int iNumPatternCases;
            // Accepts only whole numbers from 1 to 100; anything else, including empty text, shows
            // the warning.
            if (Int32.TryParse(this.PatternCount.Text, out iNumPatternCases) && iNumPatternCases > 0 && iNumPatternCases <= 100)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                int iCreated = 0;
                int iCurrent = 1;
                // Pattern numbers already used by this load source are skipped, not counted. For
                // example, with patterns 1 and 2 already present and a count of 3, iCurrent moves
                // past 1 and 2, and new cases get patterns 3, 4 and 5.
                while (iCreated < iNumPatternCases)
                {
                    // There is an existing pattern with this number
                    if (VA.Controller.Project.LoadManager.ServiceCases.Where(c => c.LoadSource == servCase.LoadSource
                                                                                && c.IsLoadPattern
                                                                                && c.LoadPattern == iCurrent).Any())
                    {
                        iCurrent++;
                    }
                    else
                    {
                        // Check for existing names (maintain our pattern load naming convention)
                        string name = servCase.Name + " #" + iCurrent;
                        // Bumps the numeric suffix until no existing case has the name;
                        // LoadPattern still takes iCurrent, so the name and the pattern number can
                        // differ.
                        for (int i = 0; VA.Controller.Project.LoadManager.ServiceCases.Where(c => c.Name == name).Any(); ++i)
                            name = servCase.Name + " #" + (iCurrent + i);

                        // Create pattern case
                        var newCase = new ServiceCase(name, servCase.LoadSource, isEmpty: true, editable: true, useParentForColors: true);
                        newCase.LoadPattern = iCurrent;

                        VA.Controller.AddServiceCase(newCase);
                        iCreated++;
                        iCurrent++;
                    }
                }
                this.UpdateCaseList();
                // Cleared only on this path; the invalid-count branch never sets the wait cursor.
                Mouse.OverrideCursor = null;
            }
            else
            {
                MessageBox.Show("Please enter a valid number of pattern cases to create (1-100)", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Refresh list of active cases
        /// </summary>
        private void UpdateCaseList(bool maintainSelection = false)
        {
            // Does nothing when no project is open, leaving the list as it is.
            if (VA.Controller.IsProjectOpen)
            {
                // IDs are captured before Clear, because clearing the bound collection also
                // empties the grid selection.
                var selected = this.GetSelectedCases().Select(c => c.ID).ToHashSet();
                this.Cases.Clear();
                this.Cases.AddRange(this.VisibleCases());
                if (maintainSelection)
                    this.ServiceCaseDataGrid.SelectedItems.AddRange(this.Cases.Where(c => selected.Contains(c.ID)));
            }
        }

        private IEnumerable<ServiceCase> VisibleCases()
        {
            // Evaluated lazily, so the ShowEmpty checkbox is read at the moment the list is
            // enumerated; when it is unchecked, cases flagged IsEmpty are hidden.
            return VA.Controller.Project.LoadManager.ServiceCases.Where(c => this.ShowEmpty.IsChecked.Value || !c.IsEmpty);
        }

        /// <summary>
        /// Return list of selected cases. These are cases that are selected by the user in the service case list
        /// </summary>
        private IEnumerable<ServiceCase> GetSelectedCases()
        {
            // OfType skips any selected grid item that is not a ServiceCase, such as a placeholder
            // row.
            return this.ServiceCaseDataGrid.SelectedItems.OfType<ServiceCase>();
        }

        private bool? GetIncludeInAnalysis()
        {
            var cases = this.GetSelectedCases().ToList();
            // An empty selection satisfies the first All and yields true, but the selection
            // handler only calls this when at least one row is selected.
            if (cases.All(sc => sc.IncludeInAnalysis))
                return true;
            else if (cases.All(sc => !sc.IncludeInAnalysis))
                return false;
            else
                return null;
        }

        /// <summary>
        /// Shared by the Delete button and the Delete key; nothing happens when no case is
        /// selected.
        /// </summary>
        private void DeleteSelectedCases()
        {
            var selected = this.GetSelectedCases().ToList();

            if (selected.Any())
            {
                VA.Controller.RemoveServiceCases(selected);
                this.UpdateCaseList();
            }
        }
        #endregion
    }

    /// <summary>
    /// Lets AddRange work on non-generic IList targets such as DataGrid.SelectedItems, as well as
    /// on the Cases collection.
    /// </summary>
    internal static class IListExtensions
    {
        public static void AddRange<T>(this IList list, IEnumerable<T> items)
        {
            // Adds items one at a time, so an ObservableCollection target raises a separate change
            // notification for each item.
            foreach (var item in items)
            {
                list.Add(item);
            }
        }
    }
}
