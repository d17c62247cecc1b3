/*
 * Plots a node's time-history results against time. SetupGraph checks the filter and the visible
 * result case, fills the filter's quantity list if it is empty, and sets the titles. It then
 * collects every time-history result case that shares the visible case's parent run. X is built
 * from the step count and step size, each chosen quantity becomes one Y data set from the filter's
 * GetResults over those cases, and ChangeGraph draws.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics.Plotting;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class NodeView : PlotBase
	{
		private ResultCase mpResultCase;
		/// <summary>
		/// PlotStyle reports this value. It stays "Undefined" until SetupGraph passes its first
		/// checks, and is later taken from the member graph filter's style name.
		/// </summary>
		private string mPlotStyle;

		public NodeView()
		{
            mPlotStyle = "Undefined";
			mpResultCase = null;
			this.mTitleFont = VAPreferences.PlotFont;
			this.mPlotDataFont = VAPreferences.PlotDataFont;
		}

		public override string PlotStyle
		{
			get { return(mPlotStyle); }
		}

		public override void PrintPreview(bool justPrint = false)
        {
            PrintPreview(((MainWindow)Application.Current.MainWindow).SwitchToPrintPreview, justPrint);
        }

        public override void SetupGraph(object objfilter, string fileName = null, int width = 0, int height = 0)
		{
			if (objfilter == null || (objfilter as VANodeGraphFilter) == null)
				return;

            mpResultCase = VAResultFilter.Filter.VisibleResultCase;
            VANodeGraphFilter filter = (VANodeGraphFilter)objfilter;

            if (!VA.Controller.IsProjectOpen || mpResultCase == null || mpResultCase.NodeResults == null || mpResultCase.NodeResults.Count() < 1)
                return;

			mPlotStyle = "NodeView";

            //First, find the selected rows
            var selER = mpResultCase.NodeResults.Where(d => d.IsSelected).ToList();

            if (selER == null || selER.Count <1)
			{
				selER = new List<NodeResult>();
                selER.Add(mpResultCase.NodeResults.First());  //Small Hack - For Graphing we need a result - if none are selected use the first one
				
            }
            if (selER.Count() < 1)
                return;

            VAResultFilter vmf = VAResultFilter.Filter;
            int numGraphs = filter.CurrentResults.Count;
            // When no quantities are chosen, the filter's node plot setup is tried once before
            // giving up.
            if (numGraphs <= 0)
            {
                filter.SetupNodePlotFilter();
                numGraphs = filter.CurrentResults.Count;
                if (numGraphs <= 0)
                    return;
            }


			if ( string.IsNullOrWhiteSpace(filter.NodeName) )
                return;

			mPlotStyle = VAMemberGraphFilter.Filter.PlotStyleName;

            ClearGraphData();

			InitTitles(filter);

			//Gather data

			TimeHistoryResultCase thrc = vmf.VisibleResultCase as TimeHistoryResultCase;
			// Only a time-history case can be plotted here. Any other visible case stops setup
			// after the graph data has been cleared and the titles set.
			if (thrc == null)
				return;

			TimeHistoryCase thc = thrc.Parent as TimeHistoryCase;
			if (thc == null)
				return;

			// Every project result that is a time-history result case with the same parent run is
			// passed to GetResults for the Y values.
			var results = VA.Controller.Project.Results.Select(r => r as TimeHistoryResultCase).Where(r => r != null && r.Parent == thc).ToList();
			if (results.Count < 1)
				return;

			int numberPoints = (int)thc.TimeSteps;

			//Setup the graph counts which actually creates the arrays and data holdings
			bool success = SetupGraphCounts(numGraphs, numberPoints, 2, false);
			if (!success)
			{
				return;
			}
			SetXAnnotations(locationIndex: 1, xValue: 0.0f, annotationString: "Start");
			// The end annotation sits at TimeSteps × TimeStepSize. For example, 4 steps of 0.5
			// give 2.0.
			SetXAnnotations(locationIndex: 2, xValue: thc.TimeSteps * thc.TimeStepSize, annotationString: "End");

			//Get X/SetX
			double[] tVals = new double[numberPoints];

			// Time starts at 0 and grows by one step size per point. For example, 4 steps of 0.5
			// give 0, 0.5, 1.0, 1.5.
			double curTime = 0.0;
			for (int i = 0; i < numberPoints; ++i)
			{
				tVals[i] = curTime;
				curTime += thc.TimeStepSize;
			}

			SetDataPoints(0, tVals, "Time", ETUnit.TIME_UNIT);

			// One buffer is refilled for each quantity and stored as set iGraphDataSet + 1,
			// because set 0 is time. Each label is the short quantity name followed by a newline.
			double[] plotValues = new double[numberPoints];

			int iNumberPlots = filter.CurrentResults.Count;
			for (int iGraphDataSet = 0; iGraphDataSet < iNumberPlots; iGraphDataSet++)
			{
				ETUnit units = ETUnit.UNITLESS_UNIT;
				// GetResults also reports the quantity's units, and their factor scales each of
				// the TimeSteps values.
				var vT = filter.GetResults(results, filter.CurrentResults[iGraphDataSet], out units);

				double unitfactor = Unit.unitFactor(units);
				for (int i = 0; i < thc.TimeSteps; ++i)
				{
					plotValues[i] = vT[i] * unitfactor;
				}
				SetDataPoints(iGraphDataSet + 1, plotValues, filter.ShortCurrentResults[iGraphDataSet] + "\n", units);
			}
			ChangeGraph(fileName, width, height);
		}

		/// <summary>
		/// Uses the same layout as the member plot titles but names the node. With a visible case
		/// there are five lines, otherwise two: the path, and the node with the project title.
		/// </summary>
		private void InitTitles(VANodeGraphFilter filter)
		{
            string[] sSubtitles = { "", "", "", "", "" };
			DateTime cTodaysDate = System.DateTime.Now;
			string sSmartTitle = VA.Controller.SmartProjectTitle;

            sSubtitles[0] = StringHelpers.ShortenPathname(VA.Controller.FullFileNameAndPath, 75);
			int	iTotalLines;
            if (VAResultFilter.Filter.VisibleResultCase != null)
            {
                sSubtitles[1] = (" " + sSmartTitle + "||" + Core.Licensing.LicenseeInformation.Company);
                sSubtitles[2] = (" Node: " + filter.NodeName + "||" + Core.Licensing.LicenseeInformation.Engineer);
                sSubtitles[3] = (" Load Case: " + VAResultFilter.Filter.VisibleResultCase.FullName
                   + "||" + cTodaysDate.ToShortDateString() + " - " + cTodaysDate.ToShortTimeString());
				iTotalLines = 5;
            }
            else
            {
                iTotalLines = 2;
                sSubtitles[1] = ("  Node: " + filter.NodeName + "||" + sSmartTitle);
            }

			SetTitles(sSmartTitle, sSubtitles, iTotalLines);
        }
	}
}
