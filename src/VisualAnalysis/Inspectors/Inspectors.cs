/*
 * Inspectors for the selected moving load case, area loads and area side loads of the visible
 * service case, which push edits back to the controller. Each inspector builds fresh UI wrappers
 * from the selected items of Filter.VisibleServiceCase, and its TryConstruct returns null when
 * nothing qualifies. On modification, the wrappers' templates are collected. They are then either
 * written into the wrappers in build mode or handed to VA.Controller as modifications, and the
 * templates are cleared. Area loads can also edit the parent service case's wind parameters and
 * the project wind criteria. Area side loads show per-direction totals when more than one load is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using static IXRARIX.VisualAnalysis.VAModelFilter;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    /// <summary>
    /// Edits at most one object, the selected moving load case, held at mObjects[0].
    /// </summary>
    public class MovingLoadCaseInspector : VABaseInspector<UIMovingLoadCase>
    {
        /// <summary>
        /// When true, edits are written into the wrapper itself instead of being sent to the
        /// controller.
        /// </summary>
        private bool mJustBuild;

        /// <summary>
        /// Callback run at the end of every OnObjectsModified. It starts as a no-op, so it can run
        /// before SetChange is called.
        /// </summary>
        private Action mChange;

        public static MovingLoadCaseInspector TryConstruct()
        {
            var uiAnalysisCase = GetUIMovingLoadCase();
            if (uiAnalysisCase != null)
            {
                return new MovingLoadCaseInspector(uiAnalysisCase, false);
            }

            return null;
        }

        /// <summary>
        /// Returns a new wrapper only when a project is open and the visible case is a
        /// MovingLoadCase that is selected; otherwise returns null.
        /// </summary>
        private static UIMovingLoadCase GetUIMovingLoadCase()
        {
            var loadlist = Filter.VisibleServiceCase;
            if (VA.Controller.IsProjectOpen && loadlist != null && loadlist is MovingLoadCase)
            {
                MovingLoadCase mlc = loadlist as MovingLoadCase;
                if (mlc.IsSelected)
                {
                    return new UIMovingLoadCase(mlc);
                }
            }

            return null;
        }

        public MovingLoadCaseInspector(UIMovingLoadCase uiMovingLoadCase, bool justBuild)
            : base(uiMovingLoadCase)
        {
            mJustBuild = justBuild;
            mChange = () => { };
        }

        public void SetChange(Action a)
        {
            mChange = a;
        }

        /// <summary>
        /// Yields a list of zero or one wrapper, matching the single-object rule of this inspector.
        /// </summary>
        protected override IEnumerable<UIMovingLoadCase> GetUIObjects()
        {
            var uiMovingLoadCase = GetUIMovingLoadCase();
            if (uiMovingLoadCase != null) {
                return new List<UIMovingLoadCase>() { uiMovingLoadCase };
            }

            return Enumerable.Empty<UIMovingLoadCase>();
        }

        /// <summary>
        /// Applies the first wrapper's template, then runs base handling, then the callback. The
        /// callback runs even when there is no object.
        /// </summary>
        public override void OnObjectsModified()
        {
            if (mObjects.Count > 0 && mObjects[0] != null)
            {
                UIMovingLoadCase uiMovingLoadCase = mObjects[0];
                if (mJustBuild)
                {
                    // In build mode the template replaces the wrapped case, so later edits start
                    // from it and the project is not touched.
                    uiMovingLoadCase.WrappedLoadCase = uiMovingLoadCase.Template;
                }
                else
                {
                    // Outside build mode the controller receives the original case and its
                    // template.
                    VA.Controller.ModifyAdvancedLoadCase(uiMovingLoadCase.WrappedLoadCase, uiMovingLoadCase.Template);
                }

            }
            base.OnObjectsModified();
            mChange();
        }

        /// <summary>
        /// "AddTruck" opens the truck generator and, if the dialog is confirmed and a truck was
        /// made, copies its name into TruckName. "EditCaseDialog" opens the case dialog on the
        /// wrapped case, and its result is not read. Base handling follows for every property name.
        /// </summary>
        public override void ShowDialog(string propertyName)
        {
            if (mObjects.Count > 0 && mObjects[0] != null)
            {
                if (propertyName == "AddTruck")
                {
                    TruckGeneratorDialog d = new TruckGeneratorDialog(Application.Current.MainWindow);
                    if (d.ShowDialog().Value)
                    {
                        if (d.LastTruck != null)
                        {
                            mObjects[0].TruckName = d.LastTruck.Name;
                        }
                    }
                }
                else if (propertyName == "EditCaseDialog")
                {
                    MovingLoadCaseDialog d = new MovingLoadCaseDialog(mObjects[0].WrappedLoadCase, false, Application.Current.MainWindow);
                    d.ShowDialog();
                }
            }
            base.ShowDialog(propertyName);

        }

        /// <summary>
        /// Routes member changes through OnObjectsModified so they are applied like any other edit.
        /// Does nothing when there is no object.
        /// </summary>
        public void SetMembers(IEnumerable<Member> members)
        {
            if (mObjects.Count > 0 && mObjects[0] != null)
            {
                mObjects[0].SetMembers(members);
                OnObjectsModified();
            }
        }

    }


    /// <summary>
    /// Edits the selected area loads. When all of them are wind loads, it also offers the wind
    /// parameters and the project wind criteria.
    /// </summary>
    public class AreaLoadInspector : VABaseInspector<UIAreaLoad>
    {
        /// <summary>
        /// Wind wrappers are rebuilt by InspectorItems and stay null unless every selected load is
        /// a wind load. OnObjectsModified checks them for null before using the wind branches.
        /// </summary>
        private UIWindLoadCriteria mProjectWind;
        private UIWindLoadParameters mServiceWind;

        public static AreaLoadInspector TryConstruct()
        {
            var uiAreaLoads = GetUIAreaLoads();
            if (uiAreaLoads.Any())
            {
                return new AreaLoadInspector(uiAreaLoads, false);
            }

            return null;
        }

        /// <summary>
        /// Materialized with ToList, so repeated enumeration reuses the same wrappers instead of
        /// creating new ones.
        /// </summary>
        private static IEnumerable<UIAreaLoad> GetUIAreaLoads()
        {
            var analysisCase = Filter.VisibleServiceCase;
            if (VA.Controller.IsProjectOpen && analysisCase != null)
            {
                return analysisCase.AreaLoads
                    .Where(d => d.IsSelected).Select(d => new UIAreaLoad(d)).ToList();
            }

            return Enumerable.Empty<UIAreaLoad>();
        }

        public AreaLoadInspector(IEnumerable<UIAreaLoad> uiAreaLoads, bool justBuild)
            : base(uiAreaLoads)
        {
            mProjectWind = null;
            mServiceWind = null;
        }

        protected override IEnumerable<UIAreaLoad> GetUIObjects()
        {
            return GetUIAreaLoads();
        }

        /// <summary>
        /// When magnitude types are mixed, only the "Type" row is kept. For example, one wind load
        /// plus one other load shows just Type.
        /// </summary>
        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> items = base.InspectorItems();
            if (!AllSameType())
            {
                return items.Where(p => p.ID == "Type").ToList();
            }

            // Reset on every build, so wind wrappers from an earlier selection do not survive.
            mProjectWind = null;
            mServiceWind = null;

            // The wind parameters come from the first load's parent. They are added only if that
            // parent is a ServiceCase with WindLoadParameters, and the project wind rows depend on
            // the same check.
            if (mObjects.Any() && mObjects.All(o => o.Magnitude is UIAreaLoad.UIWind))
            {
                ServiceCase sc = mObjects[0].WrappedLoad.Parent as ServiceCase;
                if (sc != null && sc.WindLoadParameters != null)
                {
                    mServiceWind = new UIWindLoadParameters(sc.WindLoadParameters);
                    foreach (var prop in mServiceWind.BrowsableProperties())
                    {
                        items.Add(InspectorProp(prop));
                    }

                    mProjectWind = new UIWindLoadCriteria(VA.Controller.Project.Criteria.WindCriteria);
                    foreach (var prop in mProjectWind.BrowsableProperties())
                    {
                        items.Add(InspectorProp(prop));
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Compares the runtime type of each Magnitude with the first one. An empty selection
        /// counts as all the same.
        /// </summary>
        private bool AllSameType()
        {
            if (mObjects.Any())
            {
                Type first = mObjects[0].Magnitude.GetType();
                return mObjects.All(o => o.Magnitude.GetType() == first);
            }

            return true;
        }


        /// <summary>
        /// Wraps one property so that editing it calls this inspector's ShowDialog and
        /// OnObjectsModified.
        /// </summary>
        private IXRARIXPropertyInfoCollection InspectorProp(IXRARIXPropertyInfo prop)
        {
            return new IXRARIXPropertyInfoCollection(ShowDialog, OnObjectsModified, new[] { prop });
        }


        /// <summary>
        /// Only one branch runs per call, in priority order: load edits, then service-case wind
        /// parameters, then project wind criteria, then the load helper.
        /// </summary>
        public override void OnObjectsModified()
        {
            ModificationSet<AreaLoad> modificationSet = InspectorUtilites.CollectModifiedObjects<AreaLoad, UIAreaLoad>(mObjects, GetPair);

            if (modificationSet.Count > 0)
            {
                VA.Controller.ModifyLoads(modificationSet);
            }

            // Handle modified wind criteria/ parameters.
            else if (mServiceWind?.Template != null)
            {
                // Builds a copy of the parent case carrying the new wind parameters. The template
                // is cleared afterwards so the same change is not applied again.
                ServiceCase original = mObjects[0].WrappedLoad.Parent as ServiceCase;
                ServiceCase template = new ServiceCase(original);
                template.WindLoadParameters = mServiceWind.Template;

                VA.Controller.ModifyServiceCase(original, template);

                mServiceWind.Template = null;
            }
            else if (mProjectWind != null && !mProjectWind.Criteria.Equals(VA.Controller.Project.Criteria.WindCriteria))
            {
                // Applies the criteria only when they differ from the project's current wind
                // criteria, through a copy of the project criteria.
                VACriteria template = new VACriteria(VA.Controller.Project.Criteria);
                template.WindCriteria = mProjectWind.Criteria;
                VA.Controller.ModifyCriteria(template);
            }

            // Handle modified load helper
            else
            {
                UIUserLoadHelper.Handle(mObjects.Select(o => o.UILoadHelper));
            }

            // Clearing the templates means the next call sees only edits made after this one.
            mObjects.ForEach((o) => o.ClearTemplate());
            base.OnObjectsModified();
        }

        /// <summary>
        /// Returns null for a wrapper with no template, meaning no pending edit on it.
        /// </summary>
        private ModificationPair<AreaLoad> GetPair(UIAreaLoad uiLoad)
        {
            if (uiLoad != null && uiLoad.Template != null)
            {
                return new ModificationPair<AreaLoad>(uiLoad.WrappedLoad, uiLoad.Template);
            }
            return null;
        }
    }

    /// <summary>
    /// Edits the selected area side loads and shows their summed loads by direction.
    /// </summary>
    public class AreaSideLoadInspector : VABaseInspector<UIAreaSideLoad>
    {
        private bool mJustBuild;

        /// <summary>
        /// One read-only row per NodeLoadType, created once and hidden until CalcTotalLoads finds a
        /// nonzero value.
        /// </summary>
        private readonly Dictionary<NodeLoadType, ReadOnlyPropertyInfo> mTotalLoads;

        public static AreaSideLoadInspector TryConstruct()
        {
            var uiAreaSideLoads = GetUIAreaSideLoads();
            if (uiAreaSideLoads.Any())
            {
                return new AreaSideLoadInspector(uiAreaSideLoads, false);
            }

            return null;
        }

        private static IEnumerable<UIAreaSideLoad> GetUIAreaSideLoads()
        {
            var analysisCase = Filter.VisibleServiceCase;
            if (VA.Controller.IsProjectOpen && analysisCase != null)
            {
                return analysisCase.AreaSideLoads
                    .Where(d => d.IsSelected).Select(d => new UIAreaSideLoad(d)).ToList();
            }

            return Enumerable.Empty<UIAreaSideLoad>();
        }

        public AreaSideLoadInspector(IEnumerable<UIAreaSideLoad> uiAreaSideLoads, bool justBuild)
            : base(uiAreaSideLoads)
        {
            mJustBuild = justBuild;
            mTotalLoads = new Dictionary<NodeLoadType, ReadOnlyPropertyInfo>();
            // Each row is keyed by the enum name under the "Selected Totals" category, and its
            // initial text is replaced on the first CalcTotalLoads.
            foreach (NodeLoadType nodeLoadType in Enum.GetValues(typeof(NodeLoadType)))
            {
                var prop = new ReadOnlyPropertyInfo(nodeLoadType.ToString(),
                    BaseNodeLoad<AreaSide>.NodeLoadTypeDisplay(nodeLoadType),
                    "Sum of the selected area side loads in this direction",
                    "Selected Totals", "error");
                prop.IsVisible = false;
                mTotalLoads.Add(nodeLoadType, prop);
            }
        }

        protected override IEnumerable<UIAreaSideLoad> GetUIObjects()
        {
            return GetUIAreaSideLoads();
        }

        public override void OnObjectsModified()
        {
            // In build mode each template replaces the WrappedLoad of the wrapper whose load is
            // the pair's original, and nothing reaches the controller.
            ModificationSet<AreaSideLoad> modificationSet = InspectorUtilites.CollectModifiedObjects<AreaSideLoad, UIAreaSideLoad>(mObjects, GetPair);
            if (modificationSet.Count > 0)
            {
                if (mJustBuild)
                {
                    foreach (ModificationPair<AreaSideLoad> pair in modificationSet)
                    {
                        UIAreaSideLoad ui = mObjects.FirstOrDefault(w => w.WrappedLoad == pair.Original);
                        if (ui != null)
                        {
                            ui.WrappedLoad = pair.Template;
                        }
                    }
                }
                else
                {
                    VA.Controller.ModifyLoads(modificationSet);
                }

            }
            else
            {
                // With no load edits, any change is assumed to be in the load helpers.
                UIUserLoadHelper.Handle(mObjects.Select(o => o.UILoadHelper));
            }

            mObjects.ForEach((o) => o.ClearTemplate());
            base.OnObjectsModified();
        }

        private ModificationPair<AreaSideLoad> GetPair(UIAreaSideLoad uiLoad)
        {
            if (uiLoad != null && uiLoad.Template != null)
            {
                return new ModificationPair<AreaSideLoad>(uiLoad.WrappedLoad, uiLoad.Template);
            }
            return null;
        }

        /// <summary>
        /// Totals rows are added only when two or more loads are selected.
        /// </summary>
        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> list = base.InspectorItems();
            if (mObjects.Count > 1)
            {
                CalcTotalLoads();
                foreach (var prop in mTotalLoads.Values)
                {
                    list.Add(prop);
                }
            }

            return list;
        }

        /// <summary>
        /// Totals are recomputed before the base refresh so the rows show current sums.
        /// </summary>
        protected override void RefreshInspectorLevelItems()
        {
            CalcTotalLoads();
            base.RefreshInspectorLevelItems();
        }

        /// <summary>
        /// Superimpose fills addedLoads per direction from the wrapped loads. A direction missing
        /// from it counts as 0. For example, if addedLoads holds 3.0 for one type, that row shows
        /// 3.0 in its unit and becomes visible, while every absent type shows 0 and stays hidden.
        /// </summary>
        private void CalcTotalLoads()
        {
            Dictionary<NodeLoadType, double> addedLoads = new Dictionary<NodeLoadType, double>();
            BaseNodeLoad<AreaSide>.Superimpose(mObjects.Select(ui => ui.WrappedLoad).ToList(), addedLoads);
            foreach (var kvp in mTotalLoads)
            {
                double value = 0.0;
                NodeLoadType type = kvp.Key;
                if (addedLoads.ContainsKey(type))
                {
                    value = addedLoads[type];
                }
                // Formats the value in the unit of this load direction, with the unit shown.
                string s = Unit.show(BaseNodeLoad<AreaSide>.Unit(type), value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                kvp.Value.UpdateValue(s);
                kvp.Value.IsVisible = !DoubleUtility.IsZero(value);
            }
        }
    }

}
