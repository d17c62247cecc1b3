using System.Runtime.CompilerServices;
using IXRARIX.Data;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// The link from a model object to the visual that draws it in the 3-D view. The model (in the
    /// engineering library) knows nothing of WPF, so the link is kept here, weakly: a dropped
    /// object takes its link with it.
    /// </summary>
    public static class DataVisualExtensions
    {
        private static readonly ConditionalWeakTable<BaseData, BaseVisual3D> mVisuals = new ConditionalWeakTable<BaseData, BaseVisual3D>();

        extension(BaseData data)
        {
            /// <summary>The visual that draws the object; null when it has none.</summary>
            public BaseVisual3D Visual => data != null && mVisuals.TryGetValue(data, out BaseVisual3D visual) ? visual : null;

            /// <summary>True when a visual draws the object.</summary>
            public bool HasVisual => data != null && mVisuals.TryGetValue(data, out _);
        }

        /// <summary>
        /// Remembers the visual that draws the object (null forgets it).
        /// </summary>
        public static void SetVisual(this BaseData data, BaseVisual3D visual)
        {
            if (data == null)
                return;
            mVisuals.Remove(data);
            if (visual != null)
                mVisuals.Add(data, visual);
        }

        /// <summary>
        /// Forgets the object's visual, so that the views build a new one.
        /// </summary>
        public static void ResetVisual(this BaseData data)
        {
            if (data != null)
                mVisuals.Remove(data);
        }
    }
}
