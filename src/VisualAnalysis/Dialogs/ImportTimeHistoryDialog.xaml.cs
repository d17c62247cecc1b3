/*
 * Lets the user pick a .txt time-history file, reads it with Read from TimeHistoryImport, and
 * lists the data type, sample count, units and every sample in a list box. Result stays null until
 * a read returns no error. OK then sets DialogResult true only if Result is non-null, so callers
 * read Result after ShowDialog returns true.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

using IXRARIX.VisualAnalysis.Data.Loads;
using static IXRARIX.VisualAnalysis.Data.Loads.TimeHistoryImport;
using IXRARIX.UI.Utilities;

using Microsoft.Win32;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class ImportTimeHistoryDialog : Window
	{
		public Result Result { get; private set; }

		public ImportTimeHistoryDialog()
		{
			Result = null;
			WindowOwner.TrySetOwner(this);
			DataContext = this;
			InitializeComponent();
			// OK stays disabled until a file has been read without error.
			OKButton.IsEnabled = false;
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = Result != null;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void Browse_Click(object sender, RoutedEventArgs e)
		{
			// A new browse discards any earlier data and result, even if the file picker is then
			// cancelled.
			mDataListBox.Items.Clear();
			Result = null;

			OpenFileDialog dialog = new OpenFileDialog();
			dialog.DefaultExt = ".txt";
			dialog.Filter = "Text documents (.txt)|*.txt";

			if (dialog.ShowDialog() == true)
			{
				// Import TH with Mouse.OverrideCursor as Wait. Reset the cursor at the end of the import.			
				Mouse.OverrideCursor = Cursors.Wait;

				string filename = dialog.FileName;
				FileNameTextBox.Text = filename;
				Result result = Read(filename);

				if (result.Error == null)
				{
					OKButton.IsEnabled = true;
					mDataListBox.Items.Add("Data Type: " + result.Type.ToString());
					mDataListBox.Items.Add("Count: " + result.Function.Count());

					if (result.Type == TimeHistoryCase.ForcingFunctionType.AppliedAcceleration)
						mDataListBox.Items.Add("Units: in/sec^2");
					else
						mDataListBox.Items.Add("Units: inches");

					mDataListBox.Items.Add("Time, XData, YData, ZData");

					for (int i = 0; i < result.Function.Count; i++)
					{
						string formattedValue = $"{result.Function[i].Time} s, {result.Function[i].X}";

						// AppliedForces rows show only time and X; other types add Y and Z, so a
						// sample at 0.1 s with X = 2 lists as "0.1 s, 2".
						if (result.Type != TimeHistoryCase.ForcingFunctionType.AppliedForces)
							formattedValue += $", {result.Function[i].Y}, {result.Function[i].Z}";

						mDataListBox.Items.Add(formattedValue);
					}

					// Result is assigned only after every sample is listed, so OK can return it.
					Result = result;
				}
				else
				{
					OKButton.IsEnabled = false;
					MainWindow.ShowMessage("Please correct the following:\n\n" + result.Error);
				}

				// Both the success and error branches reach this, so the wait cursor is restored
				// either way.
				Mouse.OverrideCursor = null;
			}
		}
	}
}
