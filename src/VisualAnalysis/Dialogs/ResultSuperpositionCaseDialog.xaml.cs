/*
 * Edits a result superposition case. The grid lists every dependent case the load manager offers,
 * carrying over factors from the edited case, and the inspector edits a new case built from it
 * when the window loads. OK assigns the rows with nonzero factors, shows the case's validation
 * message if there is one, and checks the name. It then modifies the case if the project already
 * holds it, or adds it otherwise.
 */
using IXRARIX.Core.Utility;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXRARIX.FEA.Load;
using System.Windows.Controls;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Interaction logic for ResultSuperpositionCaseDialog.xaml
    /// </summary>
    public partial class ResultSuperpositionCaseDialog : Window
    {
        ResultSuperpositionCase mCase;
        UIResultSuperpositionCase mData;

        ObservableCollection<UISuperpositionCase> mCases;

        public ObservableCollection<UISuperpositionCase> Cases
        {
            get { return mCases; }
            private set { mCases = value; }
        }

        public ResultSuperpositionCaseDialog(ResultSuperpositionCase rc, Window owner)
        {
            mCase = rc;

            DataContext = this;

            InitializeComponent();

            Owner = owner;

            // This is materialized to a list so SetCurrentFactors can replace entries by index.
            List<DependentCase> cases = Controller.Project.LoadManager.AvailableSuperpositionCases().ToList();

            //Hack to 'distribute' current case factors out to new instances of dependent load cases
            SetCurrentFactors(cases);

            Cases = new ObservableCollection<UISuperpositionCase>();

            foreach (var c in cases)
                Cases.Add(new UISuperpositionCase(c));

            SuperpositionCaseDataGrid.ItemsSource = Cases;
        }

        /// <summary>
        /// For each available case that IsSameAs matches to one in the edited case, the list entry
        /// is replaced by WithFactor's result carrying that factor. Unmatched entries keep their
        /// own factor.
        /// </summary>
        public void SetCurrentFactors(List<DependentCase> cases)
        {
            for (int i = 0; i < cases.Count(); i++)
            {
                DependentCase factoredCase = mCase.DependentCases.FirstOrDefault(c => c.IsSameAs(cases[i]));

                if (factoredCase != null)
                    cases[i] = cases[i].WithFactor(factoredCase.Factor);
            }
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // mData is created only here, so OKClick relies on Loaded having run first.
            mData = new UIResultSuperpositionCase(new ResultSuperpositionCase(mCase));

            mInspector.Inspector = new SingleInspector(mData);
        }

        void OKClick(object sender, RoutedEventArgs e)
        {
            // Rows left at zero are dropped, so they do not become part of the case.
            var cases = Cases.Select(c => c.Case)
                             .Where(c => c.Factor.NotZero());

            mData.Case.AssignCases(cases);

            string error;

            if ((error = mData.Case.IsValid()) != null)
                MainWindow.ShowMessage(error);
            else
            {
                // Membership in the project decides between modifying and adding. When modifying,
                // ValidateName receives both the old and the new name.
                if (Controller.Project.LoadManager.ResultSuperpositionCases.Contains(mCase))
                {
                    if (LoadCaseManager.ValidateName(mCase.Name, mData.Case.Name))
                        Controller.ModifyAdvancedLoadCase(mCase, mData.Case);
                    else
                        return;
                }
                else
                {
                    if (LoadCaseManager.ValidateName(mData.Case.Name))
                        Controller.AddResultSuperpositionCase(mData.Case);
                    else
                        return;
                }

                DialogResult = true;
            }
        }

        void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
