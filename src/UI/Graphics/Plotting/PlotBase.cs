using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;

namespace IXRARIX.UI.Graphics.Plotting
{
    /// <summary>
    /// The base of the result graphs (member, node and influence-line graphs): a view holding one
    /// chart. A graph is built in steps from <see cref="SetupGraph"/>: <see cref="ClearGraphData"/>,
    /// <see cref="SetTitles"/>, <see cref="SetupGraphCounts"/>, <see cref="SetXAnnotations"/>,
    /// <see cref="SetDataPoints"/> (data set 0 holds the X values, data sets 1 and up one curve each)
    /// and finally <see cref="ChangeGraph"/>, which hands everything to the chart.
    /// </summary>
    public abstract class PlotBase : UserControl
    {
        /// <summary>
        /// The most curves one graph shows.
        /// </summary>
        public const int MAX_SUBGRAPH_COUNT = 6;

        private static readonly Color[] mSubsetColors =
        {
            Colors.Blue, Colors.Red, Colors.Green, Colors.DarkOrange, Colors.Purple, Colors.Teal
        };

        /// <summary>The font of the main title and subtitles.</summary>
        protected FontPreference mTitleFont;

        /// <summary>The font of the axis labels and annotations.</summary>
        protected FontPreference mPlotDataFont;

        /// <summary>
        /// False when the graphed members' local axes do not all point the same way, so that local
        /// results may change sign from one member to the next; the graph then says so.
        /// </summary>
        protected bool mHasConsistentLocalAxes = true;

        private readonly PesgoWpf mChart;

        private int mGraphCount;
        private int mPointCount;
        private bool mHasHiddenResults;
        private double[] mX;
        private double[][] mY;
        private string[] mSubsetLabels;
        private ETUnit[] mSubsetUnits;
        private string mXAxisLabel = "";
        private readonly SortedDictionary<int, KeyValuePair<double, string>> mXAnnotations = new SortedDictionary<int, KeyValuePair<double, string>>();
        private int mAnnotationCount;
        private string mMainTitle = "";
        private string[] mSubtitles = new string[0];

        private bool mAnnotations = true;
        private bool mDataPoints = true;
        private GridStyle mGridLines = GridStyle.Dot;
        private DataShadows mShadows = DataShadows.Shadows;

        protected PlotBase()
        {
            mChart = new PesgoWpf();
            Content = mChart;
        }

        /// <summary>
        /// The name of the kind of graph shown (e.g. the member graph's plot style).
        /// </summary>
        public abstract string PlotStyle { get; }

        /// <summary>
        /// Builds the graph from the filter; with a file name the graph is also saved as an image of
        /// the given size (0 takes the view's size).
        /// </summary>
        public abstract void SetupGraph(object filter, string fileName = null, int width = 0, int height = 0);

        /// <summary>
        /// Shows the graph in the print preview, or prints it at once when justPrint is set.
        /// </summary>
        public abstract void PrintPreview(bool justPrint = false);

        /// <summary>
        /// Hands this view to the window's print preview, which captures and shows or prints it.
        /// </summary>
        protected void PrintPreview(Action<UserControl, bool> showPreview, bool justPrint)
        {
            showPreview?.Invoke(this, justPrint);
        }

        /// <summary>
        /// Prints the graph without showing the preview.
        /// </summary>
        public void Print()
        {
            PrintPreview(true);
        }

        /// <summary>Whether key data points (each curve's largest and smallest value) are labeled.</summary>
        public bool Annotations
        {
            get { return mAnnotations; }
            set
            {
                mAnnotations = value;
                Redraw();
            }
        }

        /// <summary>Whether each data point is drawn with a symbol.</summary>
        public bool DataPoints
        {
            get { return mDataPoints; }
            set
            {
                mDataPoints = value;
                Redraw();
            }
        }

        /// <summary>The style of the grid lines.</summary>
        public GridStyle GridLines
        {
            get { return mGridLines; }
            set
            {
                mGridLines = value;
                Redraw();
            }
        }

