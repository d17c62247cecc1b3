/*
 * A modal window that edits a concrete beam's longitudinal reinforcement through a property
 * inspector. The constructor picks a section-specific definitions image from the group's first
 * member. Only when the group's parameters are UIConcreteBeamParams backed by a
 * ConcreteParametersBuilder does it wrap the builder's BeamReinforcement in a
 * UILongitudinalReinforcement shown by a private inspector. Every property edit replaces the held
 * BeamReinforcement with a new value from a With call, and Result reads the latest one back. OK
 * stays blocked while that value reports an error, and a separate tool window can show the regions
 * image until the dialog closes.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Design;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class LongitudinalBeamReinf : Window
	{
		/// <summary>
		/// The regions tool window, created on first use and set back to null by its Closed
		/// handler, so a request after it closes builds a fresh one.
		/// </summary>
		private Window mWindow = null;

		/// <summary>
		/// Set once in the constructor and published through ImageSource; null when the section is
		/// not a rectangle, tee or spandrel.
		/// </summary>
		private readonly string ImagePath;

		public LongitudinalBeamReinf(Window owner, UIDesignGroup designGroup)
		{
			// Bindings resolve against this window's own properties, such as ImageSource.
			DataContext = this;
			Owner = owner;

			// Only the first member of the group decides which definitions image is shown. This
			// runs before InitializeComponent, so the path already exists when the XAML loads.
			ImagePath = GetImagePath(designGroup.Original.First());

			InitializeComponent();

			// The inspector is set only when both type tests pass; the builder's current
			// reinforcement and bar-size system seed the editable object.
			if (designGroup.Parameters is UIConcreteBeamParams uiBeamParams && uiBeamParams.Original is ConcreteParametersBuilder builder)
				mInspector.Inspector = new PrivateInspector(new UILongitudinalReinforcement(builder.BeamReinforcement, builder.UseMetricBars));

			mInspector.NameWidth = 150;
		}

		/// <summary>
		/// Casts the inspector back to PrivateInspector and returns the reinforcement as last
		/// rebuilt by the property setters.
		/// </summary>
		public BeamReinforcement Result => (mInspector.Inspector as PrivateInspector).UIReinf.FlexureReinf;

		/// <summary>
		/// A non-null message means the current reinforcement is not acceptable.
		/// </summary>
		private string Error => Result.Error;

		/*************************************************************

		private
		event handlers

		**************************************************************/

		public void OnOK(object sender, RoutedEventArgs e)
		{
			// On an error the message is shown and the dialog stays open, so the user can correct
			// the input.
			if (Error != null)
				MainWindow.ShowMessage(Error);
			else
			{
				// DialogResult is set first, then any open regions window is closed.
				DialogResult = true;
				CloseWindow();
			}
		}

		/// <summary>
		/// Cancel reports false to the caller and also closes the regions window if one is open.
		/// </summary>
		public void OnCancel(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			CloseWindow();
		}

		/// <summary>
		/// Reuses an existing regions window, but every click replaces its content with a newly
		/// built Image before calling Show.
		/// </summary>
		private void OnShowRegions(object sender, RoutedEventArgs e)
		{
			if (mWindow == null)
			{
				mWindow = GetWindow();
				// Clearing the field on close lets the null check above create a new window next
				// time.
				mWindow.Closed += (s, exp) => mWindow = null;
			}

			mWindow.Content = GetImage();
			mWindow.Show();
		}

		/// <summary>
		/// The definitions image path for the member's section, read through the DataContext.
		/// </summary>
		public string ImageSource => ImagePath;

		/// <summary>
		/// Section interfaces are tested in order and the first match wins; any other section type
		/// yields null.
		/// </summary>
		private string GetImagePath(DesignMember member)
		{
			if (member.Section is IXRARIX.Data.Shapes.IRectangle)
				return @"pack://application:,,,/VisualAnalysis;component/Resources/ConcreteBeams/RectangularBeamDefinitions.png";
			else if (member.Section is IXRARIX.Data.Shapes.ITee)
				return @"pack://application:,,,/VisualAnalysis;component/Resources/ConcreteBeams/TeeBeamDefinitions.png";
			else if (member.Section is IXRARIX.Data.Shapes.ISpandrel)
				return @"pack://application:,,,/VisualAnalysis;component/Resources/ConcreteBeams/SpandrelBeamDefinitions.png";
			else
				return null;
		}

		/// <summary>
		/// A fixed-size tool window owned by this dialog and centred on it, which sizes itself to
		/// its content.
		/// </summary>
		private Window GetWindow()
		{
			return new Window
			{
				WindowStyle = WindowStyle.ToolWindow,
				Owner = this,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				SizeToContent = SizeToContent.WidthAndHeight
			};
		}

		/// <summary>
		/// Width 475 plus a 5-unit margin on each side gives content 485 units wide, and
		/// SizeToContent makes the window fit that.
		/// </summary>
		private Image GetImage()
		{
			return new Image
			{
				Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/VisualAnalysis;component/Resources/ConcreteBeams/LongitudinalRegions.png") as ImageSource,
				Margin = new Thickness(5),
				Width = 475
			};
		}

		/// <summary>
		/// Does nothing when no regions window is open; closing it runs the Closed handler, which
		/// clears mWindow.
		/// </summary>
		private void CloseWindow()
		{
			if (mWindow != null)
				mWindow.Close();
		}

		/*************************************************************

		private
		classes

		**************************************************************/

        private class PrivateInspector : Inspector
        {
            /// <summary>
            /// The single object edited here; Result reaches it through UIReinf.
            /// </summary>
            private readonly UILongitudinalReinforcement mUIReinf;

            public UILongitudinalReinforcement UIReinf => mUIReinf;

            public PrivateInspector(UILongitudinalReinforcement reinforcement)
            {
                mUIReinf = reinforcement;
            }

            /// <summary>
            /// The inspector shows only the wrapped reinforcement object, obtained through
            /// SequenceOne.
            /// </summary>
            protected override IEnumerable<IXRARIX.Data.UIObject> Objects
            {
                get
                {
                    return mUIReinf.SequenceOne();
                }
            }
        }

        /// <summary>
        /// Inspector-facing wrapper whose attributes set the category, label and description of
        /// each row. Every setter rebuilds FlexureReinf through With instead of changing it in
        /// place, so FlexureReinf always holds the latest edited value.
        /// </summary>
        private class UILongitudinalReinforcement : IXRARIX.Data.UIObject
        {
            /// <summary>
            /// Selects which bar-size map EnumConverter returns for the size rows.
            /// </summary>
            private bool mUseMetricBars;
            private BeamReinforcement mFlexureReinf;

            public UILongitudinalReinforcement(BeamReinforcement flexureReinf, bool useMetricBarSizes)
            {
                FlexureReinf = flexureReinf;
                mUseMetricBars = useMetricBarSizes;
            }

            /// <summary>
            /// Hidden from the inspector. Its private setter means only this class's property
            /// setters can replace the reinforcement.
            /// </summary>
            [Browsable(false)]
            public BeamReinforcement FlexureReinf
            {
                private set
                {
                    mFlexureReinf = value;
                }
                get
                {
                    return mFlexureReinf;
                }
            }

            [Category("Details")]
            [DisplayName("Main Fy")]
            [Description("The yield strength of the main longitudinal reinforcement.")]
            [Units(Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
            public double FyMain
            {
                set
                {
                    // Uses the With overload that takes the yield strength alone, leaving bar
                    // sizes and counts to that method.
                    FlexureReinf = FlexureReinf.With(value);
                }
                get
                {
                    return FlexureReinf.Fy;
                }
            }

            [Category("Top Reinforcing")]
            [DisplayName("Size (Continuous)")]
            [Description("Rebar size of top reinforcing continuous along the full length of the member.")]
            public RebarSize TopContinuousSize
            {
                get
                {
                    return GetSize(BeamBarLocation.TopContinuous);
                }
                set
                {
                    SetSize(BeamBarLocation.TopContinuous, value);
                }
            }

            [Category("Top Reinforcing")]
            [DisplayName("Count (Continuous)")]
            [Description("Quantity of rebar used for the continuous top reinforcement.\r\nNote: Concrete beams require a minimum of one top bar at all locations.")]
            [IntValueRange(1)]
            public int TopContinuousCount
            {
                get
                {
                    return GetCount(BeamBarLocation.TopContinuous);
                }
                set
                {
                    SetCount(BeamBarLocation.TopContinuous, value);
                }
            }


            [Category("Top Reinforcing")]
            [DisplayName("Size (Left 1/3)")]
            [Description("Rebar size of top reinforcing located only in the left 1/3 of the member.\r\nTop left reinforcement is in addition to the top continuous reinforcement.")]
            public RebarSize TopLeftSize
            {
                get
                {
                    return GetSize(BeamBarLocation.TopLeft);
                }
                set
                {
                    SetSize(BeamBarLocation.TopLeft, value);
                }
            }

            [Category("Top Reinforcing")]
            [DisplayName("Count (Left 1/3)")]
            [Description("Quantity of rebar used for the top left 1/3 of the member.")]
            [IntValueRange(0)]
            public int TopLeftCount
            {
                get
                {
                    return GetCount(BeamBarLocation.TopLeft);
                }
                set
                {
                    SetCount(BeamBarLocation.TopLeft, value);
                }
            }

            [Category("Top Reinforcing")]
            [DisplayName("Size (Right 1/3)")]
            [Description("Rebar size of top reinforcing located only in the right 1/3 of the member.\r\nTop right reinforcement is in addition to the top continuous reinforcement.")]
            public RebarSize TopRightSize
            {
                get
                {
                    return GetSize(BeamBarLocation.TopRight);
                }
                set
                {
                    SetSize(BeamBarLocation.TopRight, value);
                }
            }

            [Category("Top Reinforcing")]
            [DisplayName("Count (Right 1/3)")]
            [Description("Quantity of rebar used for the top right 1/3 of the member.")]
            [IntValueRange(0)]
            public int TopRightCount
            {
                get
                {
                    return GetCount(BeamBarLocation.TopRight);
                }
                set
                {
                    SetCount(BeamBarLocation.TopRight, value);
                }
            }


            [Category("Bottom Reinforcing")]
            [DisplayName("Size (Continuous)")]
            [Description("Rebar size of bottom reinforcing continuous along the full length of the member.")]
            public RebarSize BottomContinuousSize
            {
                get
                {
                    return GetSize(BeamBarLocation.BottomContinuous);
                }
                set
                {
                    SetSize(BeamBarLocation.BottomContinuous, value);
                }
            }

            [Category("Bottom Reinforcing")]
            [DisplayName("Count (Continuous)")]
            [Description("Quantity of rebar used for the continuous bottom reinforcement.\r\nNote: Concrete beams require a minimum of one bottom bar at all locations.")]
            [IntValueRange(1)]
            public int BottomContinuousCount
            {
                get
                {
                    return GetCount(BeamBarLocation.BottomContinuous);
                }
                set
                {
                    SetCount(BeamBarLocation.BottomContinuous, value);
                }
            }


            [Category("Bottom Reinforcing")]
            [DisplayName("Size (Center 1/3)")]
            [Description("Rebar size of bottom reinforcing located only in the center 1/3 of the member.\r\nBottom center reinforcement is in addition to the bottom continuous reinforcement.")]
            public RebarSize BottomCenterSize
            {
                get
                {
                    return GetSize(BeamBarLocation.BottomCenter);
                }
                set
                {
                    SetSize(BeamBarLocation.BottomCenter, value);
                }
            }

            [Category("Bottom Reinforcing")]
            [DisplayName("Count (Center 1/3)")]
            [Description("Quantity of rebar used for the bottom center 1/3 of the member.")]
            [IntValueRange(0)]
            public int BottomCenterCount
            {
                get
                {
                    return GetCount(BeamBarLocation.BottomCenter);
                }
                set
                {
                    SetCount(BeamBarLocation.BottomCenter, value);
                }
            }


            [Category("Side (Torsional) Reinforcing")]
            [DisplayName("Size")]
            [Description("Rebar size of side (torsional) reinforcing continuous along the full length of the member.")]
            public RebarSize SideReinfSize
            {
                get
                {
                    return GetSize(BeamBarLocation.Side);
                }
                set
                {
                    SetSize(BeamBarLocation.Side, value);
                }
            }

            [Category("Side (Torsional) Reinforcing")]
            [DisplayName("Count (Each Side)")]
            [Description("Quantity of rebar used EACH side of the member, continuous along the full length of the member.")]
            [IntValueRange(0)]
            public int SideReinfCount
            {
                get
                {
                    return GetCount(BeamBarLocation.Side);
                }
                set
                {
                    SetCount(BeamBarLocation.Side, value);
                }
            }

            /// <summary>
            /// Any property whose lower-cased name contains "size" gets a rebar map. For example,
            /// "SideReinfSize" becomes "sidereinfsize" and receives the metric map when
            /// mUseMetricBars is set, otherwise the imperial one. All other properties fall back to
            /// the base converter.
            /// </summary>
            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if (propertyName.ToLower().Contains("size"))
                {
                    if (mUseMetricBars)
                        return Rebar.MetricSizeMap;
                    else
                        return Rebar.ImperialSizeMap;
                }

                return base.EnumConverter(propertyName);
            }

        /*************************************************************

        private
        methods

        **************************************************************/

        private RebarSize GetSize(BeamBarLocation location)
		{
			// Reads the size from the bar set currently stored for this location.
			return GetSet(location).Size;
		}

		private void SetSize(BeamBarLocation location, RebarSize size)
		{
			// Keeps the location's current count, so changing only the size of, say, two top-left
			// bars leaves them at two bars.
			FlexureReinf = FlexureReinf.With(location, GetCount(location), size);
		}

		private int GetCount(BeamBarLocation location)
		{
			return GetSet(location).Count;
		}

		private void SetCount(BeamBarLocation location, int count)
		{
			// Keeps the location's current size, so only the quantity changes.
			FlexureReinf = FlexureReinf.With(location, count, GetSize(location));
		}

		/// <summary>
		/// All getters and setters above go through FlexureReinf.BarSet for the given location.
		/// </summary>
		private RebarSet GetSet(BeamBarLocation location)
		{
			return FlexureReinf.BarSet(location);
		}
	}
}
}
