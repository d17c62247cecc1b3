/*
 * Inspects the single result case that is currently visible and keeps in step with the result
 * filter. HandleChange rebuilds its object when the project closes or another case becomes
 * visible. Otherwise it refreshes only while the graphics show results.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class ResultCaseInspector : VABaseInspector<UIResultCase>
    {
        public static ResultCaseInspector TryConstruct()
        {
            UIResultCase uiResultCase = GetResults();
            // Null when no project is open or no result case is visible.
            return uiResultCase != null ? new ResultCaseInspector(uiResultCase) : null;
        }

        private static UIResultCase GetResults()
        {
            var resultCase = VAResultFilter.Filter.VisibleResultCase;

            if (VA.Controller.IsProjectOpen && resultCase != null)
            {
                UIResultCase uiResultCase = new UIResultCase(resultCase);

                return uiResultCase;
            }

            return null;
        }

        public ResultCaseInspector(UIResultCase uiResultCase) : base(uiResultCase) { }

        protected override IEnumerable<UIResultCase> GetUIObjects()
        {
            UIResultCase result = GetResults();
            return (result != null) ? new[] { result } : Enumerable.Empty<UIResultCase>();
        }

        public override bool HandleChange(Change changeInfo)
        {
            // mObjects[0] is the one wrapped case; a closed project or a different visible case
            // triggers ResetObjects, whose result is returned.
            if (!(VA.Controller.IsProjectOpen && mObjects[0].WrappedCase == VAResultFilter.Filter.VisibleResultCase))
            {
                return ResetObjects();
            }

            if (BaseGraphics.ActiveViewType == GraphicMode.Results)
            {
                Refresh();
            }

            return true;
        }
    }
}