        /// <summary>The shadows of the plotted curves.</summary>
        public DataShadows Shadows
        {
            get { return mShadows; }
            set
            {
                mShadows = value;
                Redraw();
            }
        }

        /// <summary>
        /// Opens the chart's own dialog for titles, labels, grid lines and shadows; what the user
        /// accepts stays on the graph.
        /// </summary>
        public void DoCustomizeDialog()
        {
            if (mChart.PeFunction.ShowCustomizeDialog())
            {
                mMainTitle = mChart.PeString.MainTitle;
                mXAxisLabel = mChart.PeString.XAxisLabel;
                mGridLines = mChart.PeGrid.Style;
                mShadows = mChart.PePlot.DataShadows;
                mChart.PeFunction.ReinitializeResetImage();
            }
        }

        /// <summary>
        /// Puts an image of the graph on the clipboard.
        /// </summary>
        public void CopyToClipboard()
        {
            BitmapSource image = RenderImage(0, 0);
            if (image != null)
                Clipboard.SetImage(image);
        }

        /// <summary>
        /// Forgets the data, titles and annotations of the last graph.
        /// </summary>
        protected void ClearGraphData()
        {
            mGraphCount = 0;
            mPointCount = 0;
            mHasHiddenResults = false;
            mX = null;
            mY = null;
            mSubsetLabels = null;
            mSubsetUnits = null;
            mXAxisLabel = "";
            mXAnnotations.Clear();
            mAnnotationCount = 0;
            mMainTitle = "";
            mSubtitles = new string[0];
            mHasConsistentLocalAxes = true;

            mChart.PeData.Subsets = 0;
            mChart.PeData.Points = 0;
            mChart.PeData.X.Clear();
            mChart.PeData.Y.Clear();
            mChart.PeString.SubsetLabels.Clear();
            mChart.PeAnnotation.Line.XAxis.Clear();
            mChart.PeAnnotation.Line.XAxisText.Clear();
            mChart.PeAnnotation.Graph.X.Clear();
            mChart.PeAnnotation.Graph.Y.Clear();
            mChart.PeAnnotation.Graph.Text.Clear();
        }

        /// <summary>
        /// Makes room for graphCount curves of pointCount points each and plotPoints marks
        /// along the X axis. With hidden results each curve holds a second run of pointCount values
        /// (the other half of an envelope), drawn back along the X axis so that the curve closes.
        /// False when the counts cannot be graphed (no curve or point, or more than
        /// <see cref="MAX_SUBGRAPH_COUNT"/> curves).
        /// </summary>
        protected bool SetupGraphCounts(int graphCount, int pointCount, int plotPoints, bool hasHiddenResults = false)
        {
            if (graphCount < 1 || graphCount > MAX_SUBGRAPH_COUNT || pointCount < 1)
                return false;

            mGraphCount = graphCount;
            mPointCount = pointCount;
            mAnnotationCount = Math.Max(0, plotPoints);
            mHasHiddenResults = hasHiddenResults;
            mX = new double[pointCount];
            mY = new double[graphCount][];
            mSubsetLabels = new string[graphCount];
            mSubsetUnits = new ETUnit[graphCount];
            for (int i = 0; i < graphCount; i++)
            {
                mY[i] = new double[hasHiddenResults ? 2 * pointCount : pointCount];
                mSubsetLabels[i] = "";
                mSubsetUnits[i] = ETUnit.UNITLESS_UNIT;
            }
            return true;
        }

        /// <summary>
        /// Marks the X axis at xValue (in display units) with the text; locationIndex runs from 1 to
        /// the annotation count given to <see cref="SetupGraphCounts"/>, a later call for the same
        /// index replacing the earlier one.
        /// </summary>
        protected void SetXAnnotations(int locationIndex, double xValue, string annotationString)
        {
            if (locationIndex < 1 || locationIndex > mAnnotationCount)
                return;
            mXAnnotations[locationIndex] = new KeyValuePair<double, string>(xValue, annotationString ?? "");
        }

