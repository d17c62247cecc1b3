/*
 * Builds the property inspector for the areas selected in the open project and sends edits back
 * through the VA controller. TryConstruct wraps each selected Area in a UIArea and returns null
 * when there is nothing to show. OnObjectsModified gathers pending template edits through GetPair,
 * submits them with ModifyAreas, then clears the templates before the base refresh. ShowDialog
 * opens the mesh material, mesher options and boundary dialogs before passing the name on to the
 * base class. The item list adds a project-wide auto-generate-sides toggle and, for
 * multi-selections, a total net area row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class AreaInspector : VABaseInspector<UIArea>
    {
        // GLOBAL PROPERTIES
        private readonly ReadOnlyPropertyInfo mTotalArea;
        /// <summary>
        /// Reads and writes a flag on the project model, not on any selected area, so it is listed
        /// whatever the selection size.
        /// </summary>
        private readonly CustomPropertyInfo mAutoGenerate;

        /// <summary>
        /// Attempt to construct. Fails if no area elements are selected or present.
        /// </summary>
        /// <returns>A new inspector or null</returns>
        public static AreaInspector TryConstruct()
        {
            var uiAreas = GetUIAreas();
            // A closed project or an empty selection yields null, so no area inspector is built.
            if (!uiAreas.Any()) return null;

            return new AreaInspector(uiAreas);
        }

        /// <summary>
        /// Get UI Areas
        /// </summary>
        private static IEnumerable<UIArea> GetUIAreas()
        {
            if (!VA.Controller.IsProjectOpen) return Enumerable.Empty<UIArea>();

            // ToList fixes the wrappers at call time, so later selection changes appear only when
            // GetUIObjects calls this again.
            var uiMembers = VA.Controller.Project.Model.Areas
                .Where(d => d.IsSelected)
                .Select(d => new UIArea(d))
                .ToList();

            return uiMembers;
        }

        public AreaInspector(IEnumerable<UIArea> uiAreas) : base(uiAreas)
        {
            // GLOBAL ITEMS
            mTotalArea = new ReadOnlyPropertyInfo(
                "TotalArea", "Total Net Area", "Cumulative net-area of all the selected area elements",
                "Information", "error");
            mAutoGenerate = new CustomPropertyInfo();
        }

        protected override IEnumerable<UIArea> GetUIObjects()
        {
            return GetUIAreas();
        }

        //global
        public override void OnObjectsModified()
        {
            //Item modified 

            var modifications = InspectorUtilites.CollectModifiedObjects<Area, UIArea>(mObjects, GetPair);
            // ModifyAreas is called only when at least one area has a pending template, so a call
            // with nothing to apply sends no controller request.
            if (modifications.Count > 0)
            {
                VA.Controller.ModifyAreas(modifications);
            }

            //direct modification
            mObjects.ForEach(o => { o.ClearTemplates(); });

            base.OnObjectsModified();
        }

        private ModificationPair<Area> GetPair(UIArea area)
        {
            // The null-conditional covers both a null wrapper and an area with no pending
            // template, and either case yields no pair.
            if (area?.Template == null) return null;

            return new ModificationPair<Area>(area.WrappedArea, area.Template);
        }

        public override void ShowDialog(string propertyName)
        {
            // The name comes from an expression, so this branch still matches if
            // MeshSettings.MeshMaterial is renamed. The first area's mesh material seeds the
            // dialog.
            if (propertyName == ReflectionUtils.ExtractPropertyName(() => mObjects[0].MeshSettings.MeshMaterial))
            {
                var currentMat = mObjects[0].WrappedArea.Mesh.Material;
                
                var mat = MaterialDialog.Show(currentMat);
                if (mat != null)
                {
                    // A null result leaves every area unchanged. Otherwise the one returned
                    // material instance is given to each selected area.
                    foreach (var area in mObjects)
                        area.MeshSettings.SetMaterial(mat);

                    OnObjectsModified();
                }
            }
            else if (propertyName == "Options")
            {
                // Falls back to MesherOptions.Default when the selection is empty or the first
                // area has no options.
                var currentOptions = mObjects.FirstOrDefault()?.WrappedArea?.MesherOptions ?? MesherOptions.Default;

                var  options = AdvancedMesherOptionsDialog.SetMesherOptions(currentOptions);
                if (options != null)
                {
                    foreach (var area in mObjects)
                        area.SetMesherOptions(options);

                    OnObjectsModified();
                }
            }
            else if (propertyName == "Boundary")
            {
                // Boundary edits handle one area only: a multi-selection just gets a message, and
                // an empty selection does nothing.
                if (mObjects.Count > 1)
                    (Application.Current.MainWindow as MainWindow).BroadcastMessage("Please modify one area at a time.");

                else if (mObjects.Count == 1)
                {
                    var verts = AreaBoundaryDialog.Modify(mObjects[0].WrappedArea.Vertices, VA.Controller.Project.Model.Vertices);
                    if (verts != null)
                    {
                        // A failed boundary change returns early and skips base.ShowDialog. A null
                        // vertex result still falls through to it.
                        var result = VA.Controller.ModifyBoundary(mObjects[0].WrappedArea, verts);
                        if (!result)
                            return;
                    }
                }    
            }

            base.ShowDialog(propertyName);
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var items = base.InspectorItems();

            // SetTotalArea runs before the row is added, so the row never shows a stale total.
            if (mObjects.Count > 1)
            {
                SetTotalArea();
                items.Add(mTotalArea);
            }

            items.Add(mAutoGenerate);

            return items;
        }

        protected override void RefreshInspectorLevelItems()
        {
            SetTotalArea();
            base.RefreshInspectorLevelItems();
        }

        private void SetTotalArea()
        {
            // Sums NetArea over every selected area (for example, 2.5 and 4 give 6.5) and passes
            // the sum through Map to Unit.show for display in the small area unit.
            mTotalArea.UpdateValue(mObjects.Select(a => a.WrappedArea.NetArea).Sum().Map(area => Unit.show(ETUnit.AREA_SMALL_UNIT, area, ETUnitFormat.NICE_UNIT, -1)));
        }
    }

    /// <summary>
    /// Any member specific, which will not appropiate for details panel can be dealt with. 
    /// </summary>
    public class CustomPropertyInfo : IXRARIXPropertyInfo
    {
        public bool IsDialogControl => false;

        public bool IsStringComboBox => false;

        public bool HasUnits => false;

        /// <summary>
        /// Always reports no error and returns 0. The boolean value travels through GetValue and
        /// SetValue instead.
        /// </summary>
        public double Parse(string var, out string error)
        {
            error = null;
            return 0;
        }

        public string UnitLabel => null;

        public IntValueRange IntRange => IntValueRange.Default;

        public Type PropertyType => typeof(bool);
        public string ID => "AreaAutoGenerate";

        /// <summary>
        /// Returning false means this item never matches another property.
        /// </summary>
        public bool IsSameProperty(IXRARIXPropertyInfo otherProp)
        {
            return false;
        }

        public string DisplayName => "Auto Generate Sides?";

        public string Description => "Should area sides be generated automatically for every area boundary?";

        public string Category => "Project Wide";

        public bool IsPropertyReadOnly => false;

        public IReadOnlyDictionary<string, Enum> DropDownOptions => null;

        public IReadOnlyList<string> StringDropDownOptions => null;

        public bool IsVisible => true;

        public void ShowDialog()
        {

        }

        public string DisplayBoolean()
        {
            // Reads the model flag on each call, so the display follows changes made elsewhere.
            // This needs an open project.
            if (VA.Controller.Project.Model.AutoGenerateAreaSides) return "Yes";
            else return "No";
        }

        public object GetValue()
        {
            return VA.Controller.Project.Model.AutoGenerateAreaSides;
        }

        public object GetRawValue()
        {
            return GetValue();
        }

        public void SetValue(object value)
        {
            // A value that is not a bool makes the cast throw. The flag changes through the
            // controller, not by writing the model directly.
            var val = (bool)value;
            VA.Controller.SetAreaSideGenerate(val);
        }
    }
}
