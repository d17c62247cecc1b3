using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Where an area side lies relative to a boundary polygon it is part of.
    /// </summary>
    public static class AreaSidePolygonExtensions
    {
        /// <summary>
        /// The unit vector in the polygon's plane, normal to the side, that points into the
        /// polygon; null when the side is not one of the polygon's sides or the polygon has no
        /// area.
        /// </summary>
        public static IVector3D SideInwardNormalDirection(this IPolygon3D polygon, AreaSide side)
        {
            if (polygon == null || side?.V1 == null || side.V2 == null)
                return null;
            var corners = polygon.CornerPoints;
            int count = corners.Count;
            double tolerance = side.Model?.NodalTolerance ?? 1e-6;
            for (int i = 0; i < count && count >= 3; i++)
            {
                var a = corners[i];
                var b = corners[(i + 1) % count];
                bool forward = a.IsClose(side.V1, tolerance) && b.IsClose(side.V2, tolerance);
                bool backward = a.IsClose(side.V2, tolerance) && b.IsClose(side.V1, tolerance);
                if (!forward && !backward)
                    continue;
                // The area vector is right-handed with the corner order, so the interior lies to
                // the left of each side walked in that order: normal x side direction.
                Vector3D normal = polygon.AreaVector();
                if (normal.Length == 0)
                    return null;
                var along = new Vector3D(b.X - a.X, b.Y - a.Y, b.Z - a.Z);
                Vector3D inward = normal.Cross(along);
                return inward.Length == 0 ? null : new Vector3D(inward.X, inward.Y, inward.Z, true);
            }
            return null;
        }
    }
}