        /// <summary>
        /// Sets the values (in display units) of a data set: set 0 is the X axis, set n the n-th
        /// curve. The label and the unit name make the axis label (X) or the curve's legend entry.
        /// Values beyond the space made by <see cref="SetupGraphCounts"/> are ignored.
        /// </summary>
        protected void SetDataPoints(int dataSet, double[] values, string label, ETUnit unit)
        {
            if (values == null || mX == null)
                return;
            string text = WithUnit((label ?? "").Trim(), unit);
            if (dataSet == 0)
            {
                Array.Copy(values, mX, Math.Min(values.Length, mX.Length));
                mXAxisLabel = text;
            }
            else if (dataSet <= mGraphCount)
            {
                double[] y = mY[dataSet - 1];
                Array.Copy(values, y, Math.Min(values.Length, y.Length));
                mSubsetLabels[dataSet - 1] = text;
                mSubsetUnits[dataSet - 1] = unit;
            }
        }

        /// <summary>
        /// Sets the main title and the first lineCount subtitle lines. A line may hold a left and a
        /// right part split by "||".
        /// </summary>
        protected void SetTitles(string mainTitle, string[] subtitles, int lineCount)
        {
            mMainTitle = mainTitle ?? "";
            mSubtitles = (subtitles ?? new string[0]).Take(Math.Max(0, lineCount)).Select(s => s ?? "").ToArray();
        }

        /// <summary>
        /// Hands the graph built so far to the chart and redraws it; with a file name the graph is
        /// also saved there as an image of width × height pixels (0 takes the view's size), as PNG,
        /// BMP or (for any other extension) JPEG.
        /// </summary>
        protected void ChangeGraph(string fileName, int width, int height)
        {
            ApplyToChart();
            mChart.PeFunction.ReinitializeResetImage();

            if (!string.IsNullOrEmpty(fileName))
            {
                BitmapSource image = RenderImage(width, height);
                if (image == null)
                    return;
                BitmapEncoder encoder;
                switch (Path.GetExtension(fileName).ToLowerInvariant())
                {
                    case ".png": encoder = new PngBitmapEncoder(); break;
                    case ".bmp": encoder = new BmpBitmapEncoder(); break;
                    default: encoder = new JpegBitmapEncoder(); break;
                }
                encoder.Frames.Add(BitmapFrame.Create(image));
                using (FileStream stream = File.Create(fileName))
                {
                    encoder.Save(stream);
                }
            }
        }

        private void Redraw()
        {
            ApplyToChart();
            mChart.PeFunction.ReinitializeResetImage();
        }

