/*
 * Creates or edits a ModeShapeCase through a property inspector bound to the private UI wrapper.
 * With no case given, the wrapper seeds defaults: the next free case name, one mode, a starting
 * frequency of 0, and mass direction Y. Otherwise it copies the given case's values. On OK,
 * UI.Result builds a new case, which must pass IsValid and a name check before the Controller adds
 * it or swaps it for the original. Any failure returns early and leaves the dialog open so the
 * input can be corrected.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Windows;

using IXRARIX.VisualAnalysis.Data.Loads;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.UI.Inspector;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class ModeShapeCaseDialog : Window
	{
		private readonly ModeShapeCase mOriginal;
		private readonly UI mUI;

		public ModeShapeCaseDialog(Window owner)
		{
			AssertObject(owner, nameof(owner));
			mOriginal = null;
			mUI = new UI();
			Owner = owner;
			InitializeComponent();
			// The inspector is attached after InitializeComponent because the named mInspector
			// element exists only once the XAML is loaded.
			mInspector.Inspector = new SingleInspector(mUI);
		}

		public ModeShapeCaseDialog(ModeShapeCase toModify, Window owner)
		{
			AssertObject(toModify, nameof(toModify));
			AssertObject(owner, nameof(owner));
			mOriginal = toModify;
			mUI = new UI(toModify);
			Owner = owner;
			InitializeComponent();
			mInspector.Inspector = new SingleInspector(mUI);
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			ModeShapeCase Case = mUI.Result();
			string valid = Case.IsValid();
			if (valid != null)
			{
				MainWindow.ShowMessage(valid);
				return;
			}

			// A null original means a new case, which needs only its name checked. An edit passes
			// both the old and new names so the case can keep its own name.
			if (mOriginal == null)
			{
				if (!LoadCaseManager.ValidateName(Case.Name)) { return; }
				Controller.AddModeShapeCase(Case);
			}
			else
			{
				if (!LoadCaseManager.ValidateName(mOriginal.Name, Case.Name)) { return; }
				Controller.ModifyDynamicCase(mOriginal, Case);
			}

			DialogResult = true;
		}

		private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
		/// <summary>
		/// Closing by any means other than OK or Cancel leaves DialogResult null, so it is forced
		/// to false here.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) { if (DialogResult == null) { DialogResult = false; } }
		private static void AssertObject(object o, string name) => Debugging.AssertObject(o, $"{name} sent to ModeShapeCaseDialog");

		private class UI : UIObject
		{
			private string mName;
			private int mCount;
			private double mSterting;
			private readonly UIMassCase mMass;

			public UI()
			{
				Name = Controller.Project.LoadManager.NextCaseName<ModeShapeCase>();
				Count = 1;
				StartingFrequency = 0;
				mMass = new UIMassCase(null, Cartesian.Y);
			}

			public UI(ModeShapeCase initial)
			{
				AssertObject(initial, nameof(initial));
				Name = initial.Name;
				Count = initial.Modes;
				StartingFrequency = initial.StartingFrequency;
				mMass = new UIMassCase(initial.MassCombination, initial.MassLoadDirection);
			}

			/// <summary>
			/// Each call builds a fresh case from the current property values, taking the mass case
			/// and direction from the UIMassCase wrapper.
			/// </summary>
			public ModeShapeCase Result() => new ModeShapeCase(Name, Count, Mass.Case, Mass.Direction, StartingFrequency);

			#region Data Properties
			[Description("Enter a unique name for this model shape case."), Category("General")]
			public string Name
			{
				get => mName;
				// Blank or whitespace input is ignored, so clearing the field keeps the previous
				// name.
				set { if (!string.IsNullOrWhiteSpace(value)) { mName = value; } }
			}

			[Category("General"), IntValueRange(1, false)]
			[Description("The number of mode shapes to calculate.\r\nMust be greater than zero and cannot exceed the number of degrees-of-freedom in the model."), DisplayName("Mode Shapes")]
			public int Count { get => mCount; set => mCount = value; }

			/// <summary>
			/// Index 0 means the lowest modes are computed and index 1 means a specified frequency
			/// is used; Start and Visible both rely on this order.
			/// </summary>
			private static ImmutableList<string> Starts = ImmutableList.Create<string>(new string[] { "Lowest Frequency", "Specified Frequency" });

			[Category("General"), DisplayName("Start At"), Description("Calculate the lowest frequency modes or only modes above a specified frequency."), StringComboBox]
			public string Start
			{
				// Start is not stored but derived from the frequency: any value above 0 reads as
				// "Specified Frequency", and 0 reads as "Lowest Frequency".
				get => StartingFrequency > 0 ? Starts[1] : Starts[0];
				// Choosing "Specified Frequency" sets 0.5 Hz, because leaving it at 0 would read
				// back as "Lowest Frequency". Choosing "Lowest Frequency" resets it to 0.
				// Reselecting the current option keeps an entered frequency.
				set { if (value != Start) { StartingFrequency = value == Starts[1] ? 0.5 : 0.0; } }
			}

			[Category("General"), DisplayName("Starting Frequency (Hz)")]
			[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE), Description("Frequencies lower than the specified value will be not be considered.")]
			public double StartingFrequency { get => mSterting; set => mSterting = value; }

			public UIMassCase Mass => mMass;
			#endregion

			public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
			{
				if (propertyName == nameof(Start)) { return Starts; }
				return base.StringDropDownOptions(propertyName);
			}

			public override bool Visible(string propertyName, string categoryName)
			{
				// The frequency field appears only while Start is "Specified Frequency", which is
				// while the frequency is above 0.
				if (propertyName == nameof(StartingFrequency)) { return Start == Starts[1]; }
				return base.Visible(propertyName, categoryName);
			}
		}
	}
}
