/*
 * Inspects the foundations selected in the open project's model, wrapped as UIDesignFoundation.
 * When more than one is selected, a read-only "Total Net Area" row is added that sums each
 * foundation's net area, and it is recalculated whenever the inspector-level items refresh. The
 * "DesignFoundation" dialog runs the controller's foundation design only when exactly one
 * foundation is selected.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class DesignFoundationInspector : VABaseInspector<UIDesignFoundation>
    {
        public static DesignFoundationInspector TryConstruct()
        {
            var uiFoundations = GetUIFoundations();
            // The list already built is handed to the constructor, so the selection is not queried
            // a second time.
            return uiFoundations.Any() ? new DesignFoundationInspector(uiFoundations) : null;
        }

        private static IEnumerable<UIDesignFoundation> GetUIFoundations()
        {
            return VA.Controller.IsProjectOpen
                       ? VA.Controller.Project.Model.Foundations
                           .Where(d => d.IsSelected)
                           .Select(d => new UIDesignFoundation(d))
                           .ToList()
                       : global::System.Linq.Enumerable.Empty<UIDesignFoundation>();
        }
        
        public DesignFoundationInspector(IEnumerable<UIDesignFoundation> uiFoundations)
            : base(uiFoundations)
        {
            // Created once here; SetTotalArea only updates its displayed value.
            mTotalArea = new ReadOnlyPropertyInfo("TotalArea", "Total Net Area", "Cumulative net-area of all the selected foundation elements", "Information", "error");
        }

        protected override IEnumerable<UIDesignFoundation> GetUIObjects()
        {
            return GetUIFoundations();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var items = base.InspectorItems();

            // A total is only meaningful for several foundations, so a single selection shows no
            // total row.
            if (mObjects.Count > 1)
            {
                SetTotalArea();
                items.Add(mTotalArea);
            }

            return items;
        }

        protected override void RefreshInspectorLevelItems()
        {
            SetTotalArea();
            base.RefreshInspectorLevelItems();
        }

        private void SetTotalArea()
        {
            double totalArea = 0;
            foreach (var each in mObjects)
                totalArea += each.WrappedFoundation.NetArea;
            
            // The sum is formatted in the small area unit; for example, net areas of 4 and 6 give
            // a total of 10 in that unit.
            string str = Unit.show(ETUnit.AREA_SMALL_UNIT, totalArea);
            
            mTotalArea.UpdateValue(str);
        }

        private readonly ReadOnlyPropertyInfo mTotalArea;

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "DesignFoundation")
            {
                if (1 == mObjects.Count)
                {
                    VA.Controller.DesignSelectedFoundation();
                }
                else
                {
                    MainWindow.ShowMessage("Please select just one foundation.");
                }
            }

            // The base handler runs for every property name, including after the design branch.
            base.ShowDialog(propertyName);
        }
    }
}
