/*
 * Shows and edits the plate loads selected in the visible service load case. The static factory
 * and GetUIObjects run the same query, and edits stay as templates on the UI objects until
 * OnObjectsModified pairs each original with its template. Pairs are then either swapped into the
 * UI objects in build-only mode or handed to the controller, and all templates are cleared before
 * the base refresh.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Management.ViewModels.Loads;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class PlateLoadInspector : VABaseInspector<UIPlateLoad>
    {
        /// <summary>
        /// Returns null when nothing is selected; the inspector it makes always sends edits to the
        /// controller.
        /// </summary>
        public static PlateLoadInspector TryConstruct()
        {
            IEnumerable<UIPlateLoad> uiPlateLoads = GetUIPlateLoads();

            return uiPlateLoads.Any() ? new PlateLoadInspector(uiPlateLoads, false) : null;
        }
              
        private static IEnumerable<UIPlateLoad> GetUIPlateLoads()
        {
            LoadCase loadCase= VAModelFilter.Filter.VisibleServiceCase;

            // Without an open project or a visible service case the list is empty, which makes
            // TryConstruct return null.
            if (VA.Controller.IsProjectOpen && loadCase != null)
            {
                IEnumerable<UIPlateLoad> uiPlateLoads = loadCase.PlateLoads.Where(d => d.IsSelected).Select(d=>new UIPlateLoad(d)).ToList();
              
                return uiPlateLoads;
            }
            return Enumerable.Empty<UIPlateLoad>();
        }

        bool mJustBuild;

        public PlateLoadInspector(IEnumerable<UIPlateLoad> uiPlateLoads, bool justBuild):base(uiPlateLoads)
        {
            mJustBuild = justBuild;
        }

        protected override IEnumerable<UIPlateLoad> GetUIObjects()
        {
            return GetUIPlateLoads();
        }
      
        
        public override void OnObjectsModified()
        {
            ModificationSet<PlateLoad> pairSet = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if(pairSet.Count > 0)
            {
                // In build-only mode the model is left alone and each UI object is pointed at its
                // edited copy.
                if(mJustBuild )
                {
                    foreach(var pair in pairSet)
                    {
                        var ui = mObjects.FirstOrDefault(ui=> ui.WrappedLoad == pair.Original);
                        if(ui != null)
                        {
                            ui.WrappedLoad = pair.Template;
                        }
                    }
                }
                else
                {
                    VA.Controller.ModifyLoads(pairSet);
                }
            }
            else
            {
                // No template changes means any edit is handed to the objects' load helpers
                // instead.
                UIUserLoadHelper.Handle(from item in mObjects select item.UILoadHelper);
            }
            mObjects.ForEach(x => x.ClearTemplate());
            base.OnObjectsModified();
        }

        private ModificationPair<PlateLoad> GetPair(UIPlateLoad uiLoad)
        {
            // A missing object or template means there is no pending change for that load.
            if (uiLoad == null || uiLoad.Template == null)
            {
                return null;
            }

            return new ModificationPair<PlateLoad>(uiLoad.WrappedLoad, uiLoad.Template);
        }
    }
}
