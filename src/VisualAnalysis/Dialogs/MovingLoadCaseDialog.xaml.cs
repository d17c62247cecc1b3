using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Inspectors;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Management.ViewModels;

using IXRARIX.Data;
using IXRARIX.Data.Report;
using System.Windows.Media;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	/// <summary>
	/// Interaction logic for MovingLoadCaseDialog.xaml.
	/// </summary>
	public partial class MovingLoadCaseDialog : Window
	{
		// Data
		private MovingLoadCase mCase;
		private UIMovingLoadCase mData;

		// Member Selection
		private MemberTable mTable;
		private BaseTextReport mReport;
		private bool mBuildingNew;

		/// <summary>
		/// Initialize the Moving Load Case Dialog
		/// </summary>
		public MovingLoadCaseDialog(MovingLoadCase mc, bool buildingNew, Window owner)
		{
			mCase = mc;
			mBuildingNew = buildingNew;

			DataContext = this;
			InitializeComponent();
			Owner = owner;
		}

		/// <summary>
		/// Setup runs on Loaded rather than in the constructor, which only stores arguments before
		/// the controls exist.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Input Data
			mData = new UIMovingLoadCase(mCase);
			MovingLoadCaseInspector inspector = new MovingLoadCaseInspector(mData, true);
			// Every inspector edit re-runs validation so that OK follows the case's validity.
			inspector.SetChange(CheckOKButton);
			mInspector.Inspector = inspector;

			// Member Selection
			mDataGrid.SelectionChanged += MDataGrid_SelectionChanged;
			mReport = new VATextReport(Controller.Project, ReportStatus.SystemReport);
			mTable = new MemberTable();
			mTable.SetSmallVersion();
			mReport.SetSingleTable(mTable, true);
			mDataGrid.SelectionMode = DataGridSelectionMode.Extended;
			mDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
			mDataGrid.HorizontalGridLinesBrush = new SolidColorBrush(Colors.LightGray);
			mDataGrid.VerticalGridLinesBrush = new SolidColorBrush(Colors.LightGray);
			mDataGrid.IsReadOnly = true;

			// Redefine the selected brush apppearance - changes when press other screens and loses focus in grid
			mDataGrid.Resources.Add(System.Windows.SystemColors.InactiveSelectionHighlightBrushKey, System.Windows.Media.Brushes.DarkGray);

			// Build data
			mDataGrid.ItemsSource = mTable.AsDataTable(false, int.MaxValue).DefaultView;
			foreach (System.Data.DataRowView data in mDataGrid.ItemsSource)
			{
				if (data != null && data.Row != null && data.Row.ItemArray.Count() > 0)
				{
					// The first column holds the member name, which is matched against model
					// members by exact name.
					string name = data.Row.ItemArray[0].ToString();
					Member member = Controller.Project.Model.Members.FirstOrDefault(mm => mm.Name == name);

					// Select all the members currently attached to it
					if (member != null && (member.IsSelected || mCase.MovingLoadMembers.FirstOrDefault(ml => ml.Name == name) != null))
						mDataGrid.SelectedItems.Add(data);
				}
			}
		}

		private void MDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Rebuilt from the full grid selection each time, so rows with no matching member are
			// silently dropped.
			List<Member> members = new List<Member>();
			foreach (System.Data.DataRowView data in mDataGrid.SelectedItems)
				if (data != null && data.Row != null && data.Row.ItemArray.Count() > 0)
				{
					string name = data.Row.ItemArray[0].ToString();
					Member member = Controller.Project.Model.Members.FirstOrDefault(mm => mm.Name == name);

					if (member != null)
						members.Add(member);
				}

			(mInspector.Inspector as MovingLoadCaseInspector).SetMembers(members);
			if (IsDataValid())
				mOKButton.IsEnabled = true;
			else
				mOKButton.IsEnabled = false;
		}

		private void CheckOKButton()
		{
			if (IsDataValid())
				mOKButton.IsEnabled = true;
			else
				mOKButton.IsEnabled = false;
		}

		private bool IsDataValid()
		{
			return mData.WrappedLoadCase.IsValid() == null;
		}

		/// <summary>
		/// OK button clicked
		/// </summary>
		private void OKClick(object sender, RoutedEventArgs e)
		{
			string valid = mData.WrappedLoadCase.IsValid();
			if (valid != null)
			{
				MainWindow.ShowMessage("Load case information is not valid: " + valid + ".");
				return;
			}

			// Checked separately so a missing truck gets its own message even after IsValid
			// passes.
			if (mData.WrappedLoadCase.Truck == null)
			{
				MainWindow.ShowMessage("Please define a truck for this load case. Revise your entry.");
				return;
			}

			MovingLoadCase workCase = mData.WrappedLoadCase;

			// Edited existing case
			if (!mBuildingNew)
			{
				// Modified the case
				if (mCase != workCase)
				{
					// Check if name changed and if so verify it is valid. Issue warning on fail.
					if (!LoadCaseManager.ValidateName(mCase.Name, workCase.Name))
					{
						// Invalid name. Get out of here.
						return;
					}
					// Modify the case
					Controller.ModifyAdvancedLoadCase(mCase, workCase);
					// After a commit, CreatedCase returns the saved case; after a cancel it
					// returns the case passed in.
					mCase = workCase;
				}
			}
			// Create a new case
			else
			{
				// Check if name is valid. Issue warning on fail.
				if (!LoadCaseManager.ValidateName(workCase.Name))
				{
					// Invalid name. Get out of here.
					return;
				}

				// Add the case
				Controller.AddMovingLoadCase(workCase);
				mCase = workCase;
			}

			DialogResult = true;
			Close();
		}

		/// <summary>
		/// Function to retrieve the created case.
		/// </summary>
		public MovingLoadCase CreatedCase
		{
			get
			{
				return mCase;
			}
		}

		/// <summary>
		/// Cancel button clicked
		/// </summary>
		private void CancelClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
