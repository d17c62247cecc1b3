// Stand-in for the outside DXF library, written from its callers: how entities are drawn for a graphics factory.
using WW.Drawing;

namespace WW.Cad.Drawing {
    public class GraphicsConfig {
        /// <param name="fill">Whether closed areas (solids, 3D faces) are handed on as filled paths.</param>
        /// <param name="color">The colour every entity is drawn in.</param>
        public GraphicsConfig(bool fill, ArgbColor color) {
            Fill = fill;
            Color = color;
        }

        internal bool Fill { get; }
        internal ArgbColor Color { get; }

        /// <summary>
        /// Segments for a full circle; an arc gets its share of them by its sweep.
        /// </summary>
        public short NoOfArcLineSegments { get; set; } = 36;

        /// <summary>
        /// The fewest segments a full circle gets, whatever NoOfArcLineSegments says.
        /// </summary>
        public short NoOfArcLineSegmentsMinimum { get; set; } = 8;

        /// <summary>
        /// Segments for a spline. Kept for callers: the stand-in reads no spline entities.
        /// </summary>
        public short NoOfSplineLineSegments { get; set; } = 36;

        /// <summary>
        /// Kept for callers: curves are handed on as shapes, and the epsilon given to IShape4D.ToPolylines4D decides
        /// which short segments are dropped.
        /// </summary>
        public double ShapeFlattenEpsilon { get; set; }

        internal int SegmentsFor(double sweep) {
            int circle = System.Math.Max(NoOfArcLineSegments, NoOfArcLineSegmentsMinimum);
            return System.Math.Max(1, (int)System.Math.Ceiling(circle * System.Math.Abs(sweep) / (2 * System.Math.PI) - 1e-9));
        }
    }
}
