using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Grids
{
    /// <summary>
    /// Keeps the drawing grids of a project and the preferences they are drawn with.
    /// </summary>
    public class GridManager
    {
        /// <summary>
        /// Size in pixels of the marker drawn at the grid point nearest the cursor. The graphic
        /// size preference sets it (VAGraphicSizes), as text like every preference.
        /// </summary>
        public static readonly IntPreference GridHighlightSize = new IntPreference("Grid Highlight Size", 4, 1, 64);
    }
}
