/*
 * Shows a window holding six ProEssentials plots with a header of project, engineer, coordinate
 * and result-case text, and lets the user show or hide each plot with a check box. When the window
 * loads, each header text block is shortened with a trailing ellipsis until it fits a fixed share
 * of the usable width. ConfigurePlot fills one plot with a single data series, spreading the
 * points evenly from DataMinX across DataRangeX, and applies styling from the stored font
 * preferences and background colour. The fields must be set before these methods run.
 * PlotAreaBitmap renders the window to a bitmap with its buttons hidden; Copy puts that bitmap on
 * the clipboard and Print passes it to the ParentImageCopy callback.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using IXRARIX.Data.Preferences;

namespace IXRARIX.UI.Graphics.Plotting {
    /// <summary>
    /// Interaction logic for PlateMomentShearPopup.xaml
    /// </summary>
    public partial class PlateMomentShearPopup : Window {
        /// <summary>
        /// Start of the X axis; ConfigurePlot places the first data point here.
        /// </summary>
        private double DataMinX;
        /// <summary>
        /// Span of the X axis; ConfigurePlot places the last data point at DataMinX plus this
        /// value.
        /// </summary>
        private double DataRangeX;
        /// <summary>
        /// Sentinel value passed to each plot as the null value for both X and Y.
        /// </summary>
        private double NullDataValue;
        /// <summary>
        /// Applied as the plot desk colour in ConfigurePlot.
        /// </summary>
        private System.Windows.Media.Color DefaultBackgroundColor;
        /// <summary>
        /// Font applied to the coordinate and result-case text blocks when the window loads.
        /// </summary>
        private FontPreference mTitleFontPref;
        /// <summary>
        /// Supplies the font name, italic flag and size for both the main title and the subtitle of
        /// each plot, and the plot FontSize.
        /// </summary>
        private FontPreference mSubtitleFontPref;
        /// <summary>
        /// Supplies the font name and italic flag for the axis labels of each plot.
        /// </summary>
        private FontPreference mAxisTitlesFontPref;
        /// <summary>
        /// Callback that receives the rendered window bitmap when Print is clicked.
        /// </summary>
        private Action<RenderTargetBitmap> ParentImageCopy;

        public PlateMomentShearPopup() {
            InitializeComponent();
        }

        /// <summary>
        /// The fonts are set first because MeasureTextWidth reads the text block's own font, so any
        /// width measured before this would be wrong. Coordinate and result-case text may use half
        /// of the usable width, the project title 67% and the engineer name 33%.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e) {
            IXRARIX.UI.Utilities.TextUtility.SetTextBlockFont(mTitleFontPref.FontValue, mCoordinateText);
            IXRARIX.UI.Utilities.TextUtility.SetTextBlockFont(mTitleFontPref.FontValue, mResultCaseText);

            // Usable width is the window's actual width minus the grid's left and right margins.
            double width = this.ActualWidth - this.mGrid.Margin.Left - this.mGrid.Margin.Right;
            double half_width = width / 2;

            // When trimming starts, "..." is appended. Each pass then drops the last four
            // characters and adds "..." back, so the net effect is to remove one real character.
            // For example, "ABCDEFGH" becomes "ABCDEFGH...", then "ABCDEFG...", and so on. The
            // loop stops once the text fits within 95% of the limit. The length check stops it at
            // "A...", so Substring never gets a negative length.
            if (MeasureTextWidth(mCoordinateText) > half_width) {
                mCoordinateText.Text += "...";
                while (MeasureTextWidth(mCoordinateText) > (half_width * .95) && mCoordinateText.Text.Length >= 5) {
                    mCoordinateText.Text = mCoordinateText.Text.Substring(0, mCoordinateText.Text.Length - 4) + "...";
                }
            }

            if (MeasureTextWidth(mResultCaseText) > half_width) {
                mResultCaseText.Text += "...";
                while (MeasureTextWidth(mResultCaseText) > (half_width * .95) && mResultCaseText.Text.Length >= 5) {
                    mResultCaseText.Text = mResultCaseText.Text.Substring(0, mResultCaseText.Text.Length - 4) + "...";
                }
            }

            width = this.ActualWidth - this.mGrid.Margin.Left - this.mGrid.Margin.Right;
            double title_width = width * .67;

            // Uses the same trimming as above, against 67% of the usable width.
            if (MeasureTextWidth(mProjectTitle) > title_width) {
                mProjectTitle.Text += "...";
                while (MeasureTextWidth(mProjectTitle) > (title_width * .95) && mProjectTitle.Text.Length >= 5) {
                    mProjectTitle.Text = mProjectTitle.Text.Substring(0, mProjectTitle.Text.Length - 4) + "...";
                }
            }

            width = this.ActualWidth - this.mGrid.Margin.Left - this.mGrid.Margin.Right;
            double name_width = width * .33;

            // Uses the same trimming as above, against 33% of the usable width.
            if (MeasureTextWidth(mEngineerName) > name_width) {
                mEngineerName.Text += "...";
                while (MeasureTextWidth(mEngineerName) > (name_width * .95) && mEngineerName.Text.Length >= 5) {
                    mEngineerName.Text = mEngineerName.Text.Substring(0, mEngineerName.Text.Length - 4) + "...";
                }
            }
        }

        /// <summary>
        /// Fills the plot with a single subset of data spread evenly along the X axis and sets up its appearance.
        /// </summary>
        /// <param name="plot"></param>
        /// <param name="Data"></param>
        /// <param name="XLabel"></param>
        /// <param name="YLabel"></param>
        /// <param name="MainTitle"></param>
        private void ConfigurePlot(Gigasoft.ProEssentials.PesgoWpf plot, double[] Data, string XLabel, string YLabel, string MainTitle) {
            // Resets the plot before its properties are set up again, so the method can be called
            // on a plot that is already configured.
            plot.PeFunction.Reinitialize();

            plot.PeConfigure.PrepareImages = true;
            plot.PePlot.Option.BarGlassEffect = true;
            plot.PePlot.Option.AreaBevelStyle = Gigasoft.ProEssentials.Enums.BevelStyle.MediumSmooth;
            plot.PePlot.Option.SplineBevelStyle = Gigasoft.ProEssentials.Enums.SplineBevelStyle.MediumSmooth;
            plot.PePlot.Option.PointGradientStyle = Gigasoft.ProEssentials.Enums.PlotGradientStyle.HorizontalAscentInverse;
            plot.PeColor.PointBorderColor = System.Windows.Media.Color.FromArgb(100, 0, 0, 0);
            plot.PePlot.Option.LineSymbolThickness = 3;
            plot.PePlot.Option.AreaBorder = 1;            // draw borders around Graphic Elements
            plot.PeUserInterface.Dialog.AllowSvgExport = true;
            plot.PeConfigure.PrepareImages = true;

            // Sets a single series with one point per array element. An empty array gives zero
            // points, and the loop below then writes nothing.
            plot.PeData.Subsets = 1;
            plot.PeData.Points = Data.Length;
            plot.PeData.NullDataValue = NullDataValue;
            plot.PeData.NullDataValueX = NullDataValue;
            plot.PePlot.Option.NullDataGaps = true;
            plot.PePlot.Option.LineGapThreshold = 0.0;

            for (int nSub = 0; nSub < 1; nSub++)
            {
                // X is spread linearly over the points. For example, with 5 points, DataMinX 0 and
                // DataRangeX 10, the X values are 0, 2.5, 5, 7.5 and 10. Values are narrowed to
                // float for the plot's data arrays.
                for (int nPoint = 0; nPoint < Data.Length; nPoint++)
                {
                    plot.PeData.Y[nSub, nPoint] = (float)Data[nPoint];
                    plot.PeData.X[nSub, nPoint] = (float)(DataMinX + DataRangeX * (nPoint / (double)(Data.Length - 1))); // linear edge to edge runs on X-axis
                }
            }

            plot.PePlot.DataShadows = Gigasoft.ProEssentials.Enums.DataShadows.Shadows;
            plot.PeUserInterface.Allow.FocalRect = false;
            plot.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.Both;
            plot.PeGrid.Style = Gigasoft.ProEssentials.Enums.GridStyle.Dot;
            plot.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.HorzAndVert;
            plot.PeUserInterface.Allow.ZoomStyle = Gigasoft.ProEssentials.Enums.ZoomStyle.FramedRect;
            plot.PeUserInterface.Scrollbar.MouseDraggingX = true;
            plot.PeUserInterface.Scrollbar.MouseDraggingY = true;

            plot.PeUserInterface.HotSpot.Data = true;          // display the data which has been double clicked

            // Configure Titles
            plot.PeString.MainTitle = MainTitle;
            plot.PeString.SubTitle = "";
            plot.PeString.YAxisLabel = YLabel;
            plot.PeString.XAxisLabel = XLabel;
            plot.PeString.SubsetLabels[0] = "";

            plot.PeColor.SubsetColors[0] = System.Windows.Media.Colors.DarkGray;
            plot.PeLegend.SubsetLineTypes[0] = Gigasoft.ProEssentials.Enums.LineType.MediumSolid;
            plot.PeLegend.SubsetPointTypes[0] = Gigasoft.ProEssentials.Enums.PointType.DotSolid;
            plot.PeLegend.SimplePoint = true;
            plot.PeLegend.SimpleLine = true;
            plot.PeLegend.Style = Gigasoft.ProEssentials.Enums.LegendStyle.OneLine;
            plot.PeGrid.Option.MultiAxisStyle = Gigasoft.ProEssentials.Enums.MultiAxisStyle.GroupAllAxes;
            plot.PePlot.Option.GradientBars = 8;
            plot.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.Shadows;               // Text and axis labels

            // Both the main title and the subtitle take their name and italic flag from the
            // subtitle font preference.
            if (mSubtitleFontPref.FontValue.Bold) plot.PeFont.MainTitle.Bold = true;
            else plot.PeFont.MainTitle.Bold = true;
            if (mSubtitleFontPref.FontValue.Italic) plot.PeFont.MainTitle.Italic = true;
            else plot.PeFont.MainTitle.Italic = false;
            plot.PeFont.MainTitle.Font = mSubtitleFontPref.FontValue.Name;

            if (mSubtitleFontPref.FontValue.Bold) plot.PeFont.SubTitle.Bold = true;
            else plot.PeFont.SubTitle.Bold = true;
            if (mSubtitleFontPref.FontValue.Italic) plot.PeFont.SubTitle.Italic = true;
            else plot.PeFont.SubTitle.Italic = false;
            plot.PeFont.SubTitle.Font = mSubtitleFontPref.FontValue.Name;

            if (mAxisTitlesFontPref.FontValue.Bold) plot.PeFont.Label.Bold = true;
            else plot.PeFont.Label.Bold = true;
            if (mAxisTitlesFontPref.FontValue.Italic) plot.PeFont.Label.Italic = true;
            else plot.PeFont.Label.Italic = false;
            plot.PeFont.Label.Font = mAxisTitlesFontPref.FontValue.Name;

            plot.PeData.AutoScaleData = false;

            plot.PePlot.Option.LineShadows = true;
            plot.FontSize = mSubtitleFontPref.FontValue.Size;
            plot.PeUserInterface.Scrollbar.ScrollingHorzZoom = true;
            plot.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.OneDecimal;
            plot.PeColor.BitmapGradientMode = false;
            plot.PeColor.QuickStyle = Gigasoft.ProEssentials.Enums.QuickStyle.LightShadow;
            // This assignment replaces the one a few lines above, so the plot shows no decimals.
            plot.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.NoDecimals;

            // grid in front of the graphs
            plot.PeGrid.InFront = true;

            plot.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.SplineArea;
            // This replaces the DataShadows value set earlier, so three-dimensional shadows are
            // the ones in effect.
            plot.PePlot.DataShadows = Gigasoft.ProEssentials.Enums.DataShadows.ThreeDimensional;

            plot.PeColor.Desk = DefaultBackgroundColor;

            // The plot's own DPI is set to 600, while the export dialog defaults to 300 DPI and
            // JPEG copied to the clipboard.
            plot.PeSpecial.DpiX = 600;
            plot.PeSpecial.DpiY = 600;
            plot.PeUserInterface.Dialog.ExportSizeDef = Gigasoft.ProEssentials.Enums.ExportSizeDef.NoSizeOrPixel;
            plot.PeUserInterface.Dialog.ExportTypeDef = Gigasoft.ProEssentials.Enums.ExportTypeDef.Jpeg;
            plot.PeUserInterface.Dialog.ExportDestDef = Gigasoft.ProEssentials.Enums.ExportDestDef.Clipboard;
            plot.PeUserInterface.Dialog.ExportUnitXDef = "inches";
            plot.PeUserInterface.Dialog.ExportUnitYDef = "inches";
            plot.PeUserInterface.Dialog.ExportImageDpi = 300;

            plot.PeConfigure.RenderEngine = Gigasoft.ProEssentials.Enums.RenderEngine.GdiPlus;
            plot.PeConfigure.AntiAliasGraphics = true;    // draw the lines and colors using antialias
            plot.PeConfigure.AntiAliasText = true;    // draw the text(strings) using antialias

            plot.PeFunction.Reinitialize(); // re-initialize graph with new string titles, axis titles, etc.
            plot.PeFunction.ReinitializeResetImage();

            plot.Visibility = Visibility.Visible;
            plot.Invalidate();
        }

        /// <summary>
        /// Shows or collapses mPlot2. Collapsed removes the plot from layout, and UpdateLayout then
        /// reflows the remaining plots at once. The cast to bool expects the check box to be
        /// checked or unchecked; a null IsChecked would throw.
        /// </summary>
        private void MxCheckBoxClick(object sender, RoutedEventArgs e) {
            bool? bmx = mMxCheckBox.IsChecked;
            if ((bool)bmx) {
                mPlot2.Visibility = Visibility.Visible;
            } else {
                mPlot2.Visibility = Visibility.Collapsed;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Shows or collapses mPlot4, with the same layout handling as above.
        /// </summary>
        private void MyCheckBoxClick(object sender, RoutedEventArgs e) {
            bool? bmy = mMyCheckBox.IsChecked;
            if ((bool)bmy) {
                mPlot4.Visibility = Visibility.Visible;
            } else {
                mPlot4.Visibility = Visibility.Collapsed;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Shows or collapses mPlot5, with the same layout handling as above.
        /// </summary>
        private void MxyCheckBoxClick(object sender, RoutedEventArgs e) {
            bool? bmxy = mMxyCheckBox.IsChecked;
            if ((bool)bmxy) {
                mPlot5.Visibility = Visibility.Visible;
            } else {
                mPlot5.Visibility = Visibility.Collapsed;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Shows or collapses mPlot1, with the same layout handling as above.
        /// </summary>
        private void VxCheckBoxClick(object sender, RoutedEventArgs e) {
            bool? vx = mVxCheckBox.IsChecked;
            if ((bool)vx) {
                mPlot1.Visibility = Visibility.Visible;
            } else {
                mPlot1.Visibility = Visibility.Collapsed;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Shows or collapses mPlot3, with the same layout handling as above.
        /// </summary>
        private void VyCheckBoxClick(object sender, RoutedEventArgs e) {
            bool? vy = mVyCheckBox.IsChecked;
            if ((bool)vy) {
                mPlot3.Visibility = Visibility.Visible;
            } else {
                mPlot3.Visibility = Visibility.Collapsed;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Shows or collapses mPlot6, with the same layout handling as above.
        /// </summary>
        private void BearingCheckBoxClick(object sender, RoutedEventArgs e) {
            bool? bearing = mBearingCheckBox.IsChecked;
            if ((bool)bearing) {
                mPlot6.Visibility = Visibility.Visible;
            } else {
                mPlot6.Visibility = Visibility.Collapsed;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Measures the block's current text in its own typeface and size under the current UI
        /// culture, at 1.0 pixels per DIP. The result is in device-independent units, the same
        /// units as ActualWidth.
        /// </summary>
        private double MeasureTextWidth(TextBlock tb) {
            FormattedText ft = new FormattedText(tb.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, Brushes.Black, 1.00);
            return ft.Width;
        }

        /// <summary>
        /// Builds formatted text under the en-US culture, using only a typeface name with default
        /// style, weight and stretch.
        /// </summary>
        private FormattedText GetFormattedText(string text, string typefacename, double emSize) {
            return new FormattedText(text, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(typefacename), emSize, Brushes.Black, 1.00);
        }

        private void CloseClick(object sender, RoutedEventArgs e) {
            Close();
        }

        public System.Windows.Media.Imaging.RenderTargetBitmap PlotAreaBitmap {
            get {
                // The buttons are hidden rather than collapsed, so they keep their space, and they
                // are made visible again after rendering.
                mPrintButton.Visibility = Visibility.Hidden;
                mCopyButton.Visibility = Visibility.Hidden;
                mCloseButton.Visibility = Visibility.Hidden;
                // The bitmap is the window width minus the grid's side margins by the grid height
                // minus its top margin, at 96 DPI. The casts truncate to whole pixels, and any
                // part of the rendered window beyond that size is cut off.
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)(this.ActualWidth - mGrid.Margin.Right - mGrid.Margin.Left), (int)(mGrid.ActualHeight - mGrid.Margin.Top), 96, 96, PixelFormats.Pbgra32);
                rtb.Render(this);
                mPrintButton.Visibility = Visibility.Visible;
                mCopyButton.Visibility = Visibility.Visible;
                mCloseButton.Visibility = Visibility.Visible;
                return rtb;
            }
        }

        private void CopyButtonClick(object sender, RoutedEventArgs e) {
            try {
                // Any exception from clearing or setting the clipboard is discarded, so a failed
                // copy gives no message.
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetImage(PlotAreaBitmap);
            } catch { /* do nothing */ }
        }

        private void PrintButtonClick(object sender, RoutedEventArgs e) {
            // A new bitmap is rendered on each click and handed to the callback; what happens to
            // it is decided by whoever set ParentImageCopy.
            ParentImageCopy(PlotAreaBitmap);
        }
    }
}
