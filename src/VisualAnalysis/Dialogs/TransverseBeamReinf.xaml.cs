/*
 * Edits the stirrup settings of a concrete beam design group in a property inspector and returns
 * the edited shear reinforcement through Result. The constructor unwraps the group's parameters to
 * a ConcreteParametersBuilder and, when that succeeds, wraps its BeamShear and metric-bar flag in
 * UITransverseReinforcement inside a one-object PrivateInspector. Each property setter replaces
 * the wrapped ShearReinforcement with the value returned by a With method, so Result reads
 * whatever the latest edit produced. OK checks Result.Error before closing, and a separate tool
 * window can show an image of the beam regions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRARIX.UI.Inspector;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Data;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Dialogs
{

	public partial class TransverseBeamReinf : Window
	{
		private Window mWindow;

		public TransverseBeamReinf(Window owner, Data.Design.UIDesignGroup designGroup)
		{
			mWindow = null;
			DataContext = this;
			Owner = owner;
			InitializeComponent();

			// Both casts use as, so parameters that are not concrete beam parameters leave the
			// inspector unset here instead of throwing.
			var beamParams = (designGroup.Parameters as UIConcreteBeamParams)?.Original as ConcreteParametersBuilder;
			if (beamParams != null)
				mInspector.Inspector = new PrivateInspector(new UITransverseReinforcement(beamParams.BeamShear, beamParams.UseMetricBars));
			mInspector.NameWidth = 150;
		}

		/// <summary>
		/// Reads through the inspector on each call, so it reflects every edit made up to that
		/// moment.
		/// </summary>
		public ShearReinforcement Result
		{
			get { return (mInspector.Inspector as PrivateInspector).UIReinf.ShearReinf; }
		}

		private string Error
		{
			get { return Result.Error; }
		}

		public void OnOK(object sender, RoutedEventArgs e)
		{
			var error = Error;
			// A non-null error shows the message and keeps the dialog open; only a null error sets
			// DialogResult to true.
			if (error != null)
			{
				MainWindow.ShowMessage(error);
				return;
			}

			DialogResult = true;
		}

        public void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

		#region image helpers

		private void OnShowRegions(object sender, RoutedEventArgs e)
		{
			// The regions window is created once and reused; its Closed handler clears mWindow, so
			// a click after closing builds a fresh window.
			if (mWindow == null)
			{
				mWindow = GetWindow();
				mWindow.Closed += new EventHandler(OnRegionsWindowClosed);
			}
			// Content is replaced with a new Image on every click.
			mWindow.Content = GetImage();
			mWindow.Show();
		}

		private void OnRegionsWindowClosed(object sender, EventArgs e)
		{
			mWindow = null;
		}

		private Window GetWindow()
		{
			return new Window()
			{
				WindowStyle = WindowStyle.ToolWindow, Owner = this,
				ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner,
				SizeToContent = SizeToContent.WidthAndHeight
			};
		}

		private Image GetImage()
		{
			return new Image()
			{
				Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/VisualAnalysis;component/Resources/ConcreteBeams/TransverseRegions.png") as System.Windows.Media.ImageSource,
				Margin = new Thickness(5), Width = 475
			};
		}

		/// <summary>
		/// Does nothing when no regions window is open.
		/// </summary>
		private void CloseWindow()
		{
			if (mWindow == null)
				return;

			mWindow.Close();
		}

		#endregion

		private class PrivateInspector : Inspector
		{
			private readonly UITransverseReinforcement mReinf;

			public UITransverseReinforcement UIReinf { get { return mReinf; } }

			public PrivateInspector(UITransverseReinforcement reinforcement)
			{
				mReinf = reinforcement;
			}

			/// <summary>
			/// The inspector shows exactly one object, the wrapper passed to the constructor.
			/// </summary>
			protected override IEnumerable<UIObject> Objects
			{
				get { return MoreLinq.SequenceOne(UIReinf); }
			}
		}

		//wrapper class for the shear reinf. object
		private class UITransverseReinforcement : UIObject
		{
			/// <summary>
			/// Chooses between the metric and imperial size maps in EnumConverter.
			/// </summary>
			private bool mUseMetricBars;

			public UITransverseReinforcement(ShearReinforcement shearReinf, bool useMetricBarSizes)
			{
				ShearReinf = shearReinf;
				mUseMetricBars = useMetricBarSizes;
			}

			/// <summary>
			/// Hidden from the grid; it holds the value that the other properties read and replace.
			/// </summary>
			[Browsable(false)]
			public ShearReinforcement ShearReinf { get; set; }

			#region Stirrup Settings

			[DisplayName("Fy")]
			[Category("Shear Reinforcement")]
			[Description("The yield strength of the stirrup reinforcement.")]
			[Units(Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
			public double FyStirrup
			{
				get { return Stirrup.Fy; }
				// Builds a stirrup with the new Fy and a shear reinforcement holding it, then
				// stores that back in ShearReinf.
				set { ShearReinf = ShearReinf.WithStirrup(Stirrup.WithFy(value)); }
			}

			[DisplayName("Size")]
			[Description("The size of the stirrup reinforcement.")]
			[Category("Shear Reinforcement")]
			public RebarSize StirrupSize
			{
				get { return Stirrup.Size; }
				set { ShearReinf = ShearReinf.WithStirrup(Stirrup.WithSize(value)); }
			}

			[IntValueRange(2, false)]
			[Description("The number of legs used for shear reinforcement.")]
			[DisplayName("Number of Legs")]
			[Category("Shear Reinforcement")]
			public int LegCount
			{
				get { return Stirrup.Legs; }
				set { ShearReinf = ShearReinf.WithStirrup(Stirrup.WithLegs(value)); }
			}



			[BooleanText("Yes", "No")]
			[Description("Do stirrups meet ACI 318-19 Provision 25.7.1.6 for stirrups used to resist torsion?")]
			[Category("Shear Reinforcement")]
			[DisplayName("Are Stirrups Closed?")]
			public bool AreStirrupsClosed
			{
				get { return Stirrup.AreClosed; }
				set { ShearReinf = ShearReinf.WithStirrup(Stirrup.WithClosed(value)); }
			}

			private Stirrup Stirrup
			{
				get { return ShearReinf.Stirrup; }
			}

			[Category("Shear Reinforcement")]
			[DisplayName("Spacing, Left 1/3")]
			[Description("Stirrup spacing over the left 1/3 of the member\r\nEnter zero to design the member without steel shear reinforcement in this region.")]
			[Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
			public double StirrupLeftSpacing
			{
				get { return GetStirrupSpacing(BeamRegion.Left); }
				set { SetStirrupSpacing(BeamRegion.Left, value); }
			}

			[DisplayName("Spacing, Center 1/3")]
			[Category("Shear Reinforcement")]
			[Description("Stirrup spacing over the center 1/3 of the member.\r\nEnter zero to design the member without steel shear reinforcement in this region.")]
			[Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
			public double StirrupCenterSpacing
			{
				get { return GetStirrupSpacing(BeamRegion.Center); }
				set { SetStirrupSpacing(BeamRegion.Center, value); }
			}

			[DisplayName("Spacing, Right 1/3")]
			[Description("Stirrup spacing over the right 1/3 of the member.\r\nEnter zero to design the member without steel shear reinforcement in this region.")]
			[Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
			[Category("Shear Reinforcement")]
			public double StirrupRightSpacing
			{
				get { return GetStirrupSpacing(BeamRegion.Right); }
				set { SetStirrupSpacing(BeamRegion.Right, value); }
			}

			public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
			{
				var Name = propertyName.ToLower();
				// Matched by substring on the lowercased name, so StirrupSize (stirrupsize) gets
				// the bar size map.
				if (Name.Contains("size"))
				{
					return mUseMetricBars ? Rebar.MetricSizeMap : Rebar.ImperialSizeMap;
				}
				return base.EnumConverter(propertyName);
			}

			private double GetStirrupSpacing(BeamRegion region)
			{
				// A region with no spacing shows as 0.0.
				return ShearReinf.Spacing(region) ?? 0.0;
			}

			private void SetStirrupSpacing(BeamRegion region, double value)
			{
				// Zero, as judged by DoubleUtility.IsZero, is stored as null, the no-spacing
				// state, and reads back as 0.0; any other value, say 6.0, is stored as it is.
				double? spacing = DoubleUtility.IsZero(value) ? (double?)null : value;
				ShearReinf = ShearReinf.WithSpacing(region, spacing);
			}

			#endregion
		}
	}
}
