using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// The engine's analysis model: nodes, frame/truss members, plates and ground springs, plus
    /// the structure type. Build it with the Add methods (they number the items), then hand it to
    /// IXRARIX.FEA.Analysis.StaticAnalysis with the load cases.
    /// </summary>
    public class FEModel
    {
        private readonly List<FENode> mNodes = new List<FENode>();
        private readonly List<Member> mMembers = new List<Member>();
        private readonly List<FEPlate> mPlates = new List<FEPlate>();
        private readonly List<FESpring> mSprings = new List<FESpring>();

        public FEStructureType StructureType { get; set; } = FEStructureType.SpaceFrame;

        /// <summary>
        /// Whether the analyses lock the free degrees of freedom that have no stiffness at all;
        /// when false such a degree of freedom makes the structure a mechanism.
        /// </summary>
        public bool LockZeroStiffness { get; set; } = true;

        public IReadOnlyList<FENode> Nodes => mNodes;

        public IReadOnlyList<Member> Members => mMembers;

        public IReadOnlyList<FEPlate> Plates => mPlates;

        public IReadOnlyList<FESpring> Springs => mSprings;

        public FENode AddNode(string name, double x, double y, double z) => AddNode(new FENode(name, x, y, z));

        public FENode AddNode(FENode node)
        {
            node.Index = mNodes.Count;
            mNodes.Add(node);
            return node;
        }

        /// <summary>Adds a member; set its section and material properties on the returned object.</summary>
        public Member AddMember(string name, FENode node1, FENode node2) => AddMember(new Member(name, node1, node2));

        public Member AddMember(Member member)
        {
            member.Index = mMembers.Count;
            mMembers.Add(member);
            return member;
        }

        public FEPlate AddPlate(string name, double thickness, double e, double nu, params FENode[] nodes)
            => AddPlate(new FEPlate(name, nodes) { Thickness = thickness, E = e, Nu = nu });

        public FEPlate AddPlate(FEPlate plate)
        {
            plate.Index = mPlates.Count;
            mPlates.Add(plate);
            return plate;
        }

        public FESpring AddSpring(string name, FENode node, IVector3D direction, double stiffness, bool isRotational = false)
            => AddSpring(new FESpring(name, node, direction, stiffness, isRotational));

        public FESpring AddSpring(FESpring spring)
        {
            spring.Index = mSprings.Count;
            mSprings.Add(spring);
            return spring;
        }
    }
}
