using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The design side of a model member: the member, the section a design chose for it and not
    /// yet applied to the model, and its unity checks (null until a design run sets them). The
    /// project keeps one for every member; it takes the member's name.
    /// </summary>
    public class DesignMember : BaseData, IVector3D
    {
        private readonly Member mMember;
        private MemberSection mDesignSection;

        public DesignMember(Member member) : base(member.Name)
        {
            mMember = member;
        }

        public Member Member => mMember;

        /// <summary>
        /// The section a design chose, waiting to be applied to the member; null when there is
        /// none.
        /// </summary>
        public MemberSection DesignSection
        {
            get => mDesignSection;
            set => mDesignSection = value;
        }

        /// <summary>
        /// A chosen section waits to be applied to the model.
        /// </summary>
        public bool ToBeDesigned => mDesignSection != null;

        /// <summary>
        /// A chosen section waits and differs from the member's own.
        /// </summary>
        public bool HasUnSyncedSection => mDesignSection != null && mDesignSection.SectionName != mMember.Section.SectionName;

        /// <summary>
        /// The shape of the section designed: the chosen one when there is one, else the member's.
        /// </summary>
        public ISection Section => (mDesignSection ?? mMember.Section).Shape;

        public string SectionName => (mDesignSection ?? mMember.Section).SectionName;

        public Material Material => mMember.Material;

        public double Length => mMember.Length;

        /// <summary>
        /// The member's vector, Node1 to Node2 (see <see cref="Structure.Member.X"/>).
        /// </summary>
        public double X => mMember.X;

        public double Y => mMember.Y;

        public double Z => mMember.Z;

        /// <summary>
        /// The unity checks of the last design run; null before one or once the model changed.
        /// </summary>
        public MemberCheck Check { get; set; }

        /// <summary>
        /// The worst unity for display, such as "0.853", or "N.A." without checks.
        /// </summary>
        public string PrintMaxUnity => Check == null ? "N.A." : Check.WorstUnity.ToString("0.000");
    }
}
