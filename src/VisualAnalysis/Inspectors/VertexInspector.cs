/*
 * Inspects the vertices selected in the open project and sends edits back through the controller's
 * ModifyVertices. A coordinate system property is added to the base property list. When exactly
 * two vertices are selected, a read-only distance between them is added too, and it is recomputed
 * on each inspector-level refresh. After modified pairs are sent, every wrapper's templates are
 * cleared. The Move category starts collapsed.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Inspector;
using IXRARIX.Data;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class VertexInspector : VABaseInspector<UIVertex>
    {
        public static VertexInspector TryConstruct()
        {
            var uiVerts = GetUIVerts();
            return uiVerts.Any() ? new VertexInspector(uiVerts) : null;
        }

        private static IEnumerable<UIVertex> GetUIVerts()
        {
            if (VA.Controller.IsProjectOpen)
            {
                return VA.Controller.Project.Model.Vertices
                    .Where(d => d.IsSelected)
                    .Select(d => new UIVertex(d)).ToList();
            }

            return Enumerable.Empty<UIVertex>();
        }

        public VertexInspector(IEnumerable<UIVertex> uiVerts) : base(uiVerts)
        {
            // The "error" value is never shown, because the item is added only after CalcDistance
            // has overwritten it.
            mVertexDistance = new ReadOnlyPropertyInfo("VertexDistance", "Distance", "Distance between the selected vertices", "Location", "error");
            mSystem = new CoordinateProperty();
        }

        protected override IEnumerable<UIVertex> GetUIObjects()
        {
            return GetUIVerts();
        }

        public override void OnObjectsModified()
        {
            var pairs = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if (pairs.Count > 0)
            {
                VA.Controller.ModifyVertices(pairs);
            }

            // Templates are cleared on every wrapper, whether or not any pair was sent.
            mObjects.ForEach(o => o.ClearTemplates());
            base.OnObjectsModified();
        }

        private ModificationPair<Data.Structure.Vertex> GetPair(UIVertex vert)
        {
            return vert != null && vert.Template != null ? new ModificationPair<Data.Structure.Vertex>(vert.WrappedVertex, vert.Template) : null;
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var props = base.InspectorItems();
            
            if (CalcDistance())
            {
                props.Add(mVertexDistance);
            }

            if (props.Count > 0)
            {
                // The coordinate system goes second, after the first base item; with no base items
                // it becomes the only item.
                props.Insert(1, mSystem);
            }
            else
            {
                props.Add(mSystem);
            }

            return props;
        }

        protected override void RefreshInspectorLevelItems()
        {
            CalcDistance();
            base.RefreshInspectorLevelItems();
        }

        /// <summary>
        /// Only a selection of exactly two vertices has a distance. For any other count the value
        /// is left unchanged and false keeps the item out of the list.
        /// </summary>
        private bool CalcDistance()
        {
            if (mObjects.Count == 2)
            {
                var vert0 = mObjects[0].WrappedVertex;
                var vert1 = mObjects[1].WrappedVertex;
                // The distance is stored as a display string with its unit, not as a number.
                var depthUnits = Unit.show(ETUnit.LENGTH_LARGE_UNIT, vert0.DistanceTo(vert1), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                mVertexDistance.UpdateValue(depthUnits);
                return true;
            }
            return false;
        }

        protected override bool CategoryStartsExpanded(string categoryName)
        {
            // Move starts collapsed; every other category follows the base rule.
            return (categoryName != "Move") && base.CategoryStartsExpanded(categoryName);
        }

        private readonly ReadOnlyPropertyInfo mVertexDistance;
        private readonly CoordinateProperty mSystem;
    }
}
