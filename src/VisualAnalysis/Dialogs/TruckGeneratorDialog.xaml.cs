using IXRARIX.FEA.Load;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class TruckGeneratorDialog : Window
	{
		private Truck mTruck;
		private Truck mStartingTruck;
		private FEAAxleLoad mLoad;
		private bool mHaveAddedNewTruck;
		private bool updatingControls = false;	//	to avoid event handlers firing

		public Truck LastTruck => mTruck;

		public TruckGeneratorDialog(Window owner)
		{
			DataContext = this;
			InitializeComponent();

			Owner = owner;

			// Initialize internal properties
			mTruck = null;
			mLoad = null;
			mHaveAddedNewTruck = false;

			//	User interface
			UpdateTruckLists();
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			//-
			//-  Global buttons
			//-
			if((mCustomTruckListBox.SelectedIndex == -1) || (mHaveAddedNewTruck == true))
			{
				mDeleteButton.IsEnabled = false;
				mChangeButton.IsEnabled = false;
				if(mHaveAddedNewTruck == true)

					mNewButton.IsEnabled = false;
				else
					mNewButton.IsEnabled = true;
			}
			else
			{
				mDeleteButton.IsEnabled = true;
				mChangeButton.IsEnabled = true;
				mNewButton.IsEnabled = true;
			}

			//-
			//- Truck information
			//- 
			if(mTruck == null)
			{
				mTruckLoadsGroupBox.IsEnabled = false;
				mSaveChangesButton.IsEnabled = false;
				mCancelChangesButton.IsEnabled = false;
				mAxleListBox.IsEnabled = false;
				mNameGroupBox.IsEnabled = false;
			}
			else
			{
				mTruckLoadsGroupBox.IsEnabled = true;
				// Save is enabled only when the edited truck differs from the one editing started
				// from.
				mSaveChangesButton.IsEnabled = (mTruck != null) && HasTruckChanged();
				// Cancel Changes applies only to a newly added truck, which it removes again.
				mCancelChangesButton.IsEnabled = mHaveAddedNewTruck;
				mAxleListBox.IsEnabled = true;
				mNameGroupBox.IsEnabled = true;
			}

			//-
			//- Load information (Add load and remove load buttons)
			//-
			UpdateLoadInformation();

			// Add Axle needs a parsed load whose offset no existing axle already uses.
			if(mLoad == null)
				mAddAxleButton.IsEnabled = false;
			else
				mAddAxleButton.IsEnabled = IsOffsetValid(mLoad.Offset);

			if((mAxleListBox.IsEnabled == true) && (mAxleListBox.SelectedIndex != -1))
				mRemoveAxleButton.IsEnabled = true;
			else
				mRemoveAxleButton.IsEnabled = false;
		}

		private void OKClick(object sender, RoutedEventArgs e)
		{
			// Answering Yes discards the unsaved new truck before closing; No keeps the dialog
			// open.
			if((mHaveAddedNewTruck ==  true) && (mStartingTruck != null))
			{
				if(MessageBox.Show("It appears you have attempted to create a new truck without saving your changes.  Do you really want to exit and not add the new truck?", IXRARIX.Data.Management.Controller<VAProject, Change>.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
					this.mCancelChangesButton_Click(sender, e);
				else
					return;
			}

			this.DialogResult = true;
			this.Close();		
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void mDeleteButton_Click(object sender, RoutedEventArgs e)
		{
			string selected;

			if(mCustomTruckListBox.SelectedIndex >= 0)
			{
				selected = (string) mCustomTruckListBox.SelectedItem.ToString();

				Truck toDelete = Controller.Project.LoadManager.CurrentTrucks.FirstOrDefault(t => t.Name == selected);

				if(toDelete != null)
					Controller.RemoveTruck(toDelete);

				UpdateTruckLists();
			}
		}

		private void mChangeButton_Click(object sender, RoutedEventArgs e)
		{
			string selected;

			if(mCustomTruckListBox.SelectedIndex >= 0)
			{
				selected = (string) mCustomTruckListBox.SelectedItem.ToString();

				// Trucks are matched by name, so names are expected to be unique among
				// CurrentTrucks.
				mTruck = Controller.Project.LoadManager.CurrentTrucks.FirstOrDefault(t => t.Name == selected);

				if(mTruck == null)
					return;

				UpdateTruckInformation(mTruck);
			}

			// Editing starts from this truck; later changes are compared against it.
			mStartingTruck = mTruck;
			UpdateButtons();
		}

		private void UpdateTruckInformation(Truck _truck)
		{
			if(_truck != null)
			{
				// Setting the text boxes below raises TextChanged; the flag stops those handlers
				// from rebuilding mTruck from half-updated fields. It is cleared even when _truck
				// is null.
				updatingControls = true;
				
				//  Name 
				mTruckNameTextBox.Text = _truck.Name;

				//  Lane Load
				string text = Core.Units.Unit.show(Core.Units.ETUnit.LINEAR_FORCE_UNIT, _truck.LaneLoad, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT);
				mLaneLoadTextBox.Text = text;

				// Axles
				UpdateAxleListBox(_truck);

				//  Default offsets (Distance) and magnitude
				mOffsetTextBox.Text = Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, 0, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT);
				mMagnitudeTextBox.Text = Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT, 1, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT);
			}

			updatingControls = false;
		}

		private void UpdateAxleListBox(Truck _truck)
		{
			mAxleListBox.Items.Clear();

			for(int i = 0; i < _truck.AxleCount; i++)
			{
				FEAAxleLoad axle = _truck.AxleLoads[i];

				string s = Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT, axle.Magnitude, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT) + " @ " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, axle.Offset, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT);

				mAxleListBox.Items.Add(s);
			}
		}

		private bool HasTruckChanged()
		{
			// With nothing to compare against, the truck is treated as changed so Save stays
			// enabled.
			if(mStartingTruck == null || mTruck == null)
				return true;

			return !mStartingTruck.IsSameTruck(mTruck);
		}

		private void mNewButton_Click(object sender, RoutedEventArgs e)
		{
			int count = 0;
			string newName = null;

			// Tries "Truck # 1", "Truck # 2" and so on until a name is unused; with trucks 1 and 2
			// present the new truck becomes "Truck # 3".
			while(newName == null)
			{
				count++;
				string testName = "Truck # " + count.ToString();
				if(Controller.Project.LoadManager.CurrentTrucks.Count(t => t.Name == testName) == 0)
					newName = testName;					//	Make sure we create a new unique name
			}

			//	Create new truck, and add it to the list.
			mTruck = new Truck(
				newName,
				FEATruck.ETTruck.GENERAL_TRUCK,
				0,
				new System.Collections.Generic.List<FEAAxleLoad>());

			// The truck is added to the project at once, so discarding it later has to remove it
			// again.
			Controller.AddTruck(mTruck);
			mHaveAddedNewTruck = true;
			// Marks the truck that Cancel Changes removes and that the lists hide until it is
			// saved.
			mStartingTruck = mTruck;

			//	Add to user interface.
			UpdateTruckLists();
			UpdateTruckInformation(mTruck);
			UpdateLoadInformation();
			UpdateButtons();
		}

		private void UpdateTruckLists()
		{
			//	Clear truck listboxes
			mCustomTruckListBox.Items.Clear();
			mSystemTruckListBox.Items.Clear();

			foreach(Truck t in Controller.Project.LoadManager.CurrentTrucks)
			{
				// While a new truck is unsaved it is already in CurrentTrucks, so it is skipped
				// here to keep it out of both lists until it is saved or discarded.
				if(mHaveAddedNewTruck && mStartingTruck == t)
					continue;
				
				if(Controller.Project.LoadManager.SystemTrucks.Contains(t))
					mSystemTruckListBox.Items.Add(t.Name);
				else
					mCustomTruckListBox.Items.Add(t.Name);
			}

			//  The user is allowed to make the changes effecting the system trucks, however they are not allowed to
			//  prevent the user from looking at another truck until ok'ing those changes.  Thus disable the listbox until
			//  the user completes their changes.
			if(mHaveAddedNewTruck)
			{
				mSystemTruckListBox.IsEnabled = false;
				mCustomTruckListBox.IsEnabled = false;
			}
			else
			{
				mSystemTruckListBox.IsEnabled = true;
				mCustomTruckListBox.IsEnabled = true;
			}
		}

		private void mCustomTruckListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateButtons();

			//	Preview the truck
			if(mCustomTruckListBox.SelectedItem != null)
			{
				string selectedItem = (string) mCustomTruckListBox.SelectedItem.ToString();
				// Selecting only previews the truck. The fields then show it, so an unsaved Change
				// ends and edits wait for the next Change.
				Truck t = Controller.Project.LoadManager.CurrentTrucks.FirstOrDefault(t2 => t2.Name == selectedItem);

				if(t != null)
				{
					EndChange();
					UpdateTruckInformation(t);
				}

				// Only one list shows a selection at a time, matching the single truck shown in
				// the properties.
				mSystemTruckListBox.UnselectAll();
			}
		}

		/// <summary>
		/// Drops an unsaved Change of an existing truck; a new truck keeps the lists disabled until
		/// it is saved or cancelled.
		/// </summary>
		private void EndChange()
		{
			mTruck = null;
			mStartingTruck = null;
			UpdateButtons();
		}

		private void mAddAxleButton_Click(object sender, RoutedEventArgs e)
		{
			if(mTruck == null || mLoad == null)
				return;

			//	Make sure that we don't already have an axle there.
			if(IsOffsetValid(mLoad.Offset) == false)
			{
				MessageBox.Show("Unable to add this load because there is already a load at this offset.", IXRARIX.Data.Management.Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}
			
			//	Give truck the new axle
			mTruck = mTruck.AddAxle(mLoad.Magnitude, mLoad.Offset);

			//	Update user interface
			UpdateAxleListBox(mTruck);
			UpdateButtons();
		}

		private void mRemoveAxleButton_Click(object sender, RoutedEventArgs e)
		{
			//	which axle to remove
			int toRemove = mAxleListBox.SelectedIndex;
			
			//	Errors
			if(toRemove < 0 || toRemove >= mTruck.AxleCount)
				return;

			//	remove the axle
			mTruck = mTruck.RemoveAxle(toRemove);

			//	update user interface
			UpdateAxleListBox(mTruck);
			UpdateButtons();
		}

		private void mSaveChangesButton_Click(object sender, RoutedEventArgs e)
		{
			//	Overwrite the old truck
			if(mStartingTruck != null)
			{
				// The original is looked up by the starting name, since mTruck may have been
				// renamed during editing.
				Truck toModify = Controller.Project.LoadManager.CurrentTrucks.FirstOrDefault(tt => tt.Name == mStartingTruck.Name);
				if((toModify != null) && (mTruck != null))
					Controller.ModifyTruck(toModify, mTruck);
			}

			// After saving, editing state is cleared so the lists become selectable again and the
			// property panes are disabled.
			mHaveAddedNewTruck = false;
			mTruck = null;
			mStartingTruck = null;

			UpdateTruckLists();
			UpdateButtons();
		}

		private void mCancelChangesButton_Click(object sender, RoutedEventArgs e)
		{
			// Remove the new truck
			if(mHaveAddedNewTruck == true && mStartingTruck != null)
				if(Controller.Project.LoadManager.CurrentTrucks.Contains(mStartingTruck))
					Controller.RemoveTruck(mStartingTruck);
			
			mHaveAddedNewTruck = false;
			mTruck = null;
			mStartingTruck = null;

			UpdateTruckLists();
			UpdateButtons();
		}

		private void mTruckNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (updatingControls)	//	to avoid event handlers firing
				return;

			//	When name of truck changes, update the changes.
			mTruck = mTruck.WithName(mTruckNameTextBox.Text);
			UpdateButtons();
		}

		#region Truck Information
		private void mMagnitudeTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (updatingControls)	//	to avoid event handlers firing
				return;

			UpdateLoadInformation();
			UpdateButtons();
		}

		private void mOffsetTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (updatingControls)	//	to avoid event handlers firing
				return;

			UpdateLoadInformation();
			UpdateButtons();
		}

		private void mLaneLoadTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (updatingControls)	//	to avoid event handlers firing
				return;

			UpdateLoadInformation();
			UpdateButtons();
		}

		private void UpdateLoadInformation()
		{
			//  Make sure that the magnitude is valid.
			string parse = mMagnitudeTextBox.Text;
			double mag = Core.Units.Unit.parse(Core.Units.ETUnit.FORCE_UNIT, parse, Core.Units.ETUnitRange.ANY_VALUE);
			// mLoad is cleared before parsing so that any parse failure leaves no pending axle,
			// which keeps the Add Axle button disabled.
			mLoad = null;

			if(Core.Units.Unit.LastParseError != Core.Units.ETUnitParseError.NONE)
				return;

			//-
			//-  Check the offset of the new load.  It must be greater than or equal to zero and not overlapping with
			//-  existing drop stick locations.
			//-
			parse = mOffsetTextBox.Text;
			double offset = Core.Units.Unit.parse(Core.Units.ETUnit.LENGTH_LARGE_UNIT, parse, Core.Units.ETUnitRange.ANY_VALUE);

			if(Core.Units.Unit.LastParseError != Core.Units.ETUnitParseError.NONE)
				return;

			//-
			//-  Create new load
			//-  I do not set the "load name" of the truck at this time.
			//-
			mLoad = new FEAAxleLoad(mag, offset);

			parse = mLaneLoadTextBox.Text;
			double laneLoad = Core.Units.Unit.parse(
				Core.Units.ETUnit.LINEAR_FORCE_UNIT,
				parse,
				Core.Units.ETUnitRange.ANY_VALUE);

			if (Core.Units.Unit.LastParseError != Core.Units.ETUnitParseError.NONE)
				return;

			// The lane load is only applied after magnitude and offset parse, so a bad magnitude
			// or offset leaves the truck's lane load unchanged even if the lane load text is
			// valid.
			if(mTruck != null)
				mTruck = mTruck.WithLaneLoad(laneLoad);
		}

		private void mAxleListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateButtons();
		}
		#endregion

		/// <summary>
		/// Returns false when there is no truck or no parsed load. The loop checks mLoad.Offset;
		/// the offset argument is not read.
		/// </summary>
		private bool IsOffsetValid(double offset)
		{
			//	Leave on error or if offset still isn't valid.
			if(mTruck == null || mLoad == null)
				return false;

			//	Big O(N) - done this way to make it easy to switch to other method of holding this information
			for(int i = 0; i < mTruck.AxleCount; i++)
			{
				// Offsets are compared through DoubleUtility.Equals rather than ==, so values that
				// differ only by rounding count as the same position.
				if(Core.Utility.DoubleUtility.Equals(mTruck.AxleLoads[i].Offset, mLoad.Offset))
					return false;
			}

			return true;
		}

		private void mSystemTruckListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			//	Preview the truck
			if(mSystemTruckListBox.SelectedItem != null)
			{
				string selectedItem = (string) mSystemTruckListBox.SelectedItem.ToString();
				Truck t = Controller.Project.LoadManager.CurrentTrucks.FirstOrDefault(t2 => t2.Name == selectedItem);

				if(t != null)
				{
					EndChange();
					UpdateTruckInformation(t);
				}

				mCustomTruckListBox.UnselectAll();
			}
		}
	}
}
