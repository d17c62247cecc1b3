using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load at a node: a force or moment, or a settlement or rotation of the node's support,
    /// along a global axis.
    /// </summary>
    public class NodeLoad : Load
    {
        private Node mNode;
        private NodeLoadType mType = NodeLoadType.ForceY;
        private double mMagnitude;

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
            mType = other.mType;
            mMagnitude = other.mMagnitude;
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

        public NodeLoadType Type
        {
            get => mType;
            set => mType = value;
        }

        public double Magnitude
        {
            get => mMagnitude;
            set => mMagnitude = value;
        }

        /// <summary>
        /// The global axis the load acts along.
        /// </summary>
        public Cartesian Direction => (Cartesian)((int)mType % 3);

        public bool IsForce => mType <= NodeLoadType.ForceZ;

        public bool IsMoment => mType >= NodeLoadType.MomentX && mType <= NodeLoadType.MomentZ;

        public bool IsSettlement => mType >= NodeLoadType.SettlementX && mType <= NodeLoadType.SettlementZ;

        public bool IsRotation => mType >= NodeLoadType.RotationX;

        /// <summary>
        /// A support settlement or rotation, which the analysis imposes as a displacement.
        /// </summary>
        public bool IsDisplacement => IsSettlement || IsRotation;

        public override object DataElement => mNode;

        public override string ElementName => mNode?.Name;

        /// <summary>
        /// Forces can come from the user-load library (pressure times width times height).
        /// </summary>
        public override bool CanBeUserLoad => IsForce;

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

        protected override void ApplyUserLoad(UserLoadHelper helper)
        {
            if (!IsForce)
                mType = (NodeLoadType)((int)mType % 3);
            mMagnitude = helper.SignedPressure * helper.Width * helper.Height;
        }

        public override Load Clone() => new NodeLoad(this);

        public override void Assign(Load template)
        {
            base.Assign(template);
            var other = (NodeLoad)template;
            mType = other.mType;
            mMagnitude = other.mMagnitude;
        }

        public override void Scale(double factor, double increment)
        {
            base.Scale(factor, increment);
            mMagnitude = mMagnitude * factor + increment;
        }

        public override bool IsSameLoad(Load other)
        {
            return base.IsSameLoad(other) && other is NodeLoad n && n.mType == mType && DoubleUtility.Equals(n.mMagnitude, mMagnitude);
        }

        protected override void SetElement(LoadTargets targets, string name) => mNode = targets.Node(name);

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write((int)mType);
            stream.Write(mMagnitude);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mType = (NodeLoadType)stream.ReadInt32();
            mMagnitude = stream.ReadDouble();
        }
    }
}
