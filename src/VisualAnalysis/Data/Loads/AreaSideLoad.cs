using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load spread along an area side, per unit length: a force or moment, or a settlement or
    /// rotation of the side's support, along a global axis (the node load types).
    /// </summary>
    public class AreaSideLoad : BaseNodeLoad<AreaSide>
    {
        private AreaSide mSide;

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

        public override IXRARIX.Data.IBaseData DataElement => mSide;

        public override string ElementName => mSide?.Name;

        /// <summary>
        /// Pressure times tributary width.
        /// </summary>
        protected override double UserLoadMagnitude(UserLoadHelper helper) => helper.SignedPressure * helper.Width;

        public override Load Clone() => new AreaSideLoad(this);

        public override void Assign(Load template) => base.Assign((AreaSideLoad)template);

        protected override void SetElement(LoadTargets targets, string name) => mSide = targets.AreaSide(name);
    }
}
