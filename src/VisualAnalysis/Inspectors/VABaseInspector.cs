using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Inspector;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public abstract class VABaseInspector : Inspector
    {
        public virtual bool HandleChange(Data.Change change)
        {
            // Decides how the inspector reacts to a model change; the return value is true while
            // the inspector still has something to show.
            switch (change.Type)
            {
                case Data.ChangeType.Data:
                    // A delete may have removed inspected objects, so the selection is rebuilt
                    // rather than just refreshed; auto-grouped data changes cause no refresh.
                    if (change.IncludedDelete) return ResetObjects();
                    else if (!change.IsAutoGroup) Refresh();
                    return true;
                case Data.ChangeType.Project:
                    return ResetObjects();
                case Data.ChangeType.Criteria:
                    Refresh();
                    return true;
                case Data.ChangeType.Save:
                case Data.ChangeType.MeshingDone:
                case Data.ChangeType.MemberMeshingDone:
                case Data.ChangeType.AreaLoadsDone:
                case Data.ChangeType.AnalysisDone:
                case Data.ChangeType.DesignDone:
                case Data.ChangeType.ModelCheckDone:
                case Data.ChangeType.ResultCheckDone:
                    // These notifications leave the inspected objects and their values as they
                    // are.
                    return true; // nothing to do
                default:
                    // Any change type not listed is handled the safe way, by rebuilding from the
                    // current selection.
                    return ResetObjects();
            }
        }

        /// <summary>
        /// Resets the objects in the inspector upon a change from the Model, such as a new project being opened.
        /// </summary>
        /// <returns>True if the objects are reset and the inspector should be refreshed.</returns>
        protected abstract bool ResetObjects();
    }

    /// <summary>
    /// A base class to provide accessing of UIObject assuming the objects are already IXRARIX.Data.UIObjects.
    /// This is required to avoid having to cast these object after accessing them.
    /// </summary>
    /// <typeparam name="T">Any object inheriting IXRARIX.Data.UIObject</typeparam>
    public abstract class VABaseInspector<T> : VABaseInspector where T : UIObject
    {
        protected readonly List<T> mObjects;

        protected abstract IEnumerable<T> GetUIObjects();

        protected override IEnumerable<UIObject> Objects => mObjects;
         
        /// <summary>
        /// The UIObjects that are currently ready to be inspected in this inspector.
        /// It may no longer reference an object in the model if the change in data was an object being 
        /// deleted from the model, in this case the the inspector has been told it needs refreshed in HandleChange
        /// and ResetObjects should have been called so if the inspector is still being shown the objects will be valid.
        /// </summary>
        public IEnumerable<T> UIObjects => mObjects;

        protected VABaseInspector(IEnumerable<T> uiObjects)
        {
            // The sequence is copied, so later changes to the caller's sequence do not affect the
            // inspector.
            mObjects = uiObjects.ToList();
        }

        protected VABaseInspector(T uiObject)
        {
            mObjects = new List<T>() { uiObject };
        }

        /// <summary>
        /// An inspector of what <see cref="GetUIObjects"/> finds now (the current selection).
        /// </summary>
        protected VABaseInspector()
        {
            mObjects = GetUIObjects().ToList();
        }

        protected override bool ResetObjects()
        {
            // Cleared first, so when the new selection is empty the inspector keeps no stale
            // objects and returns false.
            mObjects.Clear();
            var uiObjects = GetUIObjects();
            if (uiObjects.Any())
            {
                mObjects.AddRange(uiObjects);
                // Categories are invalidated before the refresh, because the new objects may bring
                // a different set of properties.
                OnCategoriesInvalid();
                Refresh();
                return true;
            }

            return false;
        }
    }

}
