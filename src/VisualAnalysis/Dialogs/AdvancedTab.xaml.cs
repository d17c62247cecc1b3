/*
 * Lists the project's moving load cases and result superposition cases in a grid, and lets the
 * user create, edit, delete and include or exclude them from analysis. The grid is bound once to
 * the Cases collection. UpdateCaseList clears and refills that collection from the load manager
 * after every change, so the grid only ever mirrors the controller's data. The current selection
 * decides which buttons and the inclusion checkbox are enabled. Column layout is saved to a static
 * field by Close and reapplied by the constructor, so it carries over to the next instance.
 * Licensing checks gate creating either case type and turning envelopes on.
 */
#region

using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using SimpleDesign = IXRARIX.Core.Licensing.SimpleDesignProhibits;
using AdvancedDesign = IXRARIX.Core.Licensing.AdvancedFeature;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.UI.Graphics;
using UIUtils = IXRARIX.UI.Utilities;

#endregion

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Interaction logic for AdvancedTab.xaml
    /// </summary>
    public partial class AdvancedTab : UserControl
    {
        /// <summary>
        /// Backing store for Cases; the grid stays bound to this one instance, so refreshes clear
        /// and refill it rather than replace it.
        /// </summary>
        private ObservableCollection<IResultParent> _cases = null;
        /// <summary>
        /// Static so the column layout saved by one instance's Close is restored by the next
        /// instance's constructor; null until some instance has closed.
        /// </summary>
        private static UIUtils.DataGridColumnState.State[] mColumnState = null;

        #region Properties

        public ObservableCollection<IResultParent> Cases
        {
            get { return _cases; }
            private set { _cases = value; }
        }
        #endregion


        public AdvancedTab()
        {
            InitializeComponent();

            Cases = new ObservableCollection<IResultParent>();
            // ItemsSource is set only here; later refreshes mutate this collection so the binding
            // stays valid.
            AdvancedCaseDataGrid.ItemsSource = Cases;
            // Nothing is selected yet, so the checkbox and the edit and delete buttons start
            // disabled until SelectionChanged enables them.
            IncludeInAnalysis.IsChecked = false;
            IncludeInAnalysis.IsEnabled = false;
            Delete.IsEnabled = false;
            Modify.IsEnabled = false;
            // The checkbox starts from the load manager's current envelope setting.
            CalculateEnvelopes.IsChecked = VA.Controller.Project.LoadManager.CalculateEnvelopes;

            UIUtils.DataGridColumnState.Get(AdvancedCaseDataGrid, mColumnState);
        }


        public void Close()
        {
            // The owner must call this when the tab closes, or column changes made here are not
            // carried to the next instance.
            mColumnState = UIUtils.DataGridColumnState.Save(AdvancedCaseDataGrid);
        }

        /// <summary>
        /// The checkbox is reset and then enabled only for a single IResultParent row, showing that
        /// case's flag; for example, with three rows selected, Delete is enabled and Modify and the
        /// checkbox are disabled.
        /// </summary>
        private void AdvancedCaseGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IncludeInAnalysis.IsChecked = false;
            IncludeInAnalysis.IsEnabled = false;
            if (AdvancedCaseDataGrid.SelectedItems.Count == 1)
            {
                var item = AdvancedCaseDataGrid.SelectedItems[0] as IResultParent;
                if (item != null)
                {
                    IncludeInAnalysis.IsEnabled = true;
                    IncludeInAnalysis.IsChecked = item.IncludeInAnalysis;
                    // Marks the routed selection event as handled so it goes no further up the
                    // tree.
                    e.Handled = true;
                }
            }
            Delete.IsEnabled = CanDelete;
            Modify.IsEnabled = CanModify;
        }

        /// <summary>
        /// Delete works on any non-empty selection, while Modify needs exactly one row.
        /// </summary>
        public bool CanDelete { get { return AdvancedCaseDataGrid.SelectedItems.Count > 0; } }
        public bool CanModify { get { return AdvancedCaseDataGrid.SelectedItems.Count == 1; } }

        /// <summary>
        /// Moving load cases are added before superposition cases, so the grid shows them in those
        /// two groups; clearing the collection also drops the grid's selection.
        /// </summary>
        private void UpdateCaseList()
        {
            Cases.Clear();

            foreach (MovingLoadCase loadCase in VA.Controller.Project.LoadManager.MovingLoadCases)
                Cases.Add(loadCase);

            foreach (ResultSuperpositionCase loadCase in VA.Controller.Project.LoadManager.ResultSuperpositionCases)
                Cases.Add(loadCase);
        }


        /// <summary>
        /// The selected case is not edited in place: a clone carrying the new flag goes to the
        /// controller with the original. The list is then rebuilt and the row reselected by Name.
        /// For example, unchecking case "A" rebuilds the list and reselects "A", which fires
        /// SelectionChanged and syncs the checkbox.
        /// </summary>
        private void IncludeInAnalysis_Click(object sender, RoutedEventArgs e)
        {
            if (CanModify)
            {
                if (IncludeInAnalysis.IsChecked.HasValue)
                {
                    IResultParent selected = AdvancedCaseDataGrid.SelectedItems[0] as IResultParent;
                    if (selected != null)
                    {
                        // When the checkbox already matches the case, no modification is sent, but
                        // the list is still rebuilt.
                        if (IncludeInAnalysis.IsChecked.Value != selected.IncludeInAnalysis)
                        {
                            IResultParent newCase = selected.Clone();
                            newCase.IncludeInAnalysis = IncludeInAnalysis.IsChecked.Value;
                            VA.Controller.ModifyAdvancedLoadCase(selected, newCase);
                        }
                    }
                    UpdateCaseList();
                    
                    // Selection was lost in the rebuild, so the first row with the same Name is
                    // selected again.
                    foreach (IResultParent resultParent in AdvancedCaseDataGrid.Items)
                    {
                        if (resultParent.Name == selected.Name)
                        {
                            AdvancedCaseDataGrid.SelectedIndex = AdvancedCaseDataGrid.Items.IndexOf(resultParent);
                            return;
                        }
                    }
                }
            }
        }


        
        private void CreateResultSuperpositionCase_Click(object sender, RoutedEventArgs e)
        {
            // Check Licensing
            if (!LoadCaseManager.ContinueWithFeature(new IXRARIX.Core.Licensing.AdvancedFeature("result superposition cases", true)))
                return;

            // The new case gets the next free name for its type before the dialog opens.
            ResultSuperpositionCase newCombo = new ResultSuperpositionCase();
            newCombo.Name = VA.Controller.Project.LoadManager.NextCaseName<ResultSuperpositionCase>();

            ResultSuperpositionCaseDialog caseDialog = new ResultSuperpositionCaseDialog(newCombo, Window.GetWindow(this));            
            caseDialog.ShowDialog();
            // The list is refreshed whatever the dialog returns, because this path ignores its
            // result.
            UpdateCaseList();
        }


        private void CreateMovingLoadCase_Click(object sender, RoutedEventArgs e)
        {
            // Check Licensing
            if (!LoadCaseManager.ContinueWithFeature(new IXRARIX.Core.Licensing.AdvancedFeature("moving load cases", true)))
                return;

            // A moving load case needs at least one member, so the user is told and nothing is
            // created.
            if (!VA.Controller.Project.Model.Members.Any())
            {
                MainWindow.ShowMessage("Please create one or more members before creating a Moving Load Case.");
                return;
            }

            // With no trucks defined, the method returns without any message.
            if (VA.Controller.Project.LoadManager.CurrentTrucks.Count() > 0)
            {
                Truck firstTruck = VA.Controller.Project.LoadManager.CurrentTrucks[0];
                // The new case starts with the first truck in the list.
                MovingLoadCase newCase = new MovingLoadCase(VA.Controller.Project.LoadManager.NextCaseName<MovingLoadCase>(), firstTruck);
 
               
                MovingLoadCaseDialog caseDialog = new MovingLoadCaseDialog(newCase, true, Window.GetWindow(this));
                bool? ok = caseDialog.ShowDialog();
                if (ok.HasValue && ok.Value)
                {
                    UpdateCaseList();
                    // In the model view, the filter is switched to show the case that the dialog
                    // created.
                    if (BaseGraphics.ActiveViewType == GraphicMode.Model)
                        VAModelFilter.Filter.VisibleServiceCase = caseDialog.CreatedCase;
                }
            }
        }

        /// <summary>
        /// Opens the editor that matches the selected case's type on the existing object and
        /// refreshes the list only on OK; rows of any other type do nothing.
        /// </summary>
        private void Modify_Click(object sender, RoutedEventArgs e)
        {
            if (CanModify)
            {
                object result = AdvancedCaseDataGrid.SelectedItems[0];

                if (result is MovingLoadCase)
                {
                    // Passes false here, where the create path passes true.
                    MovingLoadCaseDialog caseDialog = new MovingLoadCaseDialog((MovingLoadCase)result, false, Window.GetWindow(this));
                    bool? ok = caseDialog.ShowDialog();
                    if (ok != null && ok == true)
                    {
                        UpdateCaseList();
                        return;
                    }
                }
                else if (result is ResultSuperpositionCase)
                {
                    ResultSuperpositionCaseDialog caseDialog = new ResultSuperpositionCaseDialog((ResultSuperpositionCase)result, Window.GetWindow(this));
                    bool? ok = caseDialog.ShowDialog();
                    if (ok != null && ok == true)
                    {
                        UpdateCaseList();
                    }
                }
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedCases();
        }

        /// <summary>
        /// The Delete key removes the selection the same way as the Delete button.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
                DeleteSelectedCases();
        }

        /// <summary>
        /// Collects every selected row that is an IResultParent and removes them all in one
        /// controller call; the list is refreshed only when at least one case was found.
        /// </summary>
        private void DeleteSelectedCases()
        {
            if (CanDelete)
            {
                List<IResultParent> selectedCases = new List<IResultParent>();
                foreach (object selected in AdvancedCaseDataGrid.SelectedItems)
                {
                    IResultParent iCase = selected as IResultParent;
                    if (iCase != null)
                        selectedCases.Add(iCase);
                }
                if (selectedCases.Count > 0)
                {
                    VA.Controller.RemoveAdvancedLoadCases(selectedCases);
                    UpdateCaseList();
                }
            }
        }


        /// <summary>
        /// A click on empty space below the rows reaches the ScrollViewer; clearing the selection
        /// then disables the buttons through SelectionChanged.
        /// </summary>
        private void AdvancedCaseDataGrid_MouseUp(object sender, MouseButtonEventArgs args)
        {
            if (args.OriginalSource is ScrollViewer)  // if clicking on the background, deselect all rows
                AdvancedCaseDataGrid.UnselectAll();
        }


        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree, and each time it
        /// rebuilds the list from the load manager.
        /// </summary>
        private void AdvancedCaseDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateCaseList();
        }

        private void AdvancedCaseDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (CanModify)
                Modify_Click(sender, e);
        }

        /// <summary>
        /// Only turning envelopes on needs the license; when it is refused, the checkbox is
        /// reverted and the controller is not called, while turning them off always goes through.
        /// </summary>
        private void CalculateEnvelopes_Click(object sender, RoutedEventArgs e)
        {
            // A null check state counts as off.
            bool toggle = CalculateEnvelopes.IsChecked.GetValueOrDefault();
            if (toggle && !LoadCaseManager.ContinueWithFeature(new IXRARIX.Core.Licensing.AdvancedFeature("enveloped results", true)))
            {
                CalculateEnvelopes.IsChecked = false;
                return;
            }

            VA.Controller.CalculateEnvelopes(toggle);
        }
    }
}
