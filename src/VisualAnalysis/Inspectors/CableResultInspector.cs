/*
 * Inspects the cable results selected in the visible result case, skipping mode-shape and
 * influence-line cases. InspectorItems merges the selected results into one extremes object and
 * one displacement summary, then wraps both in a single UICableResult whose browsable properties
 * become the rows. A single selection keeps its cable name. Several selections are labelled
 * "envelope", their CableName row is dropped, and a "Cables" row listing every name is placed
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels.Results;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class CableResultInspector : ResultInspector<UICableResult>
    {
        public static CableResultInspector TryConstruct()
        {
            IEnumerable<UICableResult> sels = GetUICableResults();
            // Null signals that there are no eligible selected cable results.
            if (sels.Any())
                return new CableResultInspector(sels);
            return null;
        }


        static IEnumerable<UICableResult> GetUICableResults()
        {
            ResultCase visibleRC = VAResultFilter.Filter.VisibleResultCase;
            return VA.Controller.IsProjectOpen && visibleRC != null && visibleRC.ResultCaseType != FEA.ResultCaseType.ModeShape && visibleRC.ResultCaseType != FEA.ResultCaseType.InfluenceLine
                ? visibleRC.CableResults.Where((d) => d.IsSelected).Select((d) => new UICableResult(d)).ToList()
                : Enumerable.Empty<UICableResult>();
        }

        public CableResultInspector(UICableResult uiCableResult) : base(uiCableResult) { }
        public CableResultInspector(IEnumerable<UICableResult> uiCableResult) : base(uiCableResult) { }

        protected override IEnumerable<UICableResult> GetUIObjects()
        {
            return GetUICableResults();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> baseInfos = new List<IXRARIXPropertyInfo>();

            if (mObjects.Count > 0)
            {
                // A single result keeps its own name, while any larger selection is named
                // "envelope".
                string cableName = mObjects.Count == 1 ? mObjects[0].CableName : "envelope";
                IXRARIX.Core.Engineering.Results.CableExtremes results = new IXRARIX.Core.Engineering.Results.CableExtremes(mObjects.Select((o) => o.CableResults));
                IXRARIX.Core.Engineering.Results.GlobalDisplacementSummary disp = new IXRARIX.Core.Engineering.Results.GlobalDisplacementSummary(mObjects.Select((o) => o.GlobalDisplacements));

                foreach (UICableResult o in mObjects)
                {
                    o.CategoriesInvalid = OnCategoriesInvalid;
                }

                UICableResult cable = new UICableResult(results, disp, cableName);
                foreach (IXRARIXPropertyInfo p in cable.BrowsableProperties())
                {
                    // For a multi-selection the merged name would be "envelope", so that row is
                    // left out.
                    if (p.ID == "CableName" && mObjects.Count != 1) { continue; }
                    baseInfos.Add(p);
                }

                if (mObjects.Count > 1)
                {
                    string selectedCables = "";

                    // A separator is added only between names, so a selection of A, B and C gives
                    // "A, B, C".
                    for (int i = 0; i < mObjects.Count; i++)
                    {
                        selectedCables += mObjects[i].CableName;
                        if (i < mObjects.Count - 1)
                            selectedCables += ", ";
                    }

                    ReadOnlyPropertyInfo multiSelectionInfo = new ReadOnlyPropertyInfo("Cables", "Cables", "The currently selected results", "Selected", selectedCables);
                    // Inserting at index 0 puts the list of names above every merged result row.
                    baseInfos.Insert(0, multiSelectionInfo);
                }
            }
            return baseInfos;
        }
    }
}
