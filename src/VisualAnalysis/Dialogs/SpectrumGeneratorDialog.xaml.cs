/*
 * Lets the user browse the project's response spectra, view each one's curve, and build a new
 * spectrum in a property inspector. The combo box lists every spectrum in the load manager's
 * CurrentSpectra in order, then one final "Create New Spectrum..." entry, so for existing entries
 * combo index i is list index i. mSpectrum and mUISpectrum are shared by all handlers: each
 * inspector edit rebuilds mSpectrum from the wrapper, swaps in a fresh wrapper and inspector, and
 * redraws the plot. Create adds the edited spectrum through the controller and inserts its name
 * just before the final entry, and remove deletes the selected one. LastSpectrum exposes whichever
 * spectrum was current when the window closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Data.Load;

using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using Inspector = IXRARIX.UI.Inspector;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class SpectrumGeneratorDialog : Window
    {
        /// <summary>
        /// Wrapper shown in the inspector; whenever it is replaced, Spectrum_PropertyChanged is
        /// unhooked from the old one and hooked to the new one.
        /// </summary>
        private UIResponseSpectrum mUISpectrum;
        /// <summary>
        /// Spectrum that is plotted and returned by LastSpectrum.
        /// </summary>
        private ResponseSpectrum mSpectrum;

        public SpectrumGeneratorDialog(Window owner)
        {
            DataContext = this;
            InitializeComponent();
            Owner = owner;

            // A UBC-type spectrum is current until a combo selection or an edit replaces it.
            mSpectrum = new ResponseSpectrum("Test Spectrum", SpectraType.UBC);
            mUISpectrum = new UIResponseSpectrum(mSpectrum);

            foreach (ResponseSpectrum spc in VA.Controller.Project.LoadManager.CurrentSpectra)
            {
                mActionCombo.Items.Add(spc.Name);
            }
            
            // The create entry must stay last, because the selection handler, OK and Create all
            // identify it as Items.Count - 1.
            mActionCombo.Items.Add("Create New Spectrum...");
            // Index 0 is the first project spectrum, or the create entry when the project has
            // none.
            mActionCombo.SelectedIndex = 0;

        }

        
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Hooks edits, fills the inspector and draws the first plot once the window's controls
            // are loaded.
            mUISpectrum.PropertyChanged += Spectrum_PropertyChanged;
            mInspector.Inspector = new Inspector.SingleInspector(mUISpectrum);
            UpdatePlot();
        }

        private void Spectrum_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
             // Every edit builds a new ResponseSpectrum from all twelve wrapper values rather than
             // changing the current one, so a selected project spectrum is not altered by this
             // handler.
             mSpectrum = new ResponseSpectrum(mUISpectrum.Name, mUISpectrum.SiteClass, mUISpectrum.Cutoff, mUISpectrum.Points,
                                                mUISpectrum.Ss, mUISpectrum.S1, mUISpectrum.Sds, mUISpectrum.Sd1, mUISpectrum.T0,
                                                mUISpectrum.Ts, mUISpectrum.Fa, mUISpectrum.Fv);
             
             // The old wrapper is unhooked first so it no longer calls back, and the new wrapper
             // is built from the rebuilt spectrum so the inspector shows its values.
             mUISpectrum.PropertyChanged -= Spectrum_PropertyChanged;
             mUISpectrum = new UIResponseSpectrum(mSpectrum);
             mUISpectrum.PropertyChanged += Spectrum_PropertyChanged;

             mInspector.Inspector = new Inspector.SingleInspector(mUISpectrum);
             UpdatePlot();

        }

        /// <summary>
        /// Read by the caller after the dialog closes.
        /// </summary>
        public ResponseSpectrum LastSpectrum
        {
            get { return mSpectrum; }
        }

        private void UpdatePlot()
        {
            double[] y;
            double[] x;

            mSpectrum.GetCurvePoints(out x, out y);

            // At least two points are needed to draw a curve; with fewer, the graph keeps whatever
            // it showed before.
            if (x == null || x.Count() < 2)
            {
                return;
            }

            // The y values are passed before the x values.
            mGraph.UpdateGraph(y, x, mSpectrum.Name, "Period, T", "Response Acceleration, Sa", true);
            return;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing while the create entry is selected asks for confirmation, and answering No
            // keeps the dialog open.
            if (mActionCombo.SelectedIndex == (mActionCombo.Items.Count - 1))
            {
                if (MessageBox.Show("You have a spectrum that is not saved.  Are you sure you want to exit?", "Warning",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                {
                    return;
                }
            }

            DialogResult = true;
            Close();
        }

        private void mActionCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For the create entry, the first user-defined project spectrum, if any, becomes the
            // starting values; otherwise the current spectrum is kept, and either way the wrapper
            // is renamed.
            if (mActionCombo.SelectedIndex == (mActionCombo.Items.Count - 1))
            {
                foreach (ResponseSpectrum spc in VA.Controller.Project.LoadManager.CurrentSpectra)
                {
                    if (spc.Type == SpectraType.UserDefined)
                    {
                        mUISpectrum.PropertyChanged -= Spectrum_PropertyChanged;
                        mSpectrum = spc;
                        mUISpectrum = new UIResponseSpectrum(mSpectrum);
                        mUISpectrum.PropertyChanged += Spectrum_PropertyChanged;
                        break;
                    }
                }

                mUISpectrum.Name = "New Spectrum";
                mInspector.Inspector = new Inspector.SingleInspector(mUISpectrum);
                // Only the create entry enables the inspector and shows Create; existing spectra
                // are shown read-only.
                mInspector.IsEnabled = true;
                mCreateButton.Visibility = Visibility.Visible;
                mRemoveButton.Visibility = Visibility.Hidden;
            }
            else
            {
                // Guards against a selected index beyond the load manager's list.
                if (mActionCombo.SelectedIndex < VA.Controller.Project.LoadManager.CurrentSpectra.Count)
                {
                    int i = mActionCombo.SelectedIndex;
                    mSpectrum = VA.Controller.Project.LoadManager.CurrentSpectra[i];
                    mUISpectrum.PropertyChanged -= Spectrum_PropertyChanged;
                    mUISpectrum = new UIResponseSpectrum(mSpectrum);
                    mUISpectrum.PropertyChanged += Spectrum_PropertyChanged;
                    mInspector.Inspector = new Inspector.SingleInspector(mUISpectrum);
                    mInspector.IsEnabled = false;
                    mInspector.IsEnabled = false;
                    mCreateButton.Visibility = Visibility.Hidden;

                    // Remove is offered only for spectra that the load manager says can be
                    // removed.
                    if (VA.Controller.Project.LoadManager.CanRemove(mSpectrum))
                    {
                        mRemoveButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        mRemoveButton.Visibility = Visibility.Hidden;
                    }
                    
                    UpdatePlot();
                }
            }
        }

        private void mCreateButton_Click(object sender, RoutedEventArgs e)
        {
            // A separate spectrum is built from the wrapper values, so the object handed to the
            // controller is not mSpectrum.
            ResponseSpectrum spc = new ResponseSpectrum(mUISpectrum.Name, mUISpectrum.SiteClass, mUISpectrum.Cutoff, mUISpectrum.Points,
                                                        mUISpectrum.Ss, mUISpectrum.S1, mUISpectrum.Sds, mUISpectrum.Sd1, mUISpectrum.T0,
                                                        mUISpectrum.Ts, mUISpectrum.Fa, mUISpectrum.Fv);

            if (VA.Controller.AddSpectrum(spc))
            {
                // Example: with 3 spectra plus the create entry, i is 4, the name goes in at index
                // 3, the create entry moves to index 4, and index 3 is selected.
                int i = mActionCombo.Items.Count;
                mActionCombo.Items.Insert(i - 1, spc.Name);
                mActionCombo.SelectedIndex = i - 1;
                mCreateButton.Visibility = Visibility.Hidden;
            }
        }

        private void mRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // The combo index is used directly as the list index, which relies on the combo order
            // matching CurrentSpectra.
            int i = mActionCombo.SelectedIndex;
            ResponseSpectrum spc = VA.Controller.Project.LoadManager.CurrentSpectra[i];

            // The check i > 0 means the first spectrum is never removed here.
            if (VA.Controller.Project.LoadManager.CanRemove(spc) && i > 0)
            {
                VA.Controller.RemoveSpectrum(spc);
                // The selection moves to the previous row before row i is deleted, so the deleted
                // row is never the selected one; for example, removing row 2 first selects row 1.
                mActionCombo.SelectedIndex = i - 1;
                mActionCombo.Items.RemoveAt(i);
            }

        }
    }
}
