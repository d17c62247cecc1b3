/*
 * Shows and edits the member loads selected in the visible service load case, plus two read-only
 * rows naming the loaded members and their length range. The static factory and GetUIObjects share
 * one query, so the inspector rebuilds from the same selection each time. Edits wait as templates
 * on the UI objects until OnObjectsModified pairs them with their originals. The pairs are then
 * swapped in locally or sent to the controller, and every template is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class MemberLoadInspector : VABaseInspector<UIMemberLoad>
    {
        /// <summary>
        /// Returns null when no member load is selected, so a caller can skip this inspector;
        /// inspectors made here always send edits to the controller (justBuild false).
        /// </summary>
        public static MemberLoadInspector TryConstruct()
        {
            var uiMemberLoads = GetUIMemberLoads();
            return uiMemberLoads.Any() ? new MemberLoadInspector(uiMemberLoads, false) : null;
        }

        private static IEnumerable<UIMemberLoad> GetUIMemberLoads()
        {
            var visibleLoadCase = VAModelFilter.Filter.VisibleServiceCase;

            // Yields nothing when no project is open or no service case is visible; otherwise it
            // wraps each selected load of that case and materialises the list once with ToList.
            return VA.Controller.IsProjectOpen && visibleLoadCase != null ? visibleLoadCase.MemberLoads
                .Where(d => d.IsSelected)
                .Select(d=>new UIMemberLoad(d,visibleLoadCase, false)).ToList() : Enumerable.Empty<UIMemberLoad>();
        }

        /// <summary>
        /// When true, edits replace the wrapped loads inside the UI objects instead of going to the
        /// controller.
        /// </summary>
        bool mJustBuild;
        readonly ReadOnlyPropertyInfo mOnMembers;
        readonly ReadOnlyPropertyInfo mLength;


        public MemberLoadInspector(IEnumerable<UIMemberLoad> uiMemberLoads, bool justBuild) : base(uiMemberLoads)
        {
            mJustBuild = justBuild;
            mOnMembers = new ReadOnlyPropertyInfo("OnMembers", "On Member(s)", "Member(s) loaded", "Placement", "error");
            mLength = new ReadOnlyPropertyInfo("Length", "Member Length(s)", "Length of selected member(s)", "Placement", "error");
        }

        protected override IEnumerable<UIMemberLoad> GetUIObjects()
        {
            return GetUIMemberLoads();
        }



        public override void OnObjectsModified()
        {
        // GetPair turns each object that holds a template into an original/template pair.
        ModificationSet<MemberLoad> pairSet = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if(pairSet.Count > 0)
            {
                if(mJustBuild)
                {
                    foreach(var pair in pairSet)
                    {
                        var ui = mObjects.FirstOrDefault(ui => ui.WrappedLoad == pair.Original);
                        if(ui != null)
                        {
                            // Points the UI object at the edited load, so later reads see the new
                            // values without touching the model.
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
                // With no template changes, any edit is handed to the objects' load helpers
                // instead.
                UIUserLoadHelper.Handle(mObjects.Select(o=>o.UILoadHelper));
            }

            // Templates are dropped before the base refresh so the next edit starts from the
            // current loads.
            mObjects.ForEach(o => o.ClearTemplate());
            base.OnObjectsModified();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var res = base.InspectorItems();

            CalculateTotals();
            res.Add(mOnMembers);
            res.Add(mLength);
            return res;
        }

        protected override void RefreshInspectorLevelItems()
        {
            CalculateTotals();
            base.RefreshInspectorLevelItems();
        }

        private void CalculateTotals()
        {
            var allMembers = "";
            var minLength = double.MaxValue;
            var maxLength = double.MinValue;

            foreach(UIMemberLoad uiLoad in mObjects)
            {
                allMembers += uiLoad.WrappedLoad.MemberName + ", ";
                minLength = Math.Min(minLength, uiLoad.WrappedLoad.Member.Length);
                maxLength = Math.Max(maxLength, uiLoad.WrappedLoad.Member.Length);
            }

            // Drops the trailing separator: names B1 and B2 give "B1, B2, " and become "B1, B2".
            allMembers = allMembers.Substring(0, allMembers.Length - 2);

            // A list longer than 20 characters collapses to a count, for example five members
            // become "5 Members".
            if(allMembers.Length > 20)
            {
                allMembers = mObjects.Count.ToString() + " Members";
            }

            // The minimum is formatted without its unit and the maximum with it, so a range reads
            // as two numbers sharing one unit.
            var minLengthString = Unit.show(ETUnit.LENGTH_LARGE_UNIT, minLength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            var maxLengthString = Unit.show(ETUnit.LENGTH_LARGE_UNIT, maxLength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

            if(mObjects.Count > 1)
            {
                mLength.UpdateValue(minLengthString + "-> " + maxLengthString);
            }
            else
            {
                mLength.UpdateValue(maxLengthString);
            }

            mOnMembers.UpdateValue(allMembers);
        }

        private ModificationPair<MemberLoad> GetPair(UIMemberLoad uiLoad)
        {
            if (uiLoad != null && uiLoad.Template != null)
            {
                return new ModificationPair<MemberLoad>(uiLoad.WrappedLoad,  uiLoad.Template);
            }
            return null;
        }
    }
}
