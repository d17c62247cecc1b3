/*
 * Builds an inspector over the springs currently selected in the open project, each wrapped in a
 * UISpring. When OnObjectsModified runs, each edited spring is paired with its template. Without
 * just-build mode, all pairs go to the controller in one ModifySprings call. In just-build mode,
 * the edited template is swapped straight into the wrapper and the model is left alone.
 * TryConstruct and GetUIObjects share one selection query, which the base class runs again when it
 * resets its objects after a model change.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Inspector;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class SpringInspector : VABaseInspector<UISpring>
    {
        /// <summary>
        /// Returns null when no project is open or nothing is selected, so callers never get an
        /// empty inspector.
        /// </summary>
        public static SpringInspector TryConstruct()
        {
            var uiSprings = GetUISprings();
            return uiSprings.Any() ? new SpringInspector(uiSprings, false) : null;
        }

        private static IEnumerable<UISpring> GetUISprings()
        {
            if (VA.Controller.IsProjectOpen)
            {
                return VA.Controller.Project.Model.Springs
                    .Where(s => s.IsSelected)
                    .Select(s => new UISpring(s)).ToList();
            }

            return Enumerable.Empty<UISpring>();
        }

        public SpringInspector(IEnumerable<UISpring> uiSprings, bool justBuild) 
            : base(uiSprings)
        {
            mJustBuild = justBuild;
        }

        protected override IEnumerable<UISpring> GetUIObjects()
        {
            return GetUISprings();
        }

        public override void OnObjectsModified()
        {
            var pairs = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if (pairs.Count > 0)
            {
                // Each wrapper whose WrappedSpring is a pair's original now wraps that pair's
                // template instead.
                if (mJustBuild)
                {
                    foreach (var pair in pairs)
                    {
                        var spring = mObjects.FirstOrDefault(ui => ui.WrappedSpring == pair.Original);
                        if (spring != null) spring.WrappedSpring = pair.Template;
                    }
                }
                else
                {
                    VA.Controller.ModifySprings(pairs);
                }
            }
            base.OnObjectsModified();
        }

        private ModificationPair<Data.Structure.Spring> GetPair(UISpring spring)
        {
            // A spring without a template has no pending edit and gives null.
            return spring != null && spring.Template != null ? new ModificationPair<Data.Structure.Spring>(spring.WrappedSpring, spring.Template) : null;
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var retval = base.InspectorItems();
            // Node and Name are shown only when a single spring is selected.
            if (mObjects.Count > 1)
            {
                retval.RemoveAll(prop => prop.ID == nameof(UISpring.Node));
                retval.RemoveAll(prop => prop.ID == nameof(UISpring.Name));
            }
            return retval;
        }

        protected override void RefreshInspectorLevelItems()
        {
            base.RefreshInspectorLevelItems();
        }

        private bool mJustBuild;
    }
}
