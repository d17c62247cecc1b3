using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load at a node: a force or moment, or a settlement or rotation of the node's support,
    /// along a global axis.
    /// </summary>
    public class NodeLoad : AxisLoad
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
        /// The text of a load type, e.g. "Force X" or "Settlement Z".
        /// </summary>
        public static string NodeLoadTypeDisplay(NodeLoadType type)
        {
            string axis = ((Cartesian)((int)type % 3)).ToString();
            switch ((int)type / 3)
            {
                case 0: return "Force " + axis;
                case 1: return "Moment " + axis;
                case 2: return "Settlement " + axis;
                default: return "Rotation " + axis;
            }
        }

        /// <summary>
        /// Pressure times width times height.
        /// </summary>
        protected override double UserLoadMagnitude(UserLoadHelper helper) => helper.SignedPressure * helper.Width * helper.Height;

        public override Load Clone() => new NodeLoad(this);

        public override void Assign(Load template) => base.Assign((NodeLoad)template);

        protected override void SetElement(LoadTargets targets, string name) => mNode = targets.Node(name);
    }
}
