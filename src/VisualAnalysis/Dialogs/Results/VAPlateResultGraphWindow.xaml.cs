/*
 * Shows a modal dialog that samples a plate result along a straight line between two points and
 * plots it as a graph. The constructor binds an inspector to the shared static
 * VAPlateResultGraphFilter.Filter, and every filter edit calls FilterChanged. FilterChanged builds
 * the line, samples results through the caller's point-to-result callback and rebuilds the plot
 * from scratch. Unit and precision changes take the same path and then notify the caller through
 * its callback. Print and copy hide the controls and add location subtitles, render the window to
 * a bitmap, then restore the controls and replot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Utilities;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;


namespace IXRARIX.VisualAnalysis.Dialogs.Results
{


	/// <summary>
	/// Interaction logic for VAPlateResultGraphWindow.xaml
	/// </summary>
	public partial class VAPlateResultGraphWindow : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Called after every unit-style or precision change, once this window has replotted, so
		/// the caller can refresh its own display.
		/// </summary>
		private readonly Action mUnitChange;
		/// <summary>
		/// Returns the plate result at a model point; a null return leaves that sample at zero in
		/// GetPlotData.
		/// </summary>
		private readonly Func<IPoint3D, IPlateResultLocation> mPlateResult;

		/// <summary>
		/// Holds the path as shortened to 50 characters by StringHelpers.ShortenPathname; it is
		/// only read back through the FilePath binding.
		/// </summary>
		private readonly string mFilePath;
		private readonly string mEngineer;
		private readonly string mResultCase;

		/// <summary>
		/// Blocks until the dialog closes, because ShowDialog is modal.
		/// </summary>
		public static void Display(string filePath, string resultCaseName, Func<IPoint3D, IPlateResultLocation> plateResult, Action unitChange)
		{
			VAPlateResultGraphWindow window = new VAPlateResultGraphWindow(filePath, resultCaseName, plateResult, unitChange);
			window.ShowDialog();
		}

		private VAPlateResultGraphWindow(string filePath, string resultCaseName, Func<IPoint3D, IPlateResultLocation> plateResult, Action unitChange)
		{
			Owner = Application.Current.MainWindow;

			mEngineer = LicenseeInformation.Engineer;
			mResultCase = resultCaseName;
			mFilePath = StringHelpers.ShortenPathname(filePath, 50);
			ControlsVisible = true;

			mUnitChange = unitChange;
			mPlateResult = plateResult;
			// The plot control is created before InitializeComponent, so it already exists if
			// anything during or after that call reaches FilterChanged.
			mPlot = new Gigasoft.ProEssentials.PesgoWpf();

			InitializeComponent();

			// Lets the XAML bindings read FilePath, Engineer, ResultCase, ControlsVisible,
			// UnitStyles and PrecisionToolTip from this window.
			DataContext = this;

			// If SelectionChanged is wired to mUnitsCombo_SelectionChanged, this assignment
			// already replots before the inspector exists, which UpdateUnitControls tolerates
			// through its null-conditional Refresh.
			mUnitsCombo.SelectedItem = Unit.UnitStyle;

			// The inspector edits the static filter directly, so settings carry over between
			// openings; each edit calls FilterChanged.
			mFilterInsp.Inspector = new PrivateInspector(VAPlateResultGraphFilter.Filter, FilterChanged);
			// Draws the first plot, because creating the inspector does not call FilterChanged
			// itself.
			FilterChanged();
		}


		/// <summary>
		/// Rebuilds the whole graph from the current filter state, whether it is called by a filter
		/// edit, a unit change or the end of a print or copy. The x-axis runs from 0 to the line
		/// length in the large length unit, and the y values come already converted by GetPlotData.
		/// </summary>
		private void FilterChanged()
		{
			ILine3D resultLine = GenerateResultLine();
			double resultLength = resultLine.Length * Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT);
			VAResultFilter.PlateResultType type = VAPlateResultGraphFilter.Filter.PlotResultType;
			ETUnit resultUnit = VAFilterUtility.PlateResultUnit(type);

			string plotTitle = VAFilterUtility.LongDisplayName(type) + ", " + Unit.showUnit(resultUnit);
			string yAxisLabel = VAFilterUtility.ShortDisplayName(type) + ", " + Unit.showUnit(resultUnit);
			string xAxisLabel = "Distance along line, " + Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT);

			IReadOnlyList<double> yDataPoints = GetPlotData(resultLine);

			SetupPlot(plotTitle, xAxisLabel, yAxisLabel, yDataPoints, 0, resultLength);
		}

		/// <summary>
		/// Where an end has a Template set, it is copied into Wrapped first, which changes the
		/// shared filter. The line and the export subtitles in SetSubtitles both read Wrapped, so
		/// both reflect the template.
		/// </summary>
		private static ILine3D GenerateResultLine()
		{
			if (VAPlateResultGraphFilter.Filter.StartResultLineLocation.Template != null)
			{
				VAPlateResultGraphFilter.Filter.StartResultLineLocation.Wrapped = VAPlateResultGraphFilter.Filter.StartResultLineLocation.Template;
			}

			if (VAPlateResultGraphFilter.Filter.EndResultLineLocation.Template != null)
			{
				VAPlateResultGraphFilter.Filter.EndResultLineLocation.Wrapped = VAPlateResultGraphFilter.Filter.EndResultLineLocation.Template;
			}

			return new Line3D(VAPlateResultGraphFilter.Filter.StartResultLineLocation.Wrapped, VAPlateResultGraphFilter.Filter.EndResultLineLocation.Wrapped);
		}

		/// <summary>
		/// When the controls are visible, the bottom titles are cleared. When they are hidden for
		/// export, three subtitle lines show the result plane and the start and end points in the
		/// project's coordinate system, so the image carries the context the hidden inspector would
		/// otherwise show.
		/// </summary>
		private void SetSubtitles(bool controlVisible)
		{
			if (controlVisible)
			{
				mPlot.PeString.MultiBottomTitles.Clear();
			}
			else
			{
				string planeDisplay = VAFilterUtility.DisplayName(VAPlateResultGraphFilter.Filter.ResultPlane);
				DefaultCoordinateSystem coordinateSystem = Controller.Project.Criteria.CoordinateSystem;
				IMutablePoint3D startPoint = VAPlateResultGraphFilter.Filter.StartResultLineLocation.Wrapped;
				IMutablePoint3D endPoint = VAPlateResultGraphFilter.Filter.EndResultLineLocation.Wrapped;
				mPlot.PeString.MultiSubTitles[0] = "Result Plane = " + planeDisplay + "||";
				mPlot.PeString.MultiSubTitles[1] = "Start Location: " + startPoint.Display(coordinateSystem) + "||";
				mPlot.PeString.MultiSubTitles[2] = "End Location: " + endPoint.Display(coordinateSystem) + "||";
			}
		}

		/// <summary>
		/// With no result type selected, this returns two zeros, which SetupPlot draws as a flat
		/// line from 0 to the line length. Otherwise it samples 501 points at ratios i/500. For
		/// example, i = 250 is the midpoint. A null enum from GetEnumType means bearing pressure.
		/// Each other enum type picks the matching result indexer, and the stress kinds also take
		/// the chosen plate plane.
		/// </summary>
		private IReadOnlyList<double> GetPlotData(ILine3D resultLine)
		{
			if (VAPlateResultGraphFilter.Filter.PlotResultType == VAResultFilter.PlateResultType.None)
			{
				return new double[2];
			}

			double[] data = new double[501];
			(Enum type, double unitFactor) = GetEnumType();
			PlatePlane plane = GetPlatePlane();
			for (int i = 0; i <= 500; i++)
			{
				// Points with no result stay at 0 and are plotted as zero, not as gaps; gaps would
				// need the -99999 null value set in SetupPlot.
				data[i] = 0;
				Point3D location = resultLine.PointAtRatio(i / 500.0);
				IPlateResultLocation result = mPlateResult(location);
				if (result == null) continue;
				if (type == null)
				{
					data[i] = result.BearingPressure * unitFactor;
				}
				else if (type is PlateLocalForce lf)
				{
					data[i] = result[lf] * unitFactor;
				}
				else if (type is PlateGlobalForce gf)
				{
					data[i] = result[gf] * unitFactor;
				}
				else if (type is PlateLocalStress ls)
				{
					data[i] = result[ls, plane] * unitFactor;
				}
				else if (type is PlateGlobalStress gs)
				{
					data[i] = result[gs, plane] * unitFactor;
				}
				else if (type is PlatePrincipalStress ps)
				{
					data[i] = result[ps, plane] * unitFactor;
				}
				else if (type is PlateDisplacement d)
				{
					data[i] = result[d] * unitFactor;
				}
			}
			return data;
		}

		/// <summary>
		/// Maps the selected result type to the result-component enum and the factor that converts
		/// it to display units. Bearing returns a null enum, which GetPlotData treats as bearing
		/// pressure. Any type not listed, None included, throws, so GetPlotData tests for None
		/// before calling this.
		/// </summary>
		internal static (Enum, double) GetEnumType()
		{
			switch (VAPlateResultGraphFilter.Filter.PlotResultType)
			{
				case VAResultFilter.PlateResultType.dz: return (PlateDisplacement.LocalZ, Unit.unitFactor(ETUnit.LENGTH_SMALL_UNIT));
				case VAResultFilter.PlateResultType.Mx: return (PlateLocalForce.MomentX, Unit.unitFactor(ETUnit.LINEAR_MOMENT_UNIT));
				case VAResultFilter.PlateResultType.My: return (PlateLocalForce.MomentY, Unit.unitFactor(ETUnit.LINEAR_MOMENT_UNIT));
				case VAResultFilter.PlateResultType.Mxy: return (PlateLocalForce.MomentXY, Unit.unitFactor(ETUnit.LINEAR_MOMENT_UNIT));
				case VAResultFilter.PlateResultType.Vx: return (PlateLocalForce.ShearX, Unit.unitFactor(ETUnit.LINEAR_FORCE_UNIT));
				case VAResultFilter.PlateResultType.Vy: return (PlateLocalForce.ShearY, Unit.unitFactor(ETUnit.LINEAR_FORCE_UNIT));
				case VAResultFilter.PlateResultType.Sigmax: return (PlateLocalStress.SigmaX, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.Sigmay: return (PlateLocalStress.SigmaY, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.Tauxy: return (PlateLocalStress.TauXY, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.Sigmamax: return (PlatePrincipalStress.MaxPrincipal, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.Sigmamin: return (PlatePrincipalStress.MinPrincipal, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.Taumax: return (PlatePrincipalStress.TauPrincipal, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.MX: return (PlateGlobalForce.MomentX, Unit.unitFactor(ETUnit.LINEAR_MOMENT_UNIT));
				case VAResultFilter.PlateResultType.MY: return (PlateGlobalForce.MomentY, Unit.unitFactor(ETUnit.LINEAR_MOMENT_UNIT));
				case VAResultFilter.PlateResultType.MZ: return (PlateGlobalForce.MomentZ, Unit.unitFactor(ETUnit.LINEAR_MOMENT_UNIT));
				case VAResultFilter.PlateResultType.VX: return (PlateGlobalForce.ShearX, Unit.unitFactor(ETUnit.LINEAR_FORCE_UNIT));
				case VAResultFilter.PlateResultType.VY: return (PlateGlobalForce.ShearY, Unit.unitFactor(ETUnit.LINEAR_FORCE_UNIT));
				case VAResultFilter.PlateResultType.VZ: return (PlateGlobalForce.ShearZ, Unit.unitFactor(ETUnit.LINEAR_FORCE_UNIT));
				case VAResultFilter.PlateResultType.SigmaX: return (PlateGlobalStress.SigmaX, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.SigmaY: return (PlateGlobalStress.SigmaY, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.TauXY: return (PlateGlobalStress.TauXY, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.SigmaZ: return (PlateGlobalStress.SigmaZ, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.TauYZ: return (PlateGlobalStress.TauYZ, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.TauZX: return (PlateGlobalStress.TauZX, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.Bearing: return (null, Unit.unitFactor(ETUnit.PRESSURE_UNIT));
				case VAResultFilter.PlateResultType.VonMises: return (PlatePrincipalStress.VonMises, Unit.unitFactor(ETUnit.STRESS_UNIT));
				case VAResultFilter.PlateResultType.MXY: return (PlateGlobalForce.MomentXY, Unit.unitFactor(ETUnit.LINEAR_MOMENT_UNIT));
				default:
					throw new ArgumentOutOfRangeException("PlotResultType", VAPlateResultGraphFilter.Filter.PlotResultType, null);
			}
		}

		/// <summary>
		/// Any plane value other than the three listed falls back to the mid-plane.
		/// </summary>
		internal static PlatePlane GetPlatePlane()
		{
			switch (VAPlateResultGraphFilter.Filter.ResultPlane)
			{
				case VAResultFilter.PlateResultPlaneType.MidPlane:
					return PlatePlane.MidPlane;
				case VAResultFilter.PlateResultPlaneType.TopPlane:
					return PlatePlane.TopPlane;
				case VAResultFilter.PlateResultPlaneType.BottomPlane:
					return PlatePlane.BottomPlane;
				default:
					return PlatePlane.MidPlane;
			}
		}

		private void SetupPlot(string plotTitle, string xAxisTitle, string yAxisTitle, IReadOnlyList<double> yDataPoints, double xAxisStart, double xAxisLength)
		{
			FormatPlot();
			mPlot.PeString.MainTitle = plotTitle;
			mPlot.PeString.SubTitle = "";
			SetSubtitles(true);
			mPlot.PeString.YAxisLabel = yAxisTitle;
			mPlot.PeString.XAxisLabel = xAxisTitle;

			mPlot.PeData.Subsets = 1;
			mPlot.PeData.Points = yDataPoints.Count;
			// Values equal to -99999 are treated as missing; with NullDataGaps set in FormatPlot,
			// they break the line.
			mPlot.PeData.NullDataValue = -99999;
			mPlot.PeData.NullDataValueX = -99999;

			for (int i = 0; i < yDataPoints.Count; i++)
			{
				mPlot.PeData.X[0, i] = (float)(xAxisStart + (xAxisLength * i / (yDataPoints.Count - 1f)));
				mPlot.PeData.Y[0, i] = (float)yDataPoints[i];
			}

			// Forces the control to redraw with the new data and layout.
			mPlot.Invalidate();
			mPlot.UpdateLayout();
		}

		private void FormatPlot()
		{
			// Reset followed by Reinitialize clears every property set by an earlier call before
			// the settings below are applied.
			mPlot.PeFunction.Reset();
			mPlot.PeFunction.Reinitialize(); // start with fresh copy

			//	configure
			mPlot.PeConfigure.AntiAliasGraphics = true;
			mPlot.PeConfigure.AntiAliasText = true;
			mPlot.PeConfigure.BorderTypes = Gigasoft.ProEssentials.Enums.TABorder.SingleLine;
			mPlot.PeConfigure.ImageAdjustTop = 100;
			mPlot.PeConfigure.ImageAdjustBottom = 100;
			mPlot.PeConfigure.ImageAdjustLeft = 100;
			mPlot.PeConfigure.ImageAdjustRight = 100;
			mPlot.PeConfigure.PrepareImages = true;
			mPlot.PeConfigure.RenderEngine = Gigasoft.ProEssentials.Enums.RenderEngine.Direct2D;
			mPlot.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.BoldText;

			//	plot
			mPlot.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.PointsPlusSpline;
			mPlot.PePlot.Show3dShadows = false;
			mPlot.PePlot.DataShadows = Gigasoft.ProEssentials.Enums.DataShadows.None;
			mPlot.PePlot.Option.LineSymbolThickness = 3;
			mPlot.PePlot.Option.NullDataGaps = true;
			mPlot.PePlot.Option.LineGapThreshold = 0;
			mPlot.PePlot.Option.GradientBars = 8;
			mPlot.PePlot.Option.LineShadows = true;

			//	grid
			mPlot.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.Both;
			mPlot.PeGrid.Style = Gigasoft.ProEssentials.Enums.GridStyle.Thin;
			mPlot.PeGrid.InFront = true;

			//	userinterface
			mPlot.PeUserInterface.Dialog.AllowSvgExport = true;
			mPlot.PeUserInterface.Allow.FocalRect = false;
			mPlot.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.HorzAndVert;
			mPlot.PeUserInterface.Allow.ZoomStyle = Gigasoft.ProEssentials.Enums.ZoomStyle.FramedRect;
			mPlot.PeUserInterface.Scrollbar.MouseDraggingX = true;
			mPlot.PeUserInterface.Scrollbar.MouseDraggingY = true;
			mPlot.PeUserInterface.HotSpot.Data = true;
			mPlot.PeUserInterface.Scrollbar.ScrollingHorzZoom = true;
			mPlot.PeUserInterface.Dialog.ExportSizeDef = Gigasoft.ProEssentials.Enums.ExportSizeDef.NoSizeOrPixel;
			mPlot.PeUserInterface.Dialog.ExportTypeDef = Gigasoft.ProEssentials.Enums.ExportTypeDef.Jpeg;
			mPlot.PeUserInterface.Dialog.ExportDestDef = Gigasoft.ProEssentials.Enums.ExportDestDef.Clipboard;
			mPlot.PeUserInterface.Dialog.ExportUnitXDef = "1280";
			mPlot.PeUserInterface.Dialog.ExportUnitYDef = "768";
			mPlot.PeUserInterface.Dialog.ExportImageDpi = 300;

			//	fonts
			mPlot.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Large;
			mPlot.PeFont.MainTitle.Font = "Arial";
			mPlot.PeFont.SubTitle.Font = "Arial";
			mPlot.PeFont.Label.Font = "Arial";

			//	data
			mPlot.PeData.AutoScaleData = false;
			mPlot.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.ThreeDecimals;

			//	colors
			mPlot.PeColor.BitmapGradientMode = false;
			mPlot.PeColor.QuickStyle = Gigasoft.ProEssentials.Enums.QuickStyle.LightInset;
			mPlot.PeColor.Desk = Colors.White;
			mPlot.PeColor.SubsetColors[0] = Colors.Gray;
			mPlot.PeColor.PointBorderColor = Color.FromArgb(100, 0, 0, 0);

			mPlot.PeSpecial.DpiX = 600;
			mPlot.PeSpecial.DpiY = 600;

			mPlot.PeFunction.ReinitializeResetImage(); // better to use ReinitializeResetImage() to avoid full recalculation of point display styles and positions
		}

		#region Controls Events
		/// <summary>
		/// Raises the global display precision one step, then refreshes the same way as a unit
		/// change.
		/// </summary>
		private void AdjustPrecisionClick(object sender, RoutedEventArgs e)
		{
			UIUtilities.IncrementDecimals();
			UpdateUnitControls();
		}

		private void mUnitsCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender is ComboBox cb)
			{
				// UnitStyle is a global setting, so every later unit conversion, including the
				// caller's, uses the new style.
				Unit.UnitStyle = (string)cb.SelectedItem;
				UpdateUnitControls();
			}
		}

		/// <summary>
		/// The order matters: the plot is rebuilt with the new factors first, then the inspector
		/// shows its values in the new units, and then the caller is told to refresh.
		/// </summary>
		private void UpdateUnitControls()
		{
			FilterChanged();
			mFilterInsp.Inspector?.Refresh();
			mUnitChange();
		}
		#endregion

		#region Databinding
		/// <summary>
		/// Builds a new list on each read.
		/// </summary>
		public List<string> UnitStyles => Unit.UnitStyleNames.ToList();

		public string PrecisionToolTip => DisplayPrecision.PrecisionTooltip;
		#endregion
		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Only ControlsVisible raises this; the other bound properties do not change after
		/// construction.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
		#region Print / Copy

		/// <summary>
		/// Any exception from rendering or previewing shows one warning. The finally block rebuilds
		/// the plot through FilterChanged, so it returns to its normal state even after a failure.
		/// </summary>
		private void OnPrintClick(object sender, RoutedEventArgs e)
		{
			try
			{
				PrintPreview.ShowPreview(GetPlotAreaBitmap(), true);
			}
			catch
			{
				MessageBoxLink.ShowWarning("Unable to print the image.", Product.Information.Name);
			}
			finally
			{
				FilterChanged();
			}
		}

		/// <summary>
		/// Clears the clipboard before setting the image. A failure while rendering the bitmap is
		/// also reported as a clipboard warning, and the plot is then rebuilt in finally.
		/// </summary>
		private void CopyClick(object sender, RoutedEventArgs e)
		{
			try
			{
				Clipboard.Clear();
				Clipboard.SetImage(GetPlotAreaBitmap());
				MessageBoxLink.ShowInfo("The plot has been copied to the clipboard.", Product.Information.Name);
			}
			catch
			{
				MessageBoxLink.ShowWarning("Unable to access the clipboard.", Product.Information.Name);
			}
			finally
			{
				FilterChanged();
			}
		}

		/// <summary>
		/// The bitmap is the window's width minus the grid's left and right margins, and the grid's
		/// height minus its top margin. For example, a width of 900 with margins of 10 and 10 gives
		/// 880 pixels. At 96 dpi one pixel equals one device-independent unit. Render draws the
		/// window from its top-left corner, and the size crops it. The controls are hidden only
		/// while it renders.
		/// </summary>
		private RenderTargetBitmap GetPlotAreaBitmap()
		{
			SetItemVis(false);
			RenderTargetBitmap rtb = new RenderTargetBitmap((int)(ActualWidth - mGrid.Margin.Right - mGrid.Margin.Left), (int)(mGrid.ActualHeight - mGrid.Margin.Top), 96, 96, PixelFormats.Pbgra32);
			rtb.Render(this);
			SetItemVis(true);
			return rtb;
		}

		/// <summary>
		/// Notifying first lets the bindings on ControlsVisible hide or show the controls.
		/// UpdateLayout then forces a layout pass, so the render that follows sees the new state.
		/// </summary>
		private void SetItemVis(bool controlsVisible)
		{
			ControlsVisible = controlsVisible;
			OnPropertyChanged(nameof(ControlsVisible));
			SetSubtitles(controlsVisible);
			UpdateLayout();
		}
		#endregion
		#region Properties
		public string FilePath => mFilePath;

		public string Engineer => mEngineer;

		/// <summary>
		/// True except while GetPlotAreaBitmap captures the image.
		/// </summary>
		public bool ControlsVisible { get; private set; }

		public string ResultCase => mResultCase;
		#endregion

		#region Private Inspector
		/// <summary>
		/// Categories whose names contain "Move" start collapsed. The category order always comes
		/// from the filter's CategoryOrder, whatever names are passed in.
		/// </summary>
		private class PrivateInspector : NotifyInspector
		{
			public PrivateInspector(VAPlateResultGraphFilter filter, Action onChange) : base(filter, onChange)
			{
			}

			protected override bool CategoryStartsExpanded(string categoryName)
			{
				if (categoryName.Contains("Move"))
				{
					return false;
				}
				return base.CategoryStartsExpanded(categoryName);
			}

			protected override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames)
			{
				return VAPlateResultGraphFilter.Filter.CategoryOrder;
			}
		}
		#endregion
	}
}
