using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    /// <summary>
    /// Shows and edits the selected design groups whose code parameters are of type
    /// <typeparamref name="T"/>: the groups' own rows, then the rows of their parameter editors in
    /// the editors' category order. Edits go to the controller as one Modify Design Groups command.
    /// </summary>
    public class DesignParamInspector<T> : VABaseInspector<UIDesignGroup> where T : ParametersBuilder
    {
        /// <summary>
        /// Null when no design group of this parameter type is selected.
        /// </summary>
        public static VABaseInspector TryConstruct()
        {
            var uiGroups = GetUIGroups();
            return uiGroups.Any() ? new DesignParamInspector<T>(uiGroups) : null;
        }

        private static List<UIDesignGroup> GetUIGroups()
        {
            if (!VA.Controller.IsProjectOpen)
                return new List<UIDesignGroup>();

            var project = VA.Controller.Project;
            return project.Design.DesignGroups.Where(g => g.IsSelected && g.Parameters is T)
                          .Select(g => new UIDesignGroup(g, project.LoadManager.LiveLoadReductions)).ToList();
        }

        public DesignParamInspector(IEnumerable<UIDesignGroup> uiGroups) : base(uiGroups)
        {
        }

        protected override IEnumerable<UIDesignGroup> GetUIObjects() => GetUIGroups();

        public override void OnObjectsModified()
        {
            // Only groups holding a template (a rename or edited parameters) are modified.
            mObjects.ModifyObjects(GetPair, VA.Controller.ModifyDesignGroups);
            mObjects.ForEach(g => g.ClearTemplate());
            base.OnObjectsModified();
        }

        private static ModificationPair<DesignGroup> GetPair(UIDesignGroup group)
            => group?.Template == null ? null : new ModificationPair<DesignGroup>(group.Original, group.Template);

        /// <summary>
        /// The groups' rows, then each parameter row the groups' editors have in common.
        /// </summary>
        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var items = base.InspectorItems();
            if (mObjects.Count == 0)
                return items;

            var rowsPerGroup = mObjects.Select(g => g.Parameters.BrowsableProperties().ToList()).ToList();
            foreach (var row in rowsPerGroup[0])
            {
                var same = rowsPerGroup.Select(rows => rows.FirstOrDefault(r => row.IsSameProperty(r))).ToList();
                if (same.All(r => r != null))
                    items.Add(new IXRARIXPropertyInfoCollection(ShowDialog, OnObjectsModified, same));
            }
            return items;
        }

        /// <summary>
        /// The groups' categories first, then the parameter categories in the editor's order.
        /// </summary>
        protected override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames)
        {
            var names = categoryNames.ToList();
            if (mObjects.Count == 0)
                return names;

            var parameterOrder = mObjects[0].Parameters.GetOrderedCategories();
            return names.Where(n => !parameterOrder.Contains(n)).Concat(parameterOrder.Where(names.Contains)).ToList();
        }

        protected override bool CategoryStartsExpanded(string categoryName)
            => mObjects.Count == 0 || mObjects[0].Parameters.CategoryStartsExpanded(categoryName);

        /// <summary>
        /// A parameter row's dialog is its editors'; the edits they make are then applied.
        /// </summary>
        public override void ShowDialog(string propertyName)
        {
            if (mObjects.Count > 0 && mObjects[0].Parameters.BrowsableProperties().Any(p => p.ID == propertyName))
            {
                mObjects.ForEach(g => g.Parameters.ShowDialog(propertyName));
                OnObjectsModified();
            }
            base.ShowDialog(propertyName);
        }
    }
}
