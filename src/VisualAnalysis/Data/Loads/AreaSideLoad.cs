using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load spread along an area side, per unit length: a force or moment, or a settlement or
    /// rotation of the side's support, along a global axis (the node load types).
    /// </summary>
    public class AreaSideLoad : Load
    {
        private AreaSide mSide;
        private NodeLoadType mType = NodeLoadType.ForceY;
        private double mMagnitude;

        public AreaSideLoad()
        {
        }

        public AreaSideLoad(AreaSide side, LoadCase parent)
        {
            mSide = side;
            Parent = parent;
        }

        /// <summary>
        /// A copy with the same ID, case, side and values.
        /// </summary>
        public AreaSideLoad(AreaSideLoad other)
            : base(other)
        {
            mSide = other.mSide;
            mType = other.mType;
            mMagnitude = other.mMagnitude;
        }

        /// <summary>
        /// A copy of the load's values on another side (a new load, ID 0).
        /// </summary>
        public AreaSideLoad(AreaSideLoad other, AreaSide side)
            : this(other)
        {
            mSide = side;
            ID = 0;
        }

        public AreaSide Side
        {
            get => mSide;
            set => mSide = value;
        }

        public string SideName => mSide?.Name;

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

        public bool IsForce => mType <= NodeLoadType.ForceZ;

        public bool IsMoment => mType >= NodeLoadType.MomentX && mType <= NodeLoadType.MomentZ;

        public bool IsSettlement => mType >= NodeLoadType.SettlementX && mType <= NodeLoadType.SettlementZ;

        public bool IsRotation => mType >= NodeLoadType.RotationX;

        public override object DataElement => mSide;

        public override string ElementName => mSide?.Name;

        /// <summary>
        /// Forces can come from the user-load library (pressure times tributary width).
        /// </summary>
        public override bool CanBeUserLoad => IsForce;

        protected override void ApplyUserLoad(UserLoadHelper helper)
        {
            if (!IsForce)
                mType = (NodeLoadType)((int)mType % 3);
            mMagnitude = helper.SignedPressure * helper.Width;
        }

        public override Load Clone() => new AreaSideLoad(this);

        public override void Assign(Load template)
        {
            base.Assign(template);
            var other = (AreaSideLoad)template;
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
            return base.IsSameLoad(other) && other is AreaSideLoad s && s.mType == mType && DoubleUtility.Equals(s.mMagnitude, mMagnitude);
        }

        protected override void SetElement(LoadTargets targets, string name) => mSide = targets.AreaSide(name);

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
