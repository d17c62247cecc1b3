/*
 * Base for result inspectors that ignores changes outside the Results view, unless the change is a
 * window change or deletes analysis results; in the Results view, and in those two cases, it
 * resets its objects.
 */
using System.Collections.Generic;
using IXRARIX.Data;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public abstract class ResultInspector<TUIResult> : VABaseInspector<TUIResult>
        where TUIResult : UIObject
    {
        protected ResultInspector(TUIResult uiAreaSideResult)
            : base(uiAreaSideResult)
        {
        }

        protected ResultInspector(IEnumerable<TUIResult> uiResults)
            : base(uiResults)
        {
        }

        public override bool HandleChange(Change change)
        {
            if (BaseGraphics.ActiveViewType != GraphicMode.Results
                && change.Type != ChangeType.Window
                && !change.DeleteAnalysisResults)
            {
                // Reports the change as handled without resetting objects.
                return true;
            }

            return ResetObjects();
        }
    }
}
