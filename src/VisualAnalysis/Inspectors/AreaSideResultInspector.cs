/*
 * Builds a property inspector for the area-side results that are selected in the currently visible
 * result case. The selected results are merged into one summary, and that summary's browsable
 * properties become the inspector rows. TryConstruct returns null when nothing qualifies, which
 * happens when no project is open, no result case is visible, the visible case is a mode shape or
 * influence line, or no area side is selected. GetUIObjects re-runs the same selection query
 * through GetUIAreaSideResults.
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
    public class AreaSideResultInspector : ResultInspector<UIAreaSideResult>
    {
        public static AreaSideResultInspector TryConstruct()
        {
            IEnumerable<UIAreaSideResult> uiAreaSides = GetUIAreaSideResults();
            // Returns null instead of an empty inspector, so a caller can tell there is nothing to
            // show.
            if (uiAreaSides.Any())
                return new AreaSideResultInspector(uiAreaSides);
            return null;
        }


        public static IEnumerable<UIAreaSideResult> GetUIAreaSideResults()
        {
            ResultCase visibleRC = VAResultFilter.Filter.VisibleResultCase;
            // Mode-shape and influence-line cases produce an empty sequence here. ToList wraps
            // each selected result once, so the Any check and the constructor see the same
            // wrappers.
            return VA.Controller.IsProjectOpen && visibleRC != null && visibleRC.ResultCaseType != FEA.ResultCaseType.ModeShape && visibleRC.ResultCaseType != FEA.ResultCaseType.InfluenceLine
                ? visibleRC.AreaSideResults.Where((d) => d.IsSelected).Select((d) => new UIAreaSideResult(d)).ToList()
                : Enumerable.Empty<UIAreaSideResult>();
        }


        public AreaSideResultInspector(UIAreaSideResult uiAreaSideResult) : base(uiAreaSideResult) { }

        public AreaSideResultInspector(IEnumerable<UIAreaSideResult> uiAreaSideResults) : base(uiAreaSideResults) { }


        protected override IEnumerable<UIAreaSideResult> GetUIObjects()
        {
            return GetUIAreaSideResults();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> baseInfos = new List<IXRARIXPropertyInfo>();

            if (mObjects.Count > 0)
            {
                // One summary covers every selected result, so the rows shown describe the whole
                // selection rather than any single result.
                IXRARIX.Core.Engineering.Results.AreaSideResultSummary results = new IXRARIX.Core.Engineering.Results.AreaSideResultSummary(mObjects.Select((o) => o.Results));

                foreach (UIAreaSideResult o in mObjects)
                {
                    // Every selected wrapper gets the inspector's OnCategoriesInvalid callback.
                    o.CategoriesInvalid = OnCategoriesInvalid;
                }

                UIAreaSideResult area = new UIAreaSideResult(results);
                foreach (IXRARIXPropertyInfo p in area.BrowsableProperties())
                {
                    baseInfos.Add(p);
                }
            }
            return baseInfos;
        }
    }
}
