using System.Linq;
using IXRARIX.Data.Grids;
using IXRARIX.UI.Utilities;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class GraphicsViewport
    {
        /// <summary>
        /// Hands the project's drawing grids (<see cref="GridManager"/>) to the view's grids: their
        /// lines, two end points each, and the grid points the cursor snaps to, in model units as
        /// the view draws. Hidden or empty grids give none.
        /// </summary>
        private void SetGridsFromManager()
        {
            GridManager manager = GridManager.Manager;
            mGrids.SetGrids(manager.Lines.SelectMany(l => new[] { l.Start.ToMediaPoint3D(), l.End.ToMediaPoint3D() }).ToList(),
                            manager.Points.Select(p => p.ToMediaPoint3D()).ToList());
        }
    }
}
