/*
 * Lists the project's mode shape, response spectrum and time history cases in one grid, with
 * controls to create, edit, delete and include or exclude them from analysis. The grid is bound
 * once to Cases, which UpdateCaseList clears and refills from the load manager after each change,
 * whenever the grid loads, and after dialogs and deletes. Selection enables the buttons and syncs
 * the inclusion checkbox. Column layout survives between instances through a static field written
 * by Close and read by the constructor. Mode shape and response cases are checked against one
 * licensing class and time history cases against another, and a response case also requires an
 * existing spectrum and mode shape case.
 */
#region

using System;
using System.Linq;
using System.Collections.Generic;
using SimpleDesign = IXRARIX.Core.Licensing.SimpleDesignProhibits;
using AdvancedDesign = IXRARIX.Core.Licensing.AdvancedFeature;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Data.Load;
using IXRARIX.UI.Graphics;
using UIUtils = IXRARIX.UI.Utilities;
using Window = System.Windows.Window;
using MessageBox = System.Windows.MessageBox;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ServiceSuperposition = IXRARIX.VisualAnalysis.Data.Loads.ResultSuperpositionCase;

#endregion

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Interaction logic for DynamicTab.xaml
    /// </summary>
    public partial class DynamicTab : UserControl
    {
        /// <summary>
        /// The grid is bound to this instance for the control's lifetime, so it is only ever
        /// cleared and refilled.
        /// </summary>
        private ObservableCollection<IResultParent> _cases = null;
        /// <summary>
        /// Shared by all instances: Close stores the layout here and the next constructor applies
        /// it; it stays null until the first Close.
        /// </summary>
        private static UIUtils.DataGridColumnState.State[] mColumnState = null;

        #region Properties

        public ObservableCollection<IResultParent> Cases
        {
            get { return _cases; }
            private set { _cases = value; }
        }
        #endregion


        public DynamicTab()
        {
            InitializeComponent();

            Cases = new ObservableCollection<IResultParent>();
            // Binding is set once; UpdateCaseList changes the contents of this same collection.
            DynamicCaseDataGrid.ItemsSource = Cases;
            // With no selection yet, the checkbox and the edit and delete buttons start disabled.
            IncludeInAnalysis.IsChecked = false;
            IncludeInAnalysis.IsEnabled = false;
            Delete.IsEnabled = false;
            Modify.IsEnabled = false;

            // Reapplies the column layout saved by a previous instance, if any.
            UIUtils.DataGridColumnState.Get(DynamicCaseDataGrid, mColumnState);
        }


        public void Close()
        {
            // Must run when the tab is closed, or the next instance will not get this layout.
            mColumnState = UIUtils.DataGridColumnState.Save(DynamicCaseDataGrid);
        }


        /// <summary>
        /// Only a single selected row that is an IResultParent enables the checkbox, which then
        /// shows that case's inclusion flag. Multiple rows leave it unchecked and disabled, with
        /// Delete enabled and Modify disabled.
        /// </summary>
        private void DynamicCaseGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IncludeInAnalysis.IsChecked = false;
            IncludeInAnalysis.IsEnabled = false;
            if (DynamicCaseDataGrid.SelectedItems.Count == 1)
            {
                var item = DynamicCaseDataGrid.SelectedItems[0] as IResultParent;
                if (item != null)
                {
                    IncludeInAnalysis.IsEnabled = true;
                    IncludeInAnalysis.IsChecked = item.IncludeInAnalysis;
                    e.Handled = true;
                }
            }
            Delete.IsEnabled = CanDelete;
            Modify.IsEnabled = CanModify;
        }



        /// <summary>
        /// Delete needs any selection, while Modify and the inclusion toggle need exactly one row.
        /// </summary>
        public bool CanDelete { get { return DynamicCaseDataGrid.SelectedItems.Count > 0; } }
        public bool CanModify { get { return DynamicCaseDataGrid.SelectedItems.Count == 1; } }

        /// <summary>
        /// Rows appear as mode shape cases first, then response cases, then time history cases;
        /// clearing also removes the grid's selection.
        /// </summary>
        private void UpdateCaseList()
        {
            Cases.Clear();

            foreach (ModeShapeCase loadCase in VA.Controller.Project.LoadManager.ModeShapeCases)
                Cases.Add(loadCase);

            foreach (ResponseCase loadCase in VA.Controller.Project.LoadManager.ResponseCases)
                Cases.Add(loadCase);

            foreach (TimeHistoryCase loadCase in VA.Controller.Project.LoadManager.TimeHistoryCases)
                Cases.Add(loadCase);
        }


        /// <summary>
        /// Builds a clone of the selected case with the new flag and passes the old and new cases
        /// to the controller, then rebuilds the list. Because the rebuild drops the selection, the
        /// case with the same Name is selected again. For example, checking case "R1" reselects
        /// "R1" afterwards, and SelectionChanged then resyncs the checkbox.
        /// </summary>
        private void IncludeInAnalysis_Click(object sender, RoutedEventArgs e)
        {
            if (CanModify)
            {
                if (IncludeInAnalysis.IsChecked.HasValue)
                {
                    IResultParent selected = DynamicCaseDataGrid.SelectedItems[0] as IResultParent;
                    if (selected != null)
                    {
                        // When the flag already matches the checkbox, nothing is sent to the
                        // controller, but the list is still refreshed.
                        if (IncludeInAnalysis.IsChecked.Value != selected.IncludeInAnalysis)
                        {
                            IResultParent newCase = selected.Clone();
                            newCase.IncludeInAnalysis = IncludeInAnalysis.IsChecked.Value;
                            VA.Controller.ModifyDynamicCase(selected, newCase);
                        }
                    }
                    UpdateCaseList();

                    // The first row whose Name matches is reselected and the loop stops.
                    foreach (IResultParent resultParent in DynamicCaseDataGrid.Items)
                    {
                        if (resultParent.Name == selected.Name)
                        {
                            DynamicCaseDataGrid.SelectedIndex = DynamicCaseDataGrid.Items.IndexOf(resultParent);
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// After the license check, the dialog is opened with only the owner window, unlike the
        /// edit path, which passes the existing case.
        /// </summary>
        private void CreateModeCase_Click(object sender, RoutedEventArgs e)
        {
            // Check Licensing
            if (!LoadCaseManager.ContinueWithFeature(new IXRARIX.Core.Licensing.SimpleDesignProhibits("mode shape cases", true)))
                return;

            ModeShapeCaseDialog caseDialog = new ModeShapeCaseDialog(Window.GetWindow(this));
            caseDialog.ShowDialog();
            // The list is refreshed whether or not the dialog was confirmed.
            UpdateCaseList();
        }


        private void CreateResponse_Click(object sender, RoutedEventArgs e)
        {
            // Check Licensing
            if (!LoadCaseManager.ContinueWithFeature(new IXRARIX.Core.Licensing.SimpleDesignProhibits("response cases", true)))
                return;

            // Without a response spectrum, of either type, no response spectrum case can be created.
            ResponseSpectrum currentSpectrum = VA.Controller.Project.LoadManager.CurrentSpectra.FirstOrDefault();
            // The first spectrum in the list is used as the new case's spectrum; without one, the
            // user is told and creation stops.
            if (currentSpectrum == null)
            {
                MessageBox.Show("There must be at least one response spectrum defined before creating a response spectrum case.");
                return;
            }

            // Must have at least one modal case to create a dynamic
            ModeShapeCase modalCase = VA.Controller.Project.LoadManager.ModeShapeCases.FirstOrDefault();
            // A response case needs a mode shape case to build on; the first one found is used.
            if (modalCase == null)
            {
                MessageBox.Show("There must be at least one mode shape case defined before creating a response spectrum case.");
                return;
            }

            // The new response case is named with the next free name and seeded with the spectrum
            // and mode shape case found above.
            ResponseCase newResponse = new ResponseCase(VA.Controller.Project.LoadManager.NextCaseName<ResponseCase>(),
                currentSpectrum, modalCase);

            ResponseCaseDialog caseDialog = new ResponseCaseDialog(newResponse, Window.GetWindow(this));
            caseDialog.ShowDialog();
            // The dialog result is not checked here, so the list is rebuilt in every case.
            UpdateCaseList();
        }


        private void CreateTimeHistory_Click(object sender, RoutedEventArgs e)
        {
            // Check Licensing
            if (!LoadCaseManager.ContinueWithFeature(new IXRARIX.Core.Licensing.AdvancedFeature("time history case", true)))
                return;

            // A new time history case starts included in analysis, with the next free name for its
            // type.
            TimeHistoryCase newResponse = new TimeHistoryCase()
            {
                Name = VA.Controller.Project.LoadManager.NextCaseName<TimeHistoryCase>(),
                IncludeInAnalysis = true
            };

            TimeHistoryCaseDialog caseDialog = new TimeHistoryCaseDialog(newResponse, Window.GetWindow(this));
            bool? ok = caseDialog.ShowDialog();
            // Only on OK is the list refreshed, and in the model view the filter then shows the
            // case that the dialog created.
            if (ok.HasValue && ok.Value)
            {
                UpdateCaseList();
                if (BaseGraphics.ActiveViewType == GraphicMode.Model)
                    VAModelFilter.Filter.VisibleServiceCase = caseDialog.CreatedCase;
            }
        }


        /// <summary>
        /// Picks the editor from the runtime type of the single selected row (response, time
        /// history or mode shape) and refreshes the list only when the dialog returns true; rows of
        /// other types open nothing.
        /// </summary>
        private void Modify_Click(object sender, RoutedEventArgs e)
        {
            if (CanModify)
            {
                object result = DynamicCaseDataGrid.SelectedItems[0];
                if (result is ResponseCase)
                {
                    ResponseCaseDialog caseDialog = new ResponseCaseDialog((ResponseCase)result, Window.GetWindow(this));
                    bool? ok = caseDialog.ShowDialog();
                    if (ok != null && ok == true)
                    {
                        UpdateCaseList();
                        return;
                    }
                }
                else if (result is TimeHistoryCase)
                {
                    TimeHistoryCaseDialog caseDialog = new TimeHistoryCaseDialog((TimeHistoryCase)result, Window.GetWindow(this));
                    bool? ok = caseDialog.ShowDialog();
                    if (ok != null && ok == true)
                    {
                        UpdateCaseList();
                        return;
                    }
                }
                else if (result is ModeShapeCase)
                {
                    ModeShapeCaseDialog caseDialog = new ModeShapeCaseDialog((ModeShapeCase)result, Window.GetWindow(this));
                    bool? ok = caseDialog.ShowDialog();
                    if (ok != null && ok == true)
                    {
                        UpdateCaseList();
                        return;
                    }
                }
            }
        }


        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedCases();
        }

        /// <summary>
        /// Pressing Delete in the tab removes the selection just as the button does.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
                DeleteSelectedCases();
        }

        /// <summary>
        /// Selected rows that are not IResultParent are skipped. The remaining cases go to the
        /// controller in a single call, and the list is rebuilt only when there was at least one.
        /// </summary>
        private void DeleteSelectedCases()
        {
            if (CanDelete)
            {
                List<IResultParent> selectedCases = new List<IResultParent>();
                foreach (object selected in DynamicCaseDataGrid.SelectedItems)
                {
                    IResultParent iCase = selected as IResultParent;
                    if (iCase != null)
                        selectedCases.Add(iCase);
                }
                if (selectedCases.Count > 0)
                {
                    VA.Controller.RemoveDynamicCases(selectedCases);
                    UpdateCaseList();
                }
            }
        }


        /// <summary>
        /// Clicking the empty grid background hits the ScrollViewer and clears the selection, so
        /// SelectionChanged disables the buttons.
        /// </summary>
        private void DynamicCaseDataGrid_MouseUp(object sender, MouseButtonEventArgs args)
        {
            if (args.OriginalSource is ScrollViewer)  // if clicking on the background, deselect all rows
                DynamicCaseDataGrid.UnselectAll();
        }


        /// <summary>
        /// Loaded may fire more than once when the tab is shown again, and each time it reloads the
        /// cases from the load manager.
        /// </summary>
        private void DynamicCaseDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateCaseList();
        }

        /// <summary>
        /// A double-click opens the editor only when exactly one row is selected.
        /// </summary>
        private void DynamicCaseDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (CanModify)
                Modify_Click(sender, e);
        }
    }
}
