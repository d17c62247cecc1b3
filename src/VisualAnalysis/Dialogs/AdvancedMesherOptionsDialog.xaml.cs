/*
 * Shows a modal dialog that edits mesher options in an inspector bound to a UIMesherOptions
 * wrapper. SetMesherOptions builds the dialog, waits for it to close, and asks the wrapper for its
 * result only when OK passed validation; otherwise it returns null.
 */
using System.Windows;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.UI.Inspector;
using IXRARIX.Core.Mesher;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    #region Class

    /// <summary>
    /// Interaction logic for AdvancedMesherOptionsDialog.xaml
    /// </summary>

    public partial class AdvancedMesherOptionsDialog : Window
    {
        #region Constructors/destructors

        #endregion

        #region Methods

        public static MesherOptions SetMesherOptions(MesherOptions mesherOptions)
        {
            AdvancedMesherOptionsDialog options = new AdvancedMesherOptionsDialog(mesherOptions);

			// ShowDialog returns a nullable bool. Only an explicit true set by OKClick yields a
			// result, so Cancel or closing the window returns null.
			if ( options.ShowDialog() == true )
			{
				return options.GetResult();
			}

            return null;
        }

        private AdvancedMesherOptionsDialog(MesherOptions mesherOptions)
        {
            mMesherOptions = new UIMesherOptions(mesherOptions);

            Owner = Application.Current.MainWindow;
            DataContext = this;

            InitializeComponent();

            // mInspector is only set once InitializeComponent has run, so this line must come
            // after it.
            mInspector.Inspector = new SingleInspector(mMesherOptions);
        }

        private MesherOptions GetResult()
        {
            return mMesherOptions.GetResult();
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            // IsValid returns null for valid options. Any other string is shown to the user and
            // DialogResult stays unset, which leaves the dialog open for correction.
            string error = GetResult().IsValid();
            
            if (error == null)
            {
                DialogResult = true;
            }
            else
            {
                MainWindow.ShowMessage(error);
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region Fields

        private UIMesherOptions mMesherOptions;

        #endregion
    }

    #endregion
}
