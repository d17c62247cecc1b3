/*
 * Builds an influence-line plot for the moving load case whose name matches the parent of the
 * currently visible result case. SetupGraph checks the filter and the global result state, clears
 * old data, and sets the titles. It then fills series 0 with cumulative offsets along the chained
 * members, and series 1 to n with the filter's current results scaled by their unit factors.
 * Finally ChangeGraph draws the graph. The titles come from the project, the licensee information
 * and the current date and time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Units;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Plotting;
using System.Drawing.Printing;
using System.Windows.Controls;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Licensing;
using IXRARIX.VisualAnalysis;

namespace IXRARIX.VisualAnalysis.Graphics
{
    using Management;
    using Data;
    using Data.Loads;
    using global::IXRARIX.VisualAnalysis.Data.Structure;
    using global::IXRARIX.VisualAnalysis.Data.Results;

    /// <summary>
    /// Plot graph for Influence Line
    /// </summary>
    public class InfluenceDiagram : PlotBase
    {
        #region Constructors
        public InfluenceDiagram()
        {
            this.mTitleFont = VAPreferences.PlotFont;
            this.mPlotDataFont = VAPreferences.PlotDataFont;
        }
        #endregion

        #region Properties
        override public string PlotStyle => VAInfluenceLineFilter.Filter.PlotStyleName;
        #endregion

        #region Methods
        /// <summary>
        ///See PlotBase::PrintPreview for more documentation
        /// </summary>
        override public void PrintPreview(bool justPrint = false)
        {
            PrintPreview( ((MainWindow)System.Windows.Application.Current.MainWindow).SwitchToPrintPreview, justPrint);
        }

        override public void SetupGraph(object objFilter, string fileName = null, int width = 0, int height = 0)
        {
            // Any other filter type returns at once, so the previous graph data is left untouched.
            if (objFilter == null || !(objFilter is VAInfluenceLineFilter))
            {
                return;
            }
            VAInfluenceLineFilter filter = (VAInfluenceLineFilter)objFilter;

            if (VAResultFilter.Filter.VisibleResultCase == null)
            {
                return;
            }
            //Abort if can't get the needed info
            if (VAResultFilter.Filter.VisibleResultCase.Parent == null) { return; }
            // The moving load case is found by name equality with the visible result case's
            // parent. When nothing matches, the method returns before ClearGraphData, so the old
            // plot stays.
            var movingLoadCase = VA.Controller.Project.LoadManager.MovingLoadCases
                .FirstOrDefault(mc => mc.Name == VAResultFilter.Filter.VisibleResultCase.Parent.Name);
            if (movingLoadCase == null) { return; }
            InfluenceDiagramInformation info = filter.GraphInformation;
            if (info == null) { return; }
            int numberPlots = filter.CurrentResults.Count;
            if (numberPlots <= 0) { return; }

            //Clear any old data
            ClearGraphData();


            //Set up Titles
            InitTitles(info.Name, movingLoadCase.Name);

            //If there are no plot data we must give at least an empty plot, no more initialization
            if (info.Members.Count < 1) { return; }

            int numberPoints = info.ResultPoints;

            // When the counts are rejected, the titles set above remain but no data series are
            // created.
            if (!SetupGraphCounts(numberPlots, numberPoints, 2))
            {
                return;
            }
            //Setup X-axis 
            double length = filter.GraphInformation.Length;
            String label = filter.GraphInformation.Node1.Name;
            this.SetXAnnotations(1, 0.0, label);
            label = filter.GraphInformation.Node2.Name;
            // The first annotation sits at 0 for Node1, and the second at the total length in
            // large length units for Node2, so the axis runs from one end node to the other.
            this.SetXAnnotations(2, ETUnit.LENGTH_LARGE_UNIT.unitFactor() * length, label);

            // Get positions
            double[] pos = new double[numberPoints];
            double currentOffset = 0;
            int plotIndex = 0;
            foreach (Member m in info.Members)
            {
                List<ResultCase> cases = info.ResultCases(m);
                double mLength = m.Length;
                for (int index = 0; index < cases.Count; index++)
                {
                    // Result cases are spread evenly from each member's start to its end, shifted
                    // by the lengths of the earlier members. For example, members of length 10 and
                    // 5 with 3 cases each give 0, 5, 10, 10, 12.5, 15 before unit scaling.
                    // plotIndex runs across all members, so the total case count must not exceed
                    // ResultPoints.
                    pos[plotIndex] = ETUnit.LENGTH_LARGE_UNIT.unitFactor() * (((double)index) / (cases.Count - 1) * mLength + currentOffset);
                    plotIndex++;
                }
                currentOffset += mLength;
            }
            this.SetDataPoints(0, pos, "Offset", ETUnit.LENGTH_LARGE_UNIT);

            // Set plots
            double[] rr = new double[numberPoints];

            // Loop over desired numbers of plot
            for (int index = 0; index < numberPlots; index++)
            {
                ETUnit dataUnit = ETUnit.UNITLESS_UNIT;
                // rr is one buffer reused for every plot; only the first plotData.Length entries
                // are overwritten on each pass.
                double[] plotData = filter.GetResults(filter.CurrentResults[index], out dataUnit);
                double eqFactor = dataUnit.unitFactor();
                for (int i = 0; i < plotData.Length; i++)
                {
                    rr[i] = plotData[i] * eqFactor;
                }
                // The series index is shifted by one because series 0 holds the offsets.
                SetDataPoints(index + 1, rr, filter.CurrentResults[index], dataUnit);
            }
            mHasConsistentLocalAxes = filter.GraphInformation.HasConsistentLocalAxes;
            ChangeGraph(fileName, width, height);
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Each title line joins a project or load text with a licensee or date text using a "||"
        /// separator. The fifth entry stays empty.
        /// </summary>
        private void InitTitles(String graphInformationName, String lcName)
        {
            // Set Titles
            String[] titles = { "", "", "", "", "" };

            DateTime dt = DateTime.Now;

            String title = VA.Controller.SmartProjectTitle;
            titles[0] = VA.Controller.FullFileNameAndPath.ShortenPathname(75);
            titles[1] = " " + title + "||" + LicenseeInformation.Company;
            titles[2] = " Loaded Member(s): " + graphInformationName + "||" + LicenseeInformation.Engineer;
            titles[3] = " Load Case: " + lcName + "||" + dt.ToShortDateString() + " - " + dt.ToShortTimeString();

            SetTitles(title, titles, 5);
        }
        #endregion
    }
}
