using System;
using System.Collections.Generic;
using IXRARIX.Data;
using IXRARIX.Data.Grids;
using IXRARIX.UI.Inspector;

namespace IXRARIX.UI.Graphics.Grids
{
    /// <summary>
    /// The inspector of the project's drawing grids (<see cref="GridManager.Manager"/>). Every
    /// edit of a grid is reported through the action given to the constructor, which broadcasts
    /// the grid change and marks the project modified.
    /// </summary>
    public class GridInspector : IXRARIX.UI.Inspector.Inspector
    {
        private readonly Action mOnGridChanged;
        private readonly bool mStartCollapsed;

        /// <param name="onGridChanged">Called after every change of the grids.</param>
        /// <param name="startCollapsed">True to show the grid categories closed at first.</param>
        public GridInspector(Action onGridChanged, bool startCollapsed)
        {
            mOnGridChanged = onGridChanged;
            mStartCollapsed = startCollapsed;
        }

        protected override IEnumerable<UIObject> Objects => new[] { GridManager.Manager };

        protected override bool CategoryStartsExpanded(string categoryName) => !mStartCollapsed;

        public override void OnObjectsModified()
        {
            mOnGridChanged?.Invoke();
        }

        /// <summary>
        /// Shows the grids' values again after a change; a project change (opened, closed or read
        /// layout) brings other grids, so the rows are built again.
        /// </summary>
        public void OnChange(bool isProjectChange)
        {
            if (isProjectChange)
                OnCategoriesInvalid();
            else
                Refresh();
        }

        /// <summary>
        /// Adds the grids to the drawing or removes them from it (the grid lines are kept), and
        /// reports the change.
        /// </summary>
        public void AddOrRemoveGrids()
        {
            GridManager.Manager.Show = !GridManager.Manager.Show;
            Refresh(nameof(GridManager.Show));
            mOnGridChanged?.Invoke();
        }
    }
}