        private void ApplyToChart()
        {
            int points = mHasHiddenResults ? 2 * mPointCount : mPointCount;
            mChart.PeData.Subsets = mGraphCount;
            mChart.PeData.Points = points;
            mChart.PeData.AutoScaleData = false;
            for (int s = 0; s < mGraphCount; s++)
            {
                for (int p = 0; p < mPointCount; p++)
                {
                    mChart.PeData.X[s, p] = (float)mX[p];
                    mChart.PeData.Y[s, p] = (float)mY[s][p];
                    if (mHasHiddenResults)
                    {
                        // The second run is drawn backwards, so the curve returns along the
                        // axis and closes the envelope.
                        int back = 2 * mPointCount - 1 - p;
                        mChart.PeData.X[s, back] = (float)mX[p];
                        mChart.PeData.Y[s, back] = (float)mY[s][mPointCount + p];
                    }
                }
                mChart.PeString.SubsetLabels[s] = mSubsetLabels[s];
                mChart.PeColor.SubsetColors[s] = mSubsetColors[s % mSubsetColors.Length];
                mChart.PeLegend.SubsetLineTypes[s] = LineType.MediumSolid;
                mChart.PeLegend.SubsetPointTypes[s] = PointType.DotSolid;
            }

            mChart.PeString.MainTitle = mMainTitle;
            var subtitles = mSubtitles.ToList();
            if (!mHasConsistentLocalAxes)
                subtitles.Add(" The local axes of the graphed members are not consistent: local results may change sign between members.");
            mChart.PeString.SubTitle = string.Join("\n", subtitles);
            mChart.PeString.XAxisLabel = mXAxisLabel;
            mChart.PeString.YAxisLabel = mSubsetUnits == null ? "" : string.Join(", ", mSubsetUnits.Take(mGraphCount)
                .Select(u => Unit.showUnit(u)).Where(n => !string.IsNullOrEmpty(n)).Distinct());

            mChart.PeGrid.LineControl = GridLineControl.Both;
            mChart.PeGrid.Style = mGridLines;
            mChart.PePlot.DataShadows = mShadows;
            mChart.PePlot.Method = mDataPoints ? SGraphPlottingMethod.PointsPlusLine : SGraphPlottingMethod.Line;
            mChart.PeLegend.Style = LegendStyle.OneLine;
            mChart.PeUserInterface.Allow.Zooming = AllowZooming.HorzAndVert;
            mChart.PeUserInterface.Allow.ZoomStyle = ZoomStyle.FramedRect;

            ApplyFont(mChart.PeFont.MainTitle, mTitleFont);
            ApplyFont(mChart.PeFont.SubTitle, mTitleFont);
            ApplyFont(mChart.PeFont.Label, mPlotDataFont);

            ApplyAnnotations();
        }

        private void ApplyAnnotations()
        {
            PeAnnotation annotation = mChart.PeAnnotation;
            annotation.Show = mAnnotations;
            annotation.Line.XAxis.Clear();
            annotation.Line.XAxisText.Clear();
            annotation.Graph.X.Clear();
            annotation.Graph.Y.Clear();
            annotation.Graph.Text.Clear();

            int index = 0;
            foreach (var mark in mXAnnotations.Values)
            {
                annotation.Line.XAxis[index] = mark.Key;
                annotation.Line.XAxisText[index] = mark.Value;
                index++;
            }

            // Each curve's largest and smallest values are labeled with their value and unit.
            int label = 0;
            for (int s = 0; s < mGraphCount; s++)
            {
                double[] y = mY[s];
                if (y.Length == 0)
                    continue;
                int max = 0, min = 0;
                for (int p = 1; p < y.Length; p++)
                {
                    if (y[p] > y[max]) max = p;
                    if (y[p] < y[min]) min = p;
                }
                foreach (int p in max == min ? new[] { max } : new[] { max, min })
                {
                    annotation.Graph.X[label] = mX[p % mPointCount];
                    annotation.Graph.Y[label] = y[p];
                    annotation.Graph.Text[label] = WithUnitValue(y[p], mSubsetUnits[s]);
                    label++;
                }
            }
        }

        private static void ApplyFont(PeFontItem item, FontPreference font)
        {
            if (font == null)
                return;
            item.Font = font.FontValue.Name;
            item.Bold = font.FontValue.Bold;
            item.Italic = font.FontValue.Italic;
        }

        private static string WithUnit(string label, ETUnit unit)
        {
            string name = Unit.showUnit(unit);
            return string.IsNullOrEmpty(name) ? label : label + " (" + name + ")";
        }

        private static string WithUnitValue(double value, ETUnit unit)
        {
            string name = Unit.showUnit(unit);
            string text = value.ToString("G4");
            return string.IsNullOrEmpty(name) ? text : text + " " + name;
        }

        private BitmapSource RenderImage(int width, int height)
        {
            int w = width > 0 ? width : (int)Math.Ceiling(ActualWidth);
            int h = height > 0 ? height : (int)Math.Ceiling(ActualHeight);
            if (w < 1 || h < 1)
            {
                w = 800;
                h = 600;
            }
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, w, h));
                dc.DrawRectangle(new VisualBrush(mChart) { Stretch = Stretch.Fill }, null, new Rect(0, 0, w, h));
            }
            var bitmap = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
    }
}
