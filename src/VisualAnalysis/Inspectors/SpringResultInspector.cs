/*
 * Shows read-only results for the springs selected in the visible result case. Mode shape and
 * influence line cases give no spring results here, so TryConstruct returns null for them.
 * InspectorItems folds every selected result into one SpringResultSummary. It labels the summary
 * with the spring's name, or "envelope" when several springs are selected. For a multi-selection
 * it puts a row listing the spring names first.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Inspector;
using IXRARIX.Data;

using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class SpringResultInspector : ResultInspector<UISpringResult>
    {
        public static SpringResultInspector TryConstruct()
        {
            var uiSpringResult = GetUISpringResults();
            return uiSpringResult.Any() ? new SpringResultInspector(uiSpringResult) : null;
        }

        private static IEnumerable<UISpringResult> GetUISpringResults()
        {
            var resultCase = VAResultFilter.Filter.VisibleResultCase;
            // Needs an open project and a visible result case. When any condition fails, the empty
            // sequence makes TryConstruct return null.
            if (VA.Controller.IsProjectOpen && resultCase != null && 
                resultCase.ResultCaseType != FEA.ResultCaseType.ModeShape && resultCase.ResultCaseType != FEA.ResultCaseType.InfluenceLine)
            {
                return resultCase.SpringResults
                    .Where(d => d.IsSelected)
                    .Select(d => new UISpringResult(d)).ToList();
            }

            return Enumerable.Empty<UISpringResult>();
        }

        public SpringResultInspector(UISpringResult uiSpringResult) : base(uiSpringResult)
        {
        }

        public SpringResultInspector(IEnumerable<UISpringResult> uiSpringResult) : base(uiSpringResult)
        {
        }

        protected override IEnumerable<UISpringResult> GetUIObjects()
        {
            return GetUISpringResults();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var props = new List<IXRARIXPropertyInfo>();
            if (mObjects.Count > 0)
            {
                var name = mObjects.Count == 1 ? mObjects[0].SpringName : "envelope";
                // The summary takes the results of every selected spring, so for several springs
                // its values cover all of them under the "envelope" label.
                var resultSummary = new Core.Engineering.Results.SpringResultSummary(mObjects.Select(o => o.SpringResults));

                // Each selected wrapper is given this inspector's OnCategoriesInvalid as its
                // CategoriesInvalid callback.
                foreach (var uiSpring in mObjects)
                    uiSpring.CategoriesInvalid = OnCategoriesInvalid;

                foreach (var prop in new UISpringResult(resultSummary, name).BrowsableProperties())
                {
                    // SpringName stays only for a single selection; for several, the Springs row
                    // added below takes its place.
                    if (prop.ID != nameof(UISpringResult.SpringName) ||
                        mObjects.Count == 1)
                    {
                        props.Add(prop);
                    }
                }

                if (mObjects.Count > 1)
                {
                    var springNames = "";
                    // Joins names with ", " and no trailing separator: springs A, B and C give "A,
                    // B, C".
                    for (int i = 0; i < mObjects.Count; i++)
                    {
                        springNames += mObjects[i].SpringName;
                        if (i < mObjects.Count - 1)
                            springNames += ", ";
                    }

                    var springsProperty = new ReadOnlyPropertyInfo("Springs", "Springs", "The currently selected results", "Selected", springNames);
                    // Index 0 makes the list of selected springs the first row.
                    props.Insert(0, springsProperty);
                }
            }
            return props;
        }
    }
}
