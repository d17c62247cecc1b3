/*
 * Drives the property inspector for the selected structural members and pushes material, section
 * and shape edits back through the VA controller. TryConstruct wraps each selected Member in a
 * UIMember and returns null if none are selected. OnObjectsModified first applies template edits.
 * If there are none, it applies a section template, and if there is none of those either, it opens
 * a blob dialog and/or the shape builder for members that need them. It then clears the templates
 * and runs the base refresh. ShowDialog routes the material, parametric, blob and database shape
 * properties to their dialogs, and multi-selections get total length and weight rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Dialogs.Shapes;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class MemberInspector : VABaseInspector<UIMember>
    {
        // GLOBAL PROPERTIES
        private readonly ReadOnlyPropertyInfo mTotalLength;
        /// <summary>
        /// Both totals are listed only when more than one member is selected, but they are
        /// recomputed on every refresh.
        /// </summary>
        private readonly ReadOnlyPropertyInfo mTotalWeight;

        /// <summary>
        /// Attempt to construct. Fails if no member elements are selected or present.
        /// </summary>
        /// <returns>A new inspector or null</returns>
        public static MemberInspector TryConstruct()
        {
            var uiMembers = GetUIMembers();

            // GetUIMembers returns a list, so Any does not run the selection query again.
            if (uiMembers.Any())
                return new MemberInspector(uiMembers);

            return null;
        }

        /// <summary>
        /// Get UI Members
        /// </summary>
        private static IEnumerable<UIMember> GetUIMembers()
        {
            if (!VA.Controller.IsProjectOpen)
                return Enumerable.Empty<UIMember>();

            // ToList fixes the wrappers at call time, so later selection changes appear only
            // through GetUIObjects.
            var uiMembers = VA.Controller.Project.Model.Members
                .Where(d => d.IsSelected)
                .Select(d => new UIMember(d))
                .ToList();

            return uiMembers;
        }

        public MemberInspector(IEnumerable<UIMember> uiMembers) : base(uiMembers)
        {
            // GLOBAL ITEMS

            mTotalLength = new ReadOnlyPropertyInfo(
                "TotalLength", "Total Length", "Cumulative length of all the selected members",
                "Information", "error");
            mTotalWeight = new ReadOnlyPropertyInfo(
                "TotalWeight", "Total Weight", "Cumulative weight of all the selected members",
                "Information", "error");
        }

        protected override IEnumerable<UIMember> GetUIObjects()
        {
            return GetUIMembers();
        }

        //global
        public override void OnObjectsModified()
        {
            //Item modified 

            var modifications = InspectorUtilites.CollectModifiedObjects<Member, UIMember>(mObjects, GetPair);
            // Template edits take priority: when any exist, section templates and the blob and
            // shape builder dialogs are not considered in this call.
            if (modifications.Count > 0)
            {
                VA.Controller.ModifyMembers(modifications);
            }
            else
            {
                // get a list of member if we selected members with the same section.
                ISection section = null;
                var members = new List<Member>();
                foreach (var uiMember in mObjects)
                {
                    // Only members carrying a section template are gathered, and the first
                    // template found supplies the section.
                    if (uiMember.SectionTemplate != null)
                    {
                        if (section == null)
                            section = uiMember.SectionTemplate;

                        members.Add(uiMember.WrappedMember);
                    }
                }

                // Every gathered member receives the section taken from the first template found.
                // For example, templates S1 then S2 give both members S1.
                if (section != null && members.Count > 0)
                {
                    VA.Controller.ModifyMembers(members, section);
                }
                else
                {
                    // for multiple-selected members, we still have some member requires blob dialog and some needs
                    // shape builder dialog, we need to be able to isolate them and create a particular dialog 
                    // for each case

                    // variables
                    var needBlob = false;
                    var needShapeBuilder = false;

                    // collect members
                    members = new List<Member>();
                    var shapeBuilderMembers = new List<Member>();
                    foreach (UIMember uiMember in mObjects)
                    {
                        // A member that needs the blob dialog is never also put in the
                        // shape-builder group.
                        if (uiMember.NeedBlobDialog)
                        {
                            needBlob = true;
                            members.Add(uiMember.WrappedMember);
                        }
                        else if (uiMember.NeedShapeBuilder)
                        {
                            needShapeBuilder = true;
                            shapeBuilderMembers.Add(uiMember.WrappedMember);
                        }
                    }

                    // set up means-of-sections
                    if (needBlob && members.Count > 0)
                    {
                        // The predicate returns true only when no existing member section already
                        // has the given name.
                        Func<string, bool> ContainsAllNames =
                                name => (VA.Controller.Project.Model.MemberSections.All(sec => sec.SectionName != name));
                        // Passing null opens the dialog with no starting blob. A null result
                        // leaves the blob group unchanged.
                        ProjectBlob newBlob = BlobDialog.ShowDialog(null, ContainsAllNames);
                        if (newBlob != null)
                        {
                            // create new section
                            VA.Controller.ModifyMembers(members, newBlob);
                        }
                    }
                    // Runs independently of the blob branch, so a mixed selection can show both
                    // dialogs in turn.
                    if (needShapeBuilder && shapeBuilderMembers.Count > 0)
                    {
                        DB_Base shape;
                        var windowResult = ShapeBuilder.RunShapebuilder(out shape);
                        // The shape is applied only when RunShapebuilder returns null and also
                        // produces a shape.
                        if (windowResult == null && shape != null)
                        {
                            // create new section
                            VA.Controller.ModifyMembers(shapeBuilderMembers, shape);
                        }
                    }
                }
            }

            //direct modification
            mObjects.ForEach(o => { o.ClearTemplates(); });

            base.OnObjectsModified();
        }

        private ModificationPair<Member> GetPair(UIMember member)
        {
            // A null wrapper and a missing template both yield no pair.
            if (member == null) return null;
            if (member.Template == null) return null;

            return new ModificationPair<Member>(member.WrappedMember, member.Template);
        }

        public override void ShowDialog(string propertyName)
        {
            // Reads mObjects[0] unconditionally, so at least one member must be selected. The
            // first member's material and section seed each dialog.
            var member = mObjects[0].WrappedMember;

            if (propertyName == ReflectionUtils.ExtractPropertyName(() => mObjects[0].Material))
            {
                var mat = MaterialDialog.Show(member.Material);

                if (mat != null)
                {
                    // We need to be able to set one material to multiple members.
                    // Otherwise we end up with each member having its own instance
                    // of the material.
                    foreach (var ui in mObjects)
                        ui.SetMaterial(mat);

                    OnObjectsModified();
                }
            }
            else if (propertyName == ReflectionUtils.ExtractPropertyName(() => mObjects[0].ParametricShape))
            {
                // The dialog edits a parametric clone, so the section stays unchanged unless a
                // shape comes back. That shape then goes to every selected member.
                var pshape = ParametricDialog.ShowShapeDialog(member.Section.ParametricClone());
                if (pshape != null)
                {
                    VA.Controller.ModifyMembers(mObjects.Select(m => m.WrappedMember), pshape);
                }
            }
            else if (propertyName == ReflectionUtils.ExtractPropertyName(() => mObjects[0].BlobShape))
            {
                var section = member.Section;

                var blob = section.BlobClone();
                // A name is accepted if every other section uses a different name. The edited
                // section is exempt, so keeping its own name passes.
                var editedBlob = BlobDialog.ShowDialog(blob, currBlob => VA.Controller.Project.Model.MemberSections.All(sec => sec == section || sec.SectionName != currBlob));
                if (editedBlob != null)
                {
                    // if section name is not modified then this function perform section-wide modification (done by controller)
                    // but if section name is modified then this function performs individual member level modification
                    // (i.e. for those member whose section name is modified)

                    var mod = new MemberSection(section, editedBlob);
                    var result = VA.Controller.ModifyMemberSection(section, mod);
                    if (result)
                    {
                        // collect UI members whose section has been changed due to this modification
                        var modifiedMembers = mObjects
                            .Where(ui => ui.WrappedMember.Section != section)
                            .Select(ui => ui.WrappedMember)
                            .ToList();

                        // Modify individual member section
                        if (modifiedMembers.Count > 0)
                            VA.Controller.ModifyMembers(modifiedMembers, editedBlob);
                    }
                }
            }
            else if (propertyName == ReflectionUtils.ExtractPropertyName(() => mObjects[0].DatabaseShape))
            {
                // Same pattern as the parametric branch, but working on a database clone.
                var db = ShapeDialog.Show(member.Section.DatabaseClone());
                if (db != null)
                {
                    VA.Controller.ModifyMembers(mObjects.Select(m => m.WrappedMember), db);
                }
            }

            // Runs for every property name, including names that matched none of the branches
            // above.
            base.ShowDialog(propertyName);
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var items = base.InspectorItems();

            if (mObjects.Count > 1)
            {
                CalculateTotals();
                items.Add(mTotalLength);
                items.Add(mTotalWeight);
            }

            return items;
        }

        protected override void RefreshInspectorLevelItems()
        {
            CalculateTotals();
            base.RefreshInspectorLevelItems();
        }

        private void CalculateTotals()
        {
            // This is a deferred query, so each Sum below runs it again against the current
            // wrappers.
            var members = mObjects.Select(o => o.WrappedMember);

            mTotalLength.UpdateValue(Unit.show(ETUnit.LENGTH_LARGE_UNIT, members.Sum(m => m.Length), ETUnitFormat.NICE_UNIT, -1));
            // Weight leaves out rigid links. For example, members of 10 and 20 plus a rigid link
            // of 5 total 30, shown in the force unit.
            mTotalWeight.UpdateValue(Unit.show(ETUnit.FORCE_UNIT, members.Where(m => !m.IsARigidLink).Sum(m => m.Weight), ETUnitFormat.NICE_UNIT, -1));
        }
    }
}
