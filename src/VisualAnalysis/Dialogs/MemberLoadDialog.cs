/*
 * Builds one member load for each selected member of the project model and shows the loads in an
 * inspector for editing. Every new load starts as a copy of a static template that all instances
 * share. When the user adds, each UI load becomes one or more loads, because special point groups
 * expand into many point loads. The loads go to the controller for the selected case in one call,
 * and on success the first of them becomes the template for the next opening. Changing the case
 * updates the load types and then rebuilds the loads against the current members, matched by ID,
 * so edits are kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Inspectors;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class MemberLoadDialog : LoadDialog
    {
        /// <summary>
        /// Shared by every instance. The static constructor sets its defaults, and
        /// UpdatePersistance replaces it after a successful add.
        /// </summary>
        private static MemberLoad mLoadTemplate;

        public MemberLoadDialog(Window owner)
            : base(owner)
        {
            Title = "Add Member Load(s)";
            // One UI load per selected member. GetInitialLoad fits each one to its own member's
            // length.
            mInspector.Inspector = new MemberLoadInspector(SelectedMembers.Select(m => new UIMemberLoad(GetInitialLoad(m), SelectedCase, true)), true);
        }

        #region Overrides of WindowBase

        protected override bool AddLoads()
        {
            // Flattens every UI load into plain member loads, so the controller receives them in a
            // single call.
            var loads = GetCurrentUILoads().SelectMany(l => GetLoads(l)).ToList();

            if (VA.Controller.AddLoads(loads, SelectedCase))
            {
                // Only the first load of the added list is used as the template for later dialogs.
                UpdatePersistance(loads.FirstOrDefault());
                return true;
            }

            return false;
        }

        protected override void ResetProjectReferences()
        {
            base.ResetProjectReferences();

            // The edited loads are read before the inspector is replaced, so their values survive
            // the rebuild.
            var list = GetCurrentUILoads().Select(ui => ui.WrappedLoad).ToList();
            var replacement = new List<UIMemberLoad>();

            foreach (var member in SelectedMembers)
            {
                // Matched by member ID. A selected member with no matching load gets no load, and
                // a load whose member is no longer selected is dropped.
                var match = list.FirstOrDefault(l => l.Member.ID == member.ID);
                if (match != null)
                {
                    // Copies the matched load's values onto the current member object and attaches
                    // it to the current case.
                    var load = new MemberLoad(match, member) { Parent = SelectedCase };
                    replacement.Add(new UIMemberLoad(load, SelectedCase, true));
                }
            }

            mInspector.Inspector = new MemberLoadInspector(replacement, true);
        }

        protected override void OnSelectedCaseChanged()
        {
            // Does nothing until the window is initialized, since the loads and the inspector it
            // touches come from the constructor.
            if (!IsInitialized)
                return;

            base.OnSelectedCaseChanged();

            if (SelectedCase != null)
            {
                foreach (var load in GetCurrentUILoads())
                    load.UpdateLoadTypes(SelectedCase);

                if (mInspector != null)
                    mInspector.Inspector.Refresh();

                // Runs after the type update, so the rebuilt inspector wraps loads that already
                // carry the new case's types.
                ResetProjectReferences();
            }
        }

        #endregion

        #region Helpers

        private static IEnumerable<Member> SelectedMembers
        {
            // Queried again on each access, so it always reflects the current selection.
            get { return VA.Controller.Project.Model.Members.Where(n => n.IsSelected); }
        }

        private IEnumerable<UIMemberLoad> GetCurrentUILoads()
        {
            // Gives an empty sequence when there is no inspector or no content, so callers can
            // loop without null checks.
            return mInspector == null || mInspector.Inspector == null ? Enumerable.Empty<UIMemberLoad>() : ((MemberLoadInspector)mInspector.Inspector).UIObjects;
        }

        private static List<MemberLoad> GetLoads(UIMemberLoad load)
        {
            var loads = new List<MemberLoad>();
            if (load.IsSpecialPointLoadGroup)
            {
                var member = load.WrappedLoad.Member;
                switch (load.SpecialGroupType)
                {
                    case UIMemberLoad.UILoadTypes.Evenly_Spaced_Points:
                        // Offsets run from the first offset up to but excluding the member length,
                        // e.g. offset 2, spacing 3, length 10 gives points at 2, 5 and 8. A
                        // spacing is always positive, as its Units range refuses zero or less.
                        for (var offset = load.EvenlySpacedOffset; offset < member.Length; offset += load.EvenlySpacedSpacing)
                        {
                            // Each point is a copy of the wrapped load in which only the start
                            // offset changes.
                            var pointLoad = new MemberLoad(load.WrappedLoad);
                            pointLoad.StartOffset = offset;
                            loads.Add(pointLoad);
                        }
                        break;
                    case UIMemberLoad.UILoadTypes.Fractional_Span_Points:
                        // Splits the span into equal parts, e.g. length 12 with 4 points gives
                        // spacing 3 and inner points at 3, 6 and 9. With OnEnds, points at 0 and
                        // 12 are added, for five loads in all.
                        var spacing = member.Length / load.FractionalPoints;
                        if (load.OnEnds)
                        {
                            var startLoad = new MemberLoad(load.WrappedLoad);
                            startLoad.StartOffset = 0;
                            loads.Add(startLoad);

                            var endLoad = new MemberLoad(load.WrappedLoad);
                            endLoad.StartOffset = member.Length;
                            loads.Add(endLoad);
                        }
                        // Inner points are counted by index, so rounding cannot add an extra point
                        // close to the end.
                        for (var i = 1; i < load.FractionalPoints; i++)
                        {
                            var pointLoad = new MemberLoad(load.WrappedLoad);
                            pointLoad.StartOffset = spacing * i;
                            loads.Add(pointLoad);
                        }
                        break;
                }
            }
            else
                loads.Add(load.WrappedLoad);
            return loads;
        }

        
        static MemberLoadDialog()
        {
            // Defaults used until the first successful add replaces the template.
            mLoadTemplate = new MemberLoad()
            {
                LoadType = MemberLoadType.Uniform,
                Direction = MemberLoadDirection.ShearLocalY,
                IsProjected = false,
                StartMagnitude = -0.08333333333333333,
                EndMagnitude = -0.08333333333333333,
                IsFullLength = true,
                IceThickness = 0.5,
                WindPressureOverride = 0.0001388888888888889,
                UseASCE7IceWind = true,
                ReverseASCE7WindDirection = false,
                OverrideCfValue = 1.0,
                OverrideCf = false
            };
        }

        private static void UpdatePersistance(MemberLoad load)
        {
            // Ice weight and wind-on-ice loads never become the template, so it keeps the last
            // load of any other type.
            if (load.LoadType != MemberLoadType.WindOnIce && load.LoadType != MemberLoadType.IceWeight)
                mLoadTemplate = new MemberLoad(load);
        }

        private MemberLoad GetInitialLoad(Member member)
        {
            // A copy of the template bound to this member and the selected case.
            var load = new MemberLoad(mLoadTemplate, member) { Parent = SelectedCase };

            // For an ice type, the load comes back without offset adjustment unless the case is a
            // service case with a matching source. Ice weight needs the Ice_Weight_Loads source,
            // and wind on ice needs a source that IsWind accepts.
            if (load.LoadType == MemberLoadType.WindOnIce || load.LoadType == MemberLoadType.IceWeight)
            {
                var serviceCase = SelectedCase as ServiceCase;
                if (serviceCase == null)
                    return load;

                if (load.LoadType == MemberLoadType.IceWeight && serviceCase.LoadSource != IXRARIX.Data.Load.LoadSource.Ice_Weight_Loads)
                    return load;

                if (load.LoadType == MemberLoadType.WindOnIce && !IXRARIX.Data.Load.LoadUtilities.IsWind(serviceCase.LoadSource))
                    return load;
            }

            // The template may come from a longer member, e.g. an end offset of 20 on a member 15
            // long becomes 15.
            if (load.EndOffset > member.Length)
                load.EndOffset = member.Length;

            // A full-length load spans the whole member. A concentrated load is placed at midspan
            // instead, e.g. length 10 gives a start offset of 5.
            if (load.IsFullLength)
            {
                load.EndOffset = load.Member.Length;
                if (load.LoadType == MemberLoadType.Concentrated)
                    load.StartOffset = (load.Member.Length / 2);
                else
                    load.StartOffset = 0;
            }
            else if (load.StartOffset >= load.EndOffset || load.StartOffset < 0 || load.StartOffset > load.Member.Length || load.EndOffset <= 0 || load.EndOffset > load.Member.Length)
            {
                // Any invalid range falls back to the same defaults as a full-length load: start
                // not before end, or either offset outside zero to the member length.
                load.EndOffset = load.Member.Length;
                if (load.LoadType == MemberLoadType.Concentrated)
                    load.StartOffset = (load.Member.Length / 2);
                else
                    load.StartOffset = 0;
            }

            return load;
        }

        #endregion
    }
}
