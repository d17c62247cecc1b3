using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load at a node: a force or moment, or a settlement or rotation of the node's support,
    /// along a global axis.
    /// </summary>
    public class NodeLoad : BaseNodeLoad<Node>
    {
        private Node mNode;

        public NodeLoad()
        {
        }

        public NodeLoad(Node node, LoadCase parent)
        {
            mNode = node;
            Parent = parent;
        }

        /// <summary>
        /// A copy with the same ID, case, node and values.
        /// </summary>
        public NodeLoad(NodeLoad other)
            : base(other)
        {
            mNode = other.mNode;
        }

        /// <summary>
        /// A copy of the load's values on another node (used to copy loads to other objects).
        /// </summary>
        public NodeLoad(NodeLoad other, Node node)
            : this(other)
        {
            mNode = node;
            ID = 0;
        }

        public Node Node
        {
            get => mNode;
            set => mNode = value;
        }

        public string NodeName => mNode?.Name;

        /// <summary>
        /// The global axis the load acts along.
        /// </summary>
        public Cartesian Direction => (Cartesian)((int)Type % 3);

        /// <summary>
        /// A support settlement or rotation, which the analysis imposes as a displacement.
        /// </summary>
        public bool IsDisplacement => IsSettlement || IsRotation;

        public override IXRARIX.Data.IBaseData DataElement => mNode;

        public override string ElementName => mNode?.Name;


        /// <summary>
        /// Pressure times width times height.
        /// </summary>
        protected override double UserLoadMagnitude(UserLoadHelper helper) => helper.SignedPressure * helper.Width * helper.Height;

        public override Load Clone() => new NodeLoad(this);

        public override void Assign(Load template) => base.Assign((NodeLoad)template);

        protected override void SetElement(LoadTargets targets, string name) => mNode = targets.Node(name);
    }
}
