namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A load on a member. Positions are distances from member end 1 (the member end after the
    /// offset) along the member, 0 to Length. A point load uses Start and Magnitude1; a
    /// distributed load runs from Start to End, varying linearly from Magnitude1 to Magnitude2
    /// (force per length of member), a distributed moment likewise (moment per length); a thermal
    /// load is the axial strain Magnitude1, a thermal gradient the curvature Magnitude1 across the
    /// Direction (local y or z), over the whole member. Build them with the static methods.
    /// </summary>
    public class FEMemberLoad
    {
        public FEMemberLoad(Member member, FEMemberLoadType type, FEMemberDirection direction, double start, double end, double magnitude1, double magnitude2)
        {
            Member = member;
            Type = type;
            Direction = direction;
            Start = start;
            End = end;
            Magnitude1 = magnitude1;
            Magnitude2 = magnitude2;
        }

        public Member Member { get; set; }

        public FEMemberLoadType Type { get; set; }

        public FEMemberDirection Direction { get; set; }

        public double Start { get; set; }

        public double End { get; set; }

        public double Magnitude1 { get; set; }

        public double Magnitude2 { get; set; }

        /// <summary>True for a distributed load that covers the whole member.</summary>
        public bool IsFullSpan => (Type == FEMemberLoadType.Distributed || Type == FEMemberLoadType.DistributedMoment) && Start <= 1e-9 * Member.Length && End >= Member.Length * (1 - 1e-9);

        public static FEMemberLoad PointForce(Member member, FEMemberDirection direction, double at, double force)
            => new FEMemberLoad(member, FEMemberLoadType.PointForce, direction, at, at, force, force);

        public static FEMemberLoad PointMoment(Member member, FEMemberDirection direction, double at, double moment)
            => new FEMemberLoad(member, FEMemberLoadType.PointMoment, direction, at, at, moment, moment);

        public static FEMemberLoad Uniform(Member member, FEMemberDirection direction, double perLength)
            => new FEMemberLoad(member, FEMemberLoadType.Distributed, direction, 0, member.Length, perLength, perLength);

        public static FEMemberLoad Linear(Member member, FEMemberDirection direction, double start, double end, double startPerLength, double endPerLength)
            => new FEMemberLoad(member, FEMemberLoadType.Distributed, direction, start, end, startPerLength, endPerLength);

        /// <summary>
        /// A linearly varying distributed moment (per unit length) about the direction's axis from
        /// start to end.
        /// </summary>
        public static FEMemberLoad LinearMoment(Member member, FEMemberDirection direction, double start, double end, double startPerLength, double endPerLength)
            => new FEMemberLoad(member, FEMemberLoadType.DistributedMoment, direction, start, end, startPerLength, endPerLength);

        /// <summary>
        /// A free thermal curvature over the whole member: the thermal coefficient times the
        /// temperature gradient across the section along local y (LocalY) or local z (LocalZ),
        /// positive when the + face expands.
        /// </summary>
        public static FEMemberLoad ThermalGradient(Member member, FEMemberDirection across, double strainPerLength)
            => new FEMemberLoad(member, FEMemberLoadType.ThermalGradient, across, 0, member.Length, strainPerLength, strainPerLength);

        /// <summary>A free axial strain (thermal coefficient times temperature change), positive lengthening.</summary>
        public static FEMemberLoad Thermal(Member member, double strain)
            => new FEMemberLoad(member, FEMemberLoadType.Thermal, FEMemberDirection.LocalX, 0, member.Length, strain, strain);
    }
}
