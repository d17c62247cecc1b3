using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The project settings, the sticky notes and the units.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// Takes the template's settings. What becomes out of date depends on the earliest stage
        /// the change reaches (<see cref="CriteriaChange.Level"/>): model settings drop the mesh
        /// and everything after it, load and analysis settings the generated loads and results,
        /// design settings the unity checks. Disabling connection design removes the connection
        /// groups.
        /// </summary>
        public Change ModifyCriteria(VACriteria template)
        {
            if (template == null)
            {
                return new Change(ChangeType.Criteria, "No settings were given.");
            }
            var change = new CriteriaChange(mCriteria, template);
            switch (change.Level)
            {
                case CriteriaChange.PipelineLevel.Model:
                    change.InvalidateAll();
                    break;
                case CriteriaChange.PipelineLevel.Loads:
                    change.DeleteAreaLoads = true;
                    change.InvalidateResults();
                    break;
                case CriteriaChange.PipelineLevel.Design:
                    change.DeleteUnityChecks = true;
                    break;
            }
            mCriteria.CopyFrom(template);
            if (change.ChangedConnections && !template.EnableConnectionDesign)
            {
                // Disabling connection design deletes the connection groups.
                foreach (var group in mDesign.ConnectionGroups.ToList())
                {
                    mDesign.RemoveConnectionGroup(group);
                    change.Remove((BaseData)group);
                }
            }
            DropDerivedData(change);
            return change;
        }

        /// <summary>
        /// The display units changed; nothing in the project changes, the views redraw.
        /// </summary>
        public Change UnitsChange()
        {
            return new Change(ChangeType.Units);
        }

        /// <summary>
        /// Adds a note; a name already used by another note is refused.
        /// </summary>
        public Change AddNote(StickeyNote note)
        {
            if (note == null)
            {
                return Refuse("No note was given.");
            }
            if (mNotes.Any(n => n.Name == note.Name))
            {
                return Refuse($"A note named {note.Name} already exists.");
            }
            mNotes.Add(note);
            var change = new Change(ChangeType.Data);
            change.Add(note);
            return change;
        }

        /// <summary>
        /// Gives the note the template's text, place and kind.
        /// </summary>
        public Change ModifyNote(StickeyNote original, StickeyNote template)
        {
            if (original == null || template == null || !mNotes.Contains(original))
            {
                return Refuse("The note is not in the project.");
            }
            original.CopyFrom(template);
            var change = new Change(ChangeType.Data);
            change.Modify(original);
            return change;
        }
    }
}
