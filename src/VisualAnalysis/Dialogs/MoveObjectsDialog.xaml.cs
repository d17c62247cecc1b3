using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class MoveObjectsDialog : Window
	{
		MoveData mMoveData;

		/// <summary>
		/// DataContext is set before InitializeComponent so bindings in the XAML resolve against
		/// this window from the start.
		/// </summary>
		public MoveObjectsDialog(Window owner)
		{
			this.DataContext = this;
			Owner = owner;
			InitializeComponent();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			var anyNodes = from n in Controller.Project.Model.Nodes where n.IsSelected select n;

			var l = anyNodes.ToList();

			// no selection or multiple nodes selected, default dialog's movement to 0,0,0!
			if (l.Count == 1) // single node selected
				mMoveData = new MoveData(l.FirstOrDefault());
			else
				mMoveData = new MoveData();

			// The move data is built here rather than in the constructor because it depends on the
			// node selection at the moment the dialog opens.
			mInspector.Inspector = new SingleInspector(mMoveData);
		}

		/// <summary>
		/// User pressed the OK button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnOK(object sender, RoutedEventArgs e)
		{
			// A non-null string is the message to show; OK leaves the dialog open until the values
			// pass.
			string isValid = mMoveData.IsValid();

			if (isValid != null)
			{
				MessageBox.Show(isValid, IXRARIX.Data.Management.Controller<IXRARIX.VisualAnalysis.Data.VAProject, IXRARIX.VisualAnalysis.Data.Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			// Setting DialogResult is what lets the caller of ShowDialog read Data; on Cancel the
			// data is still there but the result is false.
			this.DialogResult = true;
			this.Close();
		}

		/// <summary>
		/// User pressed the Cancel button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		public MoveData Data
		{
			get { return mMoveData; }
		}
	}
}
