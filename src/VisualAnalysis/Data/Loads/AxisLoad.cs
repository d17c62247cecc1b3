using System.IO;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load of one of the node load types: a force or moment, or a settlement or rotation of a
    /// support, along a global axis, with its magnitude. The values shared by node and area-side loads.
    /// </summary>
    public abstract class AxisLoad : Load
    {
        private NodeLoadType mType = NodeLoadType.ForceY;
        private double mMagnitude;

        protected AxisLoad()
        {
        }

        /// <summary>
        /// A copy with the same ID, case and values.
        /// </summary>
        protected AxisLoad(AxisLoad other)
            : base(other)
        {
            mType = other.mType;
            mMagnitude = other.mMagnitude;
        }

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

        /// <summary>
        /// Forces can come from the user-load library.
        /// </summary>
        public override bool CanBeUserLoad => IsForce;

        /// <summary>
        /// The force a user-load library pressure makes on the loaded object.
        /// </summary>
        protected abstract double UserLoadMagnitude(UserLoadHelper helper);

        protected override void ApplyUserLoad(UserLoadHelper helper)
        {
            if (!IsForce)
                mType = (NodeLoadType)((int)mType % 3);
            mMagnitude = UserLoadMagnitude(helper);
        }

        public override void Assign(Load template)
        {
            base.Assign(template);
            var other = (AxisLoad)template;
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
            return base.IsSameLoad(other) && other is AxisLoad a && a.mType == mType && DoubleUtility.Equals(a.mMagnitude, mMagnitude);
        }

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
