/*
 * Shows the results for the plates selected in the visible result case, skipping mode shape and
 * influence line cases. InspectorItems merges the selection into one combined UIPlateResult to
 * list its browsable properties. When more than one plate is selected, it hides the single plate
 * name and puts a row naming every selected plate at the top instead.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.FEA;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class PlateResultInspector : ResultInspector<UIPlateResult>
    {
        public static PlateResultInspector TryConstruct()
        {
            var uiPlates =  GetUIPlates();

            return uiPlates.Any() ? new PlateResultInspector(uiPlates) : null;
        }

        private static IEnumerable<UIPlateResult> GetUIPlates()
        {
            ResultCase resultCase = VAResultFilter.Filter.VisibleResultCase;

            // Mode shape and influence line cases yield an empty list, so no plate result
            // inspector is built for them.
            if (VA.Controller.IsProjectOpen && resultCase != null && resultCase.ResultCaseType != ResultCaseType.ModeShape && resultCase.ResultCaseType != ResultCaseType.InfluenceLine)
            {
                IEnumerable<UIPlateResult> uiPlates = resultCase.PlateResults.Where(d=>d.IsSelected)
                    .Select(d=>new UIPlateResult(d)).ToList();

                return uiPlates;
            }
            return Enumerable.Empty<UIPlateResult>();
        }

        public PlateResultInspector(UIPlateResult uiPlateResult) : base(uiPlateResult)
        {
        }

        public PlateResultInspector(IEnumerable<UIPlateResult> uiPlateResults) : base(uiPlateResults)
        {
        }

        protected override IEnumerable<UIPlateResult> GetUIObjects()
        {
            return GetUIPlates();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> items = new List<IXRARIXPropertyInfo>();

            if (mObjects.Count > 0)
            {
              
                foreach (UIPlateResult uiPlateResult in mObjects)
                {
                    // Every object gets the same callback, so a change of categories in any of
                    // them reaches this inspector's OnCategoriesInvalid handler.
                    uiPlateResult.CategoriesInvalid = OnCategoriesInvalid;
                }

                foreach (IXRARIXPropertyInfo info in (new UIPlateResult(mObjects).BrowsableProperties()))
                {
                    // PlateName is kept only for a single selection; for several plates the Plates
                    // row built below replaces it.
                    if (info.ID != "PlateName" || mObjects.Count == 1)
                    {
                        items.Add(info);
                    }
                }
                if (mObjects.Count > 1)
                {
                    string sel = "";
                    // Puts a comma between names but not after the last: P1, P2 and P3 give "P1,
                    // P2, P3".
                    for (int i = 0; i < mObjects.Count; i++)
                    {
                        sel+=mObjects[i].PlateName;
                        if (i < mObjects.Count - 1)
                        {
                            sel += ", ";
                        }
                    }
                    ReadOnlyPropertyInfo memberNamesProp = new ReadOnlyPropertyInfo(  "Plates", "Plates", "The currently selected results",  "Selected", sel );
                    // Inserted at index 0 so the list of plates heads the inspector.
                    items.Insert(0, memberNamesProp);
                }
            }

            return items;
        }
    }
}
