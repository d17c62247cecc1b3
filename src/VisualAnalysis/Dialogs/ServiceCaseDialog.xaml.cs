/*
 * Edits a service case through an inspector over a UIServiceCase wrapper, keeping the original ID
 * so the project's current instance can be found again. OK is blocked while the inspector lists
 * errors. Otherwise it modifies the case if the project still has one with that ID, or adds it,
 * and then applies changed wind criteria. If either step fails during a modification, the
 * inspector reverts to the project's stored case and the dialog stays open.
 */
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using System;
using System.Linq;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class ServiceCaseDialog : Window
    {
        /// <summary>
        /// When objects are modified and a template is set, this swaps the wrapper's case for the
        /// template and clears the templates before the base handling runs.
        /// </summary>
        private class SCInspector : SingleInspector
        {
            private readonly UIServiceCase mCase;
            public SCInspector(UIServiceCase uiCase) : base(uiCase)
            {
                mCase = uiCase;
            }

            public override void OnObjectsModified()
            {
                if (mCase.Template != null)
                {
                    mCase.WrappedCase = mCase.Template;
                    mCase.ClearTemplates();
                }

                base.OnObjectsModified();
            }
        }

        private UIServiceCase mData;

        /// <summary>
        /// The ID is kept instead of the instance, so GetOriginal finds whatever instance the
        /// project holds after earlier changes.
        /// </summary>
        private readonly int mOriginalID;

        public ServiceCaseDialog(ServiceCase rc, Window owner)
        {
            DataContext = this;
            Owner = owner;
            InitializeComponent();

            mData = new UIServiceCase(rc);
            mOriginalID = rc.ID;

            mInspector.Inspector = new SCInspector(mData);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded because ActualWidth is zero before WPF has laid the control out.
            SetNameWidth();
        }

        void OKClick(object sender, RoutedEventArgs e)
        {
            if (mInspector?.ErrorList?.Any() == true)
            {
                // Aggregate builds a single message: the heading, then each error on its own line.
                MainWindow.ShowMessage(mInspector.ErrorList.Aggregate("Please correct the errors in your data:",
                    (msg, err) => msg += $"\n {err}"));
            }
            else
            {
                var originalCase = GetOriginal();
                bool isModification = originalCase != null;
                bool success = isModification 
                    ? Controller.ModifyServiceCase(originalCase, mData.WrappedCase)
                    : Controller.AddServiceCase(mData.WrappedCase);

                // Wind criteria are applied only after the case itself was accepted.
                if (success) { success = ModifyWindCriteria(); }

                if (!success)
                {
                    if(isModification)
                        RevertPrivateData();

                    return;
                }
                else
                    DialogResult = true;
            }
        }
        private bool ModifyWindCriteria()
        {
            VACriteria crit = Controller.Project.Criteria;
            // Only when the wrapper has wind criteria that differ from the project's is a new
            // criteria object built from the project's, its wind part replaced, and the result
            // passed to ModifyCriteria. Otherwise nothing changes and the result is true.
            if (mData.WindLoadCriteria != null && !crit.WindCriteria.Equals(mData.WindLoadCriteria.Criteria))
            {
                VACriteria newCrit = new VACriteria(Controller.Project.Criteria);
                newCrit.WindCriteria = mData.WindLoadCriteria.Criteria;
                return Controller.ModifyCriteria(newCrit);
            }

            return true;
        }

        private void RevertPrivateData()
        {
            // A new wrapper over the stored case needs a new inspector, because the old one still
            // points at the discarded wrapper.
            mData = new UIServiceCase(GetOriginal());

            mInspector.Inspector = new SCInspector(mData);
            SetNameWidth();
        }

        private void SetNameWidth()
        {
            // The name column gets three fifths of the inspector width, for example 300 of 500
            // pixels.
            mInspector.NameWidth = 3 * mInspector.ActualWidth / 5;
        }

        private ServiceCase GetOriginal()
        {
            return Controller.Project.LoadManager.ServiceCases.FirstOrDefault(s => s.ID == mOriginalID);
        }

        /// <summary>
        /// Returns the wrapper's current case, including any template swap made by SCInspector.
        /// </summary>
        public ServiceCase CreatedCase
        {
            get { return mData.WrappedCase; }
        }

        void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
