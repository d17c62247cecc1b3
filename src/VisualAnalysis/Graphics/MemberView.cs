/*
 * Plots chosen result quantities along a chain of members against cumulative offset. SetupGraph
 * resolves the visible result case and keeps only the results of members in the filter's graph
 * member, in that member list's order. It counts their locations and, for an envelope case, also
 * gathers results from the case whose name differs only by "High Extreme"/"Low Extreme".
 * SetupGraphCounts must succeed before SetupX and SetupY fill the X data and the unit-scaled Y
 * data, and ChangeGraph then draws.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class MemberView : PlotBase
	{
		private ResultCase mpResultCase;


		public MemberView()
		{
			mpResultCase = null;
			this.mTitleFont = VAPreferences.PlotFont;
			this.mPlotDataFont = VAPreferences.PlotDataFont;					
		}

		public override string PlotStyle
		{
			get
			{
				return (VAMemberGraphFilter.Filter.PlotStyleName);
			}
		}

		public override void PrintPreview(bool justPrint = false)
		{
			base.PrintPreview(((MainWindow)System.Windows.Application.Current.MainWindow).SwitchToPrintPreview, justPrint);
		}

		public override void SetupGraph(object filterObject, string fileName = null, int width = 0, int height = 0)
		{
			try
			{
				if (!VA.Controller.IsProjectOpen)
					return;

				VAMemberGraphFilter filter = filterObject as VAMemberGraphFilter;
				if (filter == null)
					return;

				var vmf = VAResultFilter.Filter;
				// The result cases are re-initialized when none is visible, or when the visible
				// case is no longer among the project's results, but only while the project has
				// any results.
				if (vmf.VisibleResultCase == null && VA.Controller.Project.Results.Any())
					vmf.InitializeResultCases();
				if (vmf.VisibleResultCase != null && VA.Controller.Project.Results.Any() && !VA.Controller.Project.Results.Contains(vmf.VisibleResultCase))
					vmf.InitializeResultCases();
				mpResultCase = vmf.VisibleResultCase;

				if (mpResultCase == null || mpResultCase.MemberResults == null || !mpResultCase.MemberResults.Any())
					return;

				var selErs = mpResultCase.MemberResults.Where(d => d.IsSelected).ToList();

				if (!selErs.Any())
				{
					selErs = new List<MemberResult>();
					selErs.Add(mpResultCase.MemberResults.First());  //Small Hack - For Graphing we need a result - if none are selected use the first one
				}

				if (!selErs.Any())
					return;

				ResultCase currCase = vmf.VisibleResultCase;
				int numGraphs = filter.CurrentResults.Count;
				if (numGraphs <= 0)
					return;

				System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

				ClearGraphData();

				InitTitles(filter);

				//Determine if any selected members are in filter, only graph those that are
				var filteredErs = new List<MemberResult>();
				// Member order here sets the order of points along X. Members with no result in
				// the current case are skipped.
				foreach (Member m in filter.GraphMember.Members)
				{
					var er= currCase.MemberResults.FirstOrDefault(r => r.ModelObject.ID == m.ID);
					if (er != null)
						filteredErs.Add(er);
				}
				if (filteredErs.Count< 1)
					return;

				//How many points need to be graphed - total up results from the selected members
				int numberPoints = 0;
				// This is the total number of points across the chain. For example, members with 3
				// and 5 locations give 8.
				foreach (MemberResult er in filteredErs)
					numberPoints += er.Locations;

				//Determine if the current result case is an envelope and if the matching pos/neg component case can be found
				// If so, retrieve the results from that case and draw using a descending line
				var pairedER = default(List<MemberResult>);
				if (vmf.VisibleResultCase.ResultCaseType == ResultCaseType.Envelope)
				{
					var rc = FindEnvelopePair(currCase);
					if (rc != null)
					{
						pairedER = new List<MemberResult>();
						foreach (Member m in filter.GraphMember.Members)
						{
							var er = rc.MemberResults.FirstOrDefault(r => r.ModelObject.ID == m.ID);
							if (er != null)
								pairedER.Add(er);
						}
					}
				}

				//Setup the graph counts which actually creates the arrays and data holdings
				bool success = SetupGraphCounts(numGraphs, numberPoints, plotPoints: 2, hasHiddenResults: (pairedER != null));
				if (!success)
				{
					return;
				}

				// The two annotations mark the graph member's end nodes: one at offset 0, the
				// other at its full length scaled to the large length unit.
				SetXAnnotations(locationIndex: 1, xValue: 0.0f, annotationString: filter.GraphMember.Node1.Name);
				SetXAnnotations(locationIndex: 2, xValue: Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT) * filter.GraphMember.Length, annotationString: filter.GraphMember.Node2.Name);     

				SetupX(numberPoints, filteredErs);

				SetupY(filter, filteredErs, pairedER, numberPoints);

				mHasConsistentLocalAxes = filter.GraphMember.HasConsistentLocalAxes;

				ChangeGraph(fileName, width, height);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// The reset is queued at ContextIdle priority, so the cursor returns to normal
				// only after the dispatcher has handled higher-priority work. The finally block
				// queues it on every exit, including the early returns.
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
				{
					System.Windows.Input.Mouse.OverrideCursor = null;
				}));
			}
		}

		/// <summary>
		/// Returns null unless the case is an EnvelopeResultCase. Otherwise it looks for a
		/// different project result whose full name matches once the extreme modifiers are
		/// stripped. For example, "Env High Extreme" and "Env Low Extreme" both reduce to "Env ".
		/// </summary>
		static ResultCase FindEnvelopePair(ResultCase result)
		{
			if ((result as EnvelopeResultCase) == null) return null; //only find matching pair for envelopes
			return VA.Controller.Project.Results.MatchOneOrDefault(r => r != result && ResultNameSansModifiers(r.FullName) == ResultNameSansModifiers(result.FullName) );
		}

		internal static string ResultNameSansModifiers(string name)
		{
			return name.Replace("High Extreme", "").Replace("Low Extreme", "");
		}
        
		/// <summary>
		/// Fills the five subtitle slots. With a visible result case, slots 0–3 hold the path,
		/// project/company, member/engineer and case/date-time, and five lines are reported.
		/// Otherwise only the path and the member line are set, and two lines are reported.
		/// </summary>
		private void InitTitles(VAMemberGraphFilter filter)
		{
			string[] sSubtitles = { "", "", "", "", "" };
			DateTime cTodaysDate = System.DateTime.Now;
			string sSmartTitle = VA.Controller.SmartProjectTitle;

			sSubtitles[0] = StringHelpers.ShortenPathname(VA.Controller.FullFileNameAndPath, 75);
			int iTotalLines;
			if (VAResultFilter.Filter.VisibleResultCase != null)
			{
				sSubtitles[1] = (" " + sSmartTitle + "||" + Core.Licensing.LicenseeInformation.Company);
				sSubtitles[2] = (" Member: " + filter.GraphMember.Name + "||" + Core.Licensing.LicenseeInformation.Engineer);
				sSubtitles[3] = (" Load Case: " + VAResultFilter.Filter.VisibleResultCase.FullName
				   + "||" + cTodaysDate.ToShortDateString() + " - " + cTodaysDate.ToShortTimeString());
				iTotalLines = 5;
			}
			else
			{
				sSubtitles[1] = (" Member: " + filter.GraphMember.Name + "||" + sSmartTitle);
				iTotalLines = 2;
			}

			SetTitles(sSmartTitle, sSubtitles, iTotalLines);
		}

		/// <summary>
		/// X runs continuously along the chain: each member's location offsets are shifted by the
		/// summed lengths of the members before it. For example, lengths 10 and 5 with offsets 0,
		/// 5, 10 and 0, 2.5, 5 give 0, 5, 10, 10, 12.5, 15 before unit scaling. X is stored as data
		/// set 0.
		/// </summary>
		private void SetupX(int graphPoints, List<MemberResult> pMFR)
		{
			var vX = new double[graphPoints];
			double dCurrentOffset = 0.0;

			int index = 0;
			foreach (MemberResult pResult in pMFR)
			{
				for (int i = 0; i < pResult.Locations; i++)
				{
					vX[index] = Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT) * (pResult.Offset(i) + dCurrentOffset);
					++index;
				}
				dCurrentOffset += pResult.Length;
			}
			SetDataPoints(0, vX, "Offset", ETUnit.LENGTH_LARGE_UNIT);
		}

		/// <summary>
		/// The same array is refilled for each quantity and stored as data set iGraphDataSet + 1,
		/// because set 0 is X. The paired case's values are written after the first graphPoints
		/// entries.
		/// </summary>
		private void SetupY(VAMemberGraphFilter filter, List<MemberResult> pMFR, List<MemberResult> pMFR1, int graphPoints)
		{
			// use 2x amount of space to hold both MFR and MFR1, if provided
			double[] vResults = new double[pMFR1 != null ? graphPoints * 2 : graphPoints];

			int iNumberPlots = filter.CurrentResults.Count;
			for (int iGraphDataSet = 0; iGraphDataSet < iNumberPlots; iGraphDataSet++)
			{                
                // define Y on the same y array
				ETUnit units = DefineY(iGraphDataSet, vResults, filter, pMFR);
				if (pMFR1 != null)
					DefineY(iGraphDataSet, vResults, filter, pMFR1, graphPoints);

				SetDataPoints(iGraphDataSet + 1, vResults, filter.CurrentResults[iGraphDataSet], units);
			}
		}

        /// <summary>
        /// Writes unit-scaled results into y, starting at envelopeOffset. vResult is indexed as the
        /// members' values laid end to end in pMFR order. A member reversed relative to the graph
        /// member is copied backwards so its values follow the chain's direction; with 3 locations,
        /// y[0]=v[2], y[1]=v[1], y[2]=v[0]. Returns the unit used.
        /// </summary>
        private ETUnit DefineY(int p, double[] y, VAMemberGraphFilter filter, List<MemberResult> pMFR, int envelopeOffset = 0)
        {
            var s = filter.CurrentResults[p];
            // Get data units
            ETUnit resultUnits = VAMemberGraphFilter.GetUnit(s);

            double resultFactor = Unit.unitFactor(resultUnits);

            // Get result data
            double[] vResult = VAMemberGraphFilter.GetResults(pMFR, s);

            int dataOffset = 0;
            foreach (MemberResult pResult in pMFR)
            {
                bool isReversed = filter.GraphMember.IsReversed(pResult.ModelObject);
                for (int i = 0; i < pResult.Locations; ++i)
                {
                    if (!isReversed)
						y[i + dataOffset + envelopeOffset] = vResult[i + dataOffset] * resultFactor;
                    else
						y[i + dataOffset + envelopeOffset] = vResult[pResult.Locations - i - 1 + dataOffset] * resultFactor;
                }
                dataOffset += pResult.Locations;
            }
            return resultUnits;
        }
	}
}
