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

        /// <summary>
        /// Null when the options can be used, else why not: every triangle has an angle of at most
        /// 60 degrees and one of at least 60, so the minimum angle must lie between 0 and 60
        /// degrees, the maximum angle between 60 and 180 degrees, and the spacing be positive.
        /// </summary>
        public string IsValid()
        {
            double sixty = Math.PI / 3;
            if (!(MinimumAngle > 0) || MinimumAngle >= sixty)
                return "The minimum element angle must be more than 0 and less than 60 degrees.";
            if (MaximumAngle.HasValue && (!(MaximumAngle.Value > sixty) || MaximumAngle.Value > Math.PI))
                return "The maximum element angle must be more than 60 and at most 180 degrees.";
            if (SegmentConstraintSpacing.HasValue && !(SegmentConstraintSpacing.Value > 0))
                return "The segment constraint spacing must be positive.";
            return null;
        }
    }
}
