/*
 * A modal dialog that edits the stud parameters of a composite beam in a single-object inspector.
 * ShowDlg seeds it from parameters.Studs and returns the edited StudParameters only when OK is
 * accepted, and null otherwise. OK first rejects inspector input errors and then any non-null
 * message from IsValid, showing a warning and keeping the dialog open.
 */
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Steel;
using IXRARIX.UI.Inspector;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class StudParametersDialog : Window
	{
		public static StudParameters ShowDlg(CompositeBeamParameters parameters)
		{
			var dlg = new StudParametersDialog(parameters.Studs);
			return dlg.ShowDialog() == true ? dlg.GetResult() : null;
		}

		private StudParametersDialog(StudParameters initial)
		{
			DataContext = this;
			// With no current application, the dialog has no owner.
			Owner = Application.Current?.MainWindow;
			InitializeComponent();

			mInspector.Inspector = new SingleInspector(new UIStudParameters(initial));
		}

		private StudParameters GetResult()
		{
			return (((SingleInspector)mInspector.Inspector).Single as UIStudParameters)?.Result();
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			if (mInspector.Inspector.HasError)
			{
				MessageBoxLink.ShowWarning("Please resolve input errors or select Cancel to exit the dialog.", Product.Information.Name);
			}
			else
			{
				// A non-null string from IsValid is the message to show; null allows the dialog to
				// close with true.
				var error = GetResult().IsValid();
				if (error != null)
				{
					MessageBoxLink.ShowWarning(error, Product.Information.Name);
				}
				else
				{
					DialogResult = true;
				}
			}
		}

		private void Cancle_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
