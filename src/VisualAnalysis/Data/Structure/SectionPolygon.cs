using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using Point3D = IXRARIX.Core.Geometry.Point3D;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// One closed loop of a member section as drawn: its corners in section coordinates (x along
    /// the width, y along the depth, centroid at the origin, z = 0), with the extents the views
    /// size text and symbols by.
    /// </summary>
    public class SectionPolygon
    {
        private readonly List<Point3D> mCorners;

        public SectionPolygon(IEnumerable<Point3D> corners)
        {
            mCorners = corners.ToList();
        }

        /// <summary>
        /// The corners in order around the loop (the last joins the first).
        /// </summary>
        public IReadOnlyList<IPoint3D> CornerPoints => mCorners;

        /// <summary>
        /// The extent of the loop along the section's x axis (its width).
        /// </summary>
        public double MaximumLengthX => mCorners.Count == 0 ? 0 : mCorners.Max(p => p.X) - mCorners.Min(p => p.X);

        /// <summary>
        /// The extent of the loop along the section's y axis (its depth).
        /// </summary>
        public double MaximumLengthY => mCorners.Count == 0 ? 0 : mCorners.Max(p => p.Y) - mCorners.Min(p => p.Y);

        /// <summary>
        /// The longer side of the box around the loop: the section's largest dimension.
        /// </summary>
        public double LongestSide => Math.Max(MaximumLengthX, MaximumLengthY);
    }
}
