using System;
using System.Collections.Generic;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// Helpers for inspectors that edit templates of model objects and hand the edits to the
    /// controller in one command.
    /// </summary>
    public static class InspectorUtilites
    {
        /// <summary>
        /// The (original, template) pairs of the edited objects; an object whose
        /// <paramref name="getPair"/> gives null was not edited and is left out.
        /// </summary>
        public static ModificationSet<TData> CollectModifiedObjects<TData, TUI>(this List<TUI> uiObjects, Func<TUI, ModificationPair<TData>> getPair)
        {
            var set = new ModificationSet<TData>();
            foreach (var uiObject in uiObjects)
                set.Add(getPair(uiObject));
            return set;
        }

        /// <summary>
        /// Collects the edited objects' pairs and, when there are any, hands them to
        /// <paramref name="modify"/> (a controller command).
        /// </summary>
        public static void ModifyObjects<TData, TUI>(this List<TUI> uiObjects, Func<TUI, ModificationPair<TData>> getPair, Func<ModificationSet<TData>, bool> modify)
        {
            var set = uiObjects.CollectModifiedObjects(getPair);
            if (set.Count > 0)
                modify(set);
        }
    }
}
