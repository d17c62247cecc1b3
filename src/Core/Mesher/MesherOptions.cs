using System;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// The settings of the plate mesher. Immutable: each With method returns a changed copy.
    /// Angles are in radians and the spacing in inches; a null maximum angle or spacing leaves it
    /// to the mesher.
    /// </summary>
    public class MesherOptions
    {
        /// <summary>
        /// The triangulation methods the mesher offers.
        /// </summary>
        public enum Algorithm
        {
            Dwyer,
            Incremental,
            SweepLine
        }

        private MesherOptions(Algorithm algorithm, bool smoothMesh, double minimumAngle, double? maximumAngle, double? segmentConstraintSpacing)
        {
            TriangulationAlgorithm = algorithm;
            SmoothMesh = smoothMesh;
            MinimumAngle = minimumAngle;
            MaximumAngle = maximumAngle;
            SegmentConstraintSpacing = segmentConstraintSpacing;
        }

        /// <summary>
        /// Dwyer's divide and conquer, smoothed, with a 20 degree minimum angle and no overrides.
        /// </summary>
        public static MesherOptions Default { get; } = new MesherOptions(Algorithm.Dwyer, true, 20 * Math.PI / 180, null, null);

        public Algorithm TriangulationAlgorithm { get; }

        public bool SmoothMesh { get; }

        public double MinimumAngle { get; }

        public double? MaximumAngle { get; }

        public double? SegmentConstraintSpacing { get; }

        public MesherOptions WithAlgorithm(Algorithm algorithm) => new MesherOptions(algorithm, SmoothMesh, MinimumAngle, MaximumAngle, SegmentConstraintSpacing);

        public MesherOptions WithSmoothMesh(bool smoothMesh) => new MesherOptions(TriangulationAlgorithm, smoothMesh, MinimumAngle, MaximumAngle, SegmentConstraintSpacing);

        public MesherOptions WithMinAngle(double minimumAngle) => new MesherOptions(TriangulationAlgorithm, SmoothMesh, minimumAngle, MaximumAngle, SegmentConstraintSpacing);

        public MesherOptions WithMaxAngle(double? maximumAngle) => new MesherOptions(TriangulationAlgorithm, SmoothMesh, MinimumAngle, maximumAngle, SegmentConstraintSpacing);

        public MesherOptions WithSegmentConstraintSpacing(double? spacing) => new MesherOptions(TriangulationAlgorithm, SmoothMesh, MinimumAngle, MaximumAngle, spacing);
    }
}
