/*
 * Edits a factored combination of service cases. It shows one grid row per project service case,
 * starting from the combination's factor or zero, and edits a combination built from the one
 * passed in, which an inspector displays. Each factor edit rebuilds that combination's case/factor
 * map from the rows and refreshes the inspector. On OK an existing combination is modified, or a
 * new one is added. If the controller rejects it, the cases are re-matched by ID to the project's
 * current service cases and the grid is rebuilt from them.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomFactoredCaseDialog.xaml
    /// </summary>
    public partial class CustomFactoredCaseDialog : Window
    {
        FactoredCombination mCase;
        UIFactoredCombination mData;

        ObservableCollection<CaseAndFactor> mCases;

        public ObservableCollection<CaseAndFactor> Cases
        {
            get { return mCases; }
            private set { mCases = value; }
        }

        public CustomFactoredCaseDialog(FactoredCombination rc, Window owner)
        {
            DataContext = this;

            InitializeComponent();

            Owner = owner;

            Cases = new ObservableCollection<CaseAndFactor>();

            SetupCases(rc);

            FactoredCaseDataGrid.ItemsSource = Cases;

            // An ID of -1 or below leaves mCase null, which makes OKClick add the combination
            // instead of modifying an existing one.
            mCase = rc.ID > -1 ? rc : null;

            // The grid rows and the inspector both act on this new combination built from rc, not
            // on rc itself.
            mData = new UIFactoredCombination(new FactoredCombination(rc));

            mInspector.Inspector = new SingleInspector(mData);
        }

        void SetupCases(FactoredCombination rc)
        {
            // Clearing first lets OKClick call this again to rebuild the rows after a rejected
            // save.
            Cases.Clear();

            // Rows follow the load manager's service case order, and a case absent from rc gets
            // factor 0; for example, rc holding only Dead at 1.2 gives Dead 1.2 and every other
            // case 0.
            foreach (ServiceCase c in Controller.Project.LoadManager.ServiceCases)
            {
                double factor = 0;

                if (rc.CasesAndFactors.Keys.Contains(c))
                {
                    factor = rc.CasesAndFactors[c];
                }

                CaseAndFactor caf = new CaseAndFactor(c, factor);

                // Every factor edit goes through OnFactorChanged, which keeps the edited
                // combination in step with the grid.
                caf.PropertyChanged += OnFactorChanged;

                Cases.Add(caf);
            }
        }

        void OnFactorChanged(object sender, EventArgs e)
        {       
            // The map is rebuilt from scratch, so a factor set back to zero removes that case. For
            // example, rows A 1.2, B 0 and C 1.6 leave only A and C.
            mData.WrappedCombination.CasesAndFactors.Clear();

            foreach (CaseAndFactor caf in Cases)
            {       
                if (!caf.Factor.IsZero()) //ignore zero factors
                    mData.WrappedCombination.AddServiceCase(caf.Case, caf.Factor);
            }

            mInspector.Inspector.Refresh();
        }

        void OKClick(object sender, RoutedEventArgs e)
        {
            // OK is refused while any row reports an error through IDataErrorInfo.
            if (Cases.Any(c => c.Error != null))
            {
                MessageBox.Show("The highlighted errors must be corrected.", VA.ProductName, 
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else{
                if(mCase != null)
                {
                    if(Controller.ModifyCustomCombinations(ModificationSet.Create(mCase, mData.WrappedCombination)))
                    {
                        DialogResult = true;
                        return;
                    }
                }
                else
                {
                    if(Controller.AddCustomCombination(mData.WrappedCombination))
                    {
                        DialogResult = true;
                        return;
                    }
                }

                // After a rejection, the stored combination is looked up again by ID so a later
                // retry modifies the project's current instance.
                if(mCase != null)
                    mCase = Controller.Project.LoadManager.FactoredCombinations.FirstOrDefault(rc => rc.ID == mCase.ID);
                // Factors are keyed by case ID so each can be re-matched below to the instance in
                // ServiceCases. Single throws if an ID has no match or several.
                var casesAndFactors = mData.WrappedCombination.CasesAndFactors.ToDictionary(p => p.Key.ID, p => p.Value);

                mData.WrappedCombination.CasesAndFactors.Clear();

                foreach (var pair in casesAndFactors)
                {
                    var c = Controller.Project.LoadManager.ServiceCases.Single(c2 => c2.ID == pair.Key);
                    mData.WrappedCombination.AddServiceCase(c, pair.Value);
                }

                //Failure repopulates with valid data to save user the trouble
                SetupCases(mData.WrappedCombination);
                mInspector.Inspector.Refresh();
            }
                        
        }

        void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Grid row pairing a service case with an editable factor. Setting Factor raises
        /// PropertyChanged for "Factor", which the dialog handles in OnFactorChanged.
        /// </summary>
        public class CaseAndFactor : INotifyPropertyChanged, IDataErrorInfo
        {
            private ServiceCase mCase;
            private double mFactor;

            public CaseAndFactor(ServiceCase sc, double factor)
            {
                mCase = sc;
                mFactor = factor;
            }
            public string CaseName
            {
                get
                {
                    return mCase.Name;
                }
            }

            public double Factor
            {
                get { return mFactor; }
                set
                {
                    mFactor = value;
                    OnPropertyChanged();
                }
            }

            public ServiceCase Case { get { return mCase; } }

            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged()
            {
                // Copying the handler to a local keeps it from changing between the null check and
                // the call.
                PropertyChangedEventHandler temp = PropertyChanged;

                if (temp != null)
                {
                    temp(this, new PropertyChangedEventArgs("Factor"));
                }
            }

            public string Error
            {
                get
                {
                    return this["Factor"];
                }
            }

            public string this[string columnName]
            {
                get
                {
                    return null;
                }
            }
        }
    }
}
