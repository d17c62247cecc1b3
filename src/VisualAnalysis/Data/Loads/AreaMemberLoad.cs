using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A member load the load generation made from an area load: a distributed load between
    /// two offsets along a member, acting along a global direction. Immutable.
    /// </summary>
    public class AreaMemberLoad
    {
        public AreaMemberLoad(Member member, Line3D memberLocation, ImmutableVector loadDirection, MemberLoadType loadType,
            double startOffset, double endOffset, double startMagnitude, double endMagnitude)
        {
            Member = member;
            MemberLocation = memberLocation;
            LoadDirection = loadDirection;
            LoadType = loadType;
            StartOffset = startOffset;
            EndOffset = endOffset;
            StartMagnitude = startMagnitude;
            EndMagnitude = endMagnitude;
        }

        public Member Member { get; }

        /// <summary>
        /// The member's line (start to end).
        /// </summary>
        public Line3D MemberLocation { get; }

        /// <summary>
        /// The unit vector the load acts along.
        /// </summary>
        public ImmutableVector LoadDirection { get; }

        public MemberLoadType LoadType { get; }

        public double StartOffset { get; }

        public double EndOffset { get; }

        public double StartMagnitude { get; }

        public double EndMagnitude { get; }
    }
}
