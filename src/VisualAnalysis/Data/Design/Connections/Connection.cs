using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// One end of a member, as a connection to be designed: the member, which end (1 at the
    /// start, 2 at the end) and the node there. Its name is the member's with the end, such as
    /// "M1-1". The project keeps one for each end of every member.
    /// </summary>
    public class Connection : BaseData
    {
        private readonly Member mMember;
        private readonly int mMemberEnd;

        public Connection(Member member, int memberEnd) : base(NameOf(member, memberEnd))
        {
            mMember = member;
            mMemberEnd = memberEnd;
        }

        public static string NameOf(Member member, int memberEnd) => member.Name + "-" + memberEnd;

        public Member Member => mMember;

        /// <summary>
        /// 1 at the member's start, 2 at its end.
        /// </summary>
        public int MemberEnd => mMemberEnd;

        public Node Node => mMemberEnd == 1 ? mMember.Node1 : mMember.Node2;

        /// <summary>
        /// The connection can be designed: it is not the end of a rigid link.
        /// </summary>
        public bool CanCheck => !mMember.IsARigidLink;

        /// <summary>
        /// The outcome of the last connection design; null before one or once the model changed.
        /// </summary>
        public ConnectionCheck Check { get; set; }
    }
}
