// Stand-in for the maker's separate ShapeBuilder program, which is not rebuilt: every hand-over is refused with a
// message the callers show, and no shape comes back.
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// Hands the making of a custom section to the maker's separate ShapeBuilder program. That
    /// program is not part of this build, so the hand-over is refused with a message the callers
    /// can show, and no shape comes back.
    /// </summary>
    public static class ShapeBuilder
    {
        /// <summary>
        /// The message given when ShapeBuilder cannot be run.
        /// </summary>
        public const string NotAvailable = "ShapeBuilder is not available on this computer, so custom shapes cannot be built.";

        /// <summary>
        /// Runs ShapeBuilder for a new shape. Returns null when it ran (then <paramref name="shape"/>
        /// is the shape built, or null if the user made none), otherwise why it could not run.
        /// </summary>
        public static string RunShapebuilder(out DB_Base shape)
        {
            shape = null;
            return NotAvailable;
        }
    }
}
