/*
 * Inspects the cables selected in the open project's model. Edits on the wrapped cables are
 * gathered into a modification set and passed to ModifyCables before the base handling runs. The
 * Material property opens a material dialog and applies the chosen material to every selected
 * cable. When more than one cable is selected, two extra read-only rows show the summed weight and
 * catenary length, recalculated each time inspector-level items refresh.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels.Model;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class CableInspector : VABaseInspector<UICable>
    {
        /// <summary>
        /// Both rows are created once per inspector, and CalculateTotals updates their values in
        /// place.
        /// </summary>
        readonly ReadOnlyPropertyInfo mTotalWeight;
        readonly ReadOnlyPropertyInfo mTotalLength;

        public static CableInspector TryConstruct()
        {
            var sels = GetUICables();
            if (sels.Any())
                return new CableInspector(sels);
            return null;
        }

        static IEnumerable<UICable> GetUICables()
        {
            return VA.Controller.IsProjectOpen
                ? VA.Controller.Project.Model.Cables.Where(s => s.IsSelected).Select((s) => new UICable(s)).ToList()
                : Enumerable.Empty<UICable>();
        }

        public CableInspector(IEnumerable<UICable> uiCables) : base(uiCables)
        {
            mTotalWeight = new ReadOnlyPropertyInfo("TotalWeight", "Total Weight",
                "Cumulative weight of all the selected cables", "Information", "error");
            mTotalLength = new ReadOnlyPropertyInfo("TotalLength", "Total Length",
                "Cumulative catenary length of the selected cables", "Information", "error");
        }

        protected override IEnumerable<UICable> GetUIObjects()
        {
            return GetUICables();
        }

        public override void OnObjectsModified()
        {
            // GetPair pairs each wrapped cable with its Template and returns null when either is
            // missing.
            ModificationSet<Cable> modifiedCables = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);

            // The controller is called only when at least one pair was collected.
            if (modifiedCables.Count > 0)
            {
                VA.Controller.ModifyCables(modifiedCables);
            }

            base.OnObjectsModified();
        }

        ModificationPair<Cable> GetPair(UICable cable)
        {
            if (cable != null && cable.Template != null)
            {
                return new ModificationPair<Cable>(cable.WrappedCable, cable.Template);
            }

            return null;
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> items = base.InspectorItems();

            // The total rows appear only for a multi-cable selection.
            if (mObjects.Count > 1)
            {
                CalculateTotals();

                items.Add(mTotalWeight);
                items.Add(mTotalLength);
            }
            return items;
        }


        public override void ShowDialog(string propertyName)
        {
            // The first selected cable's material seeds the dialog, so at least one cable must be
            // selected.
            Cable bCable = mObjects[0].WrappedCable;

            if (propertyName == "Material")
            {
                Material mat = MaterialDialog.Show(bCable.Material);

                // When the dialog returns null, no cable changes and no modification is sent.
                if (mat != null)
                {
                    foreach (UICable o in mObjects)
                    {
                        o.SetMaterial(mat);
                    }

                    OnObjectsModified();
                }
            }

            // The base handler runs for every property name, Material included.
            base.ShowDialog(propertyName);
        }


        protected override void RefreshInspectorLevelItems()
        {
            // The sums are recomputed before the base refresh, so the refreshed rows carry the
            // current totals.
            CalculateTotals();
            base.RefreshInspectorLevelItems();
        }


        void CalculateTotals()
        {
            // With cable weights of 2 and 3, the sum 5 is formatted in the force unit, and lengths
            // are summed the same way in the large length unit.
            string sum = Unit.show(ETUnit.FORCE_UNIT, mObjects.Sum((c) => c.WrappedCable.Weight));
            mTotalWeight.UpdateValue(sum);

            string length = Unit.show(ETUnit.LENGTH_LARGE_UNIT, mObjects.Sum((c) => c.WrappedCable.CatenaryLength));
            mTotalLength.UpdateValue(length);
        }
    }
}
