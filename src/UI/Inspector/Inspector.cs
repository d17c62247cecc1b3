using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// What an <see cref="InspectorControl"/> shows: the objects whose properties it lists and
    /// edits together, any rows of its own, and what happens after an edit. A row shared by
    /// several objects is shown once, blank where their values differ, and an edit is set on
    /// every object.
    /// </summary>
    public abstract class Inspector
    {
        private InspectorControl mControl;

        /// <summary>
        /// The objects inspected.
        /// </summary>
        protected abstract IEnumerable<UIObject> Objects { get; }

        /// <summary>
        /// The grid's rows: each browsable property every object has, as one row over all the
        /// objects whose edits end in <see cref="OnObjectsModified"/>. Subclasses add rows of
        /// their own (totals, project-wide settings).
        /// </summary>
        protected virtual List<IXRARIXPropertyInfo> InspectorItems() => CommonRows(InspectedObjects.ToList(), ShowDialog, OnObjectsModified);

        /// <summary>
        /// Brings the subclass's own rows up to date before the grid reads the values again.
        /// </summary>
        protected virtual void RefreshInspectorLevelItems()
        {
            // The rows of the objects read their values themselves; subclasses update the texts
            // of the rows they made (totals, distances).
        }

        /// <summary>
        /// Whether a category is open when the grid is built; by default as the first object
        /// says.
        /// </summary>
        protected virtual bool CategoryStartsExpanded(string categoryName)
            => InspectedObjects.FirstOrDefault()?.CategoryStartsExpanded(categoryName) ?? true;

        /// <summary>
        /// The categories in the order they are shown; by default the order of the rows. A
        /// category left out of the order is shown after the others.
        /// </summary>
        protected virtual List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) => categoryNames.ToList();

        /// <summary>
        /// Called after the grid has set an edit on the objects.
        /// </summary>
        public virtual void OnObjectsModified()
        {
        }

        /// <summary>
        /// Opens the dialog of a dialog row: each object's own, then the values are read again.
        /// Subclasses open the dialogs of the rows they handle and then call this.
        /// </summary>
        public virtual void ShowDialog(string propertyName)
        {
            foreach (var obj in InspectedObjects)
                obj.ShowDialog(propertyName);
            Refresh(propertyName);
        }

        /// <summary>
        /// Reads every value again; rows that became visible or hidden are laid out again.
        /// </summary>
        public void Refresh()
        {
            RefreshInspectorLevelItems();
            mControl?.RefreshRows(null);
        }

        /// <summary>
        /// Reads the value of one row again (and of the subclass's own rows).
        /// </summary>
        public void Refresh(string propertyName)
        {
            RefreshInspectorLevelItems();
            mControl?.RefreshRows(propertyName);
        }

        /// <summary>
        /// Builds the rows again, since which rows and categories there are has changed.
        /// </summary>
        public void OnCategoriesInvalid()
        {
            mControl?.Rebuild();
        }

        /// <summary>
        /// The grid's title, from the first object (plural when there are several); null with
        /// no objects.
        /// </summary>
        public string Heading
        {
            get
            {
                var objects = InspectedObjects.ToList();
                return objects.Count == 0 ? null : objects[0].Heading(objects.Count > 1);
            }
        }

        /// <summary>
        /// True while a text typed in the grid is refused.
        /// </summary>
        public bool HasError => mControl != null && mControl.ErrorList.Count > 0;

        /// <summary>
        /// The rows of the given objects that they all have, each as one row over all of them.
        /// </summary>
        internal static List<IXRARIXPropertyInfo> CommonRows(IReadOnlyList<UIObject> objects, System.Action<string> showDialog, System.Action onModified)
        {
            var items = new List<IXRARIXPropertyInfo>();
            if (objects.Count == 0)
                return items;

            var rowsPerObject = objects.Select(o => o.BrowsableProperties().ToList()).ToList();
            foreach (var row in rowsPerObject[0])
            {
                var same = rowsPerObject.Select(rows => rows.FirstOrDefault(r => row.IsSameProperty(r))).ToList();
                if (same.All(r => r != null))
                    items.Add(new IXRARIXPropertyInfoCollection(showDialog, onModified, same));
            }
            return items;
        }

        internal IEnumerable<UIObject> InspectedObjects => Objects?.Where(o => o != null) ?? Enumerable.Empty<UIObject>();

        internal InspectorControl Control
        {
            get { return mControl; }
            set { mControl = value; }
        }

        internal List<IXRARIXPropertyInfo> Items() => InspectorItems() ?? new List<IXRARIXPropertyInfo>();

        internal bool StartsExpanded(string categoryName) => CategoryStartsExpanded(categoryName);

        internal List<string> CategoryOrder(IEnumerable<string> categoryNames) => CustomCategoryOrder(categoryNames);
    }
}
