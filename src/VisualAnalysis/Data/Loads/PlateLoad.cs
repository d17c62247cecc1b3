using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load on a plate: a pressure normal to it (uniform, given at each corner node, varying
    /// linearly along a global axis across the mesh, or hydrostatic below a fluid level), or a
    /// temperature change or gradient through its thickness.
    /// </summary>
    public class PlateLoad : Load
    {
        private const int mCorners = 4;

        private Plate mPlate;
        private PlateLoadType mLoadType = PlateLoadType.Uniform;
        private readonly double[] mNodePressures = new double[mCorners];
        private Cartesian mHydrostaticAxis = Cartesian.Y;
        private double mHydrostaticDensity;
        private double mFluidLevel;
        private double mLinearStartCoordinate;
        private double mLinearEndCoordinate;
        private double mLinearStartPressure;
        private double mLinearEndPressure;
        private double mThermalIncrease;
        private double mThermalGradient;

        public PlateLoad()
        {
        }

        public PlateLoad(Plate plate, LoadCase parent)
        {
            mPlate = plate;
            Parent = parent;
        }

        /// <summary>
        /// A copy with the same ID, case, plate and values.
        /// </summary>
        public PlateLoad(PlateLoad other)
            : base(other)
        {
            mPlate = other.mPlate;
            CopyValues(other);
        }

        /// <summary>
        /// A copy of the load's values on another plate (a new load, ID 0).
        /// </summary>
        public PlateLoad(PlateLoad other, Plate plate)
            : this(other)
        {
            mPlate = plate;
            ID = 0;
        }

        private void CopyValues(PlateLoad other)
        {
            mLoadType = other.mLoadType;
            Array.Copy(other.mNodePressures, mNodePressures, mCorners);
            mHydrostaticAxis = other.mHydrostaticAxis;
            mHydrostaticDensity = other.mHydrostaticDensity;
            mFluidLevel = other.mFluidLevel;
            mLinearStartCoordinate = other.mLinearStartCoordinate;
            mLinearEndCoordinate = other.mLinearEndCoordinate;
            mLinearStartPressure = other.mLinearStartPressure;
            mLinearEndPressure = other.mLinearEndPressure;
            mThermalIncrease = other.mThermalIncrease;
            mThermalGradient = other.mThermalGradient;
        }

        public Plate Plate
        {
            get => mPlate;
            set => mPlate = value;
        }

        public PlateLoadType LoadType
        {
            get => mLoadType;
            set => mLoadType = value;
        }

        /// <summary>
        /// The axis along which a hydrostatic or linear-across-mesh pressure varies.
        /// </summary>
        public Cartesian HydrostaticAxis
        {
            get => mHydrostaticAxis;
            set => mHydrostaticAxis = value;
        }

        /// <summary>
        /// The fluid's weight per volume.
        /// </summary>
        public double HydrostaticDensity
        {
            get => mHydrostaticDensity;
            set => mHydrostaticDensity = value;
        }

        /// <summary>
        /// The coordinate of the fluid surface along the hydrostatic axis.
        /// </summary>
        public double FluidLevel
        {
            get => mFluidLevel;
            set => mFluidLevel = value;
        }

        public double LinearStartCoordinate
        {
            get => mLinearStartCoordinate;
            set => mLinearStartCoordinate = value;
        }

        public double LinearEndCoordinate
        {
            get => mLinearEndCoordinate;
            set => mLinearEndCoordinate = value;
        }

        public double LinearStartPressure
        {
            get => mLinearStartPressure;
            set => mLinearStartPressure = value;
        }

        public double LinearEndPressure
        {
            get => mLinearEndPressure;
            set => mLinearEndPressure = value;
        }

        public double ThermalIncrease
        {
            get => mThermalIncrease;
            set => mThermalIncrease = value;
        }

        public double ThermalGradient
        {
            get => mThermalGradient;
            set => mThermalGradient = value;
        }

        public override IXRARIX.Data.IBaseData DataElement => mPlate;

        public override string ElementName => mPlate?.Name;

        public override bool CanBeUserLoad => mLoadType == PlateLoadType.Uniform;

        /// <summary>
        /// The pressure at a corner node of the plate: the one pressure of a uniform load, the
        /// node's own pressure of a linear load, or the pressure the linear-across-mesh or
        /// hydrostatic rule gives at the node's coordinate. Temperature loads have none.
        /// </summary>
        public double GetNodePressure(int node)
        {
            switch (mLoadType)
            {
                case PlateLoadType.Uniform:
                    return mNodePressures[0];
                case PlateLoadType.Linear:
                    return mNodePressures[node];
                case PlateLoadType.LinearMesh:
                    return PressureAt(NodeCoordinate(node));
                case PlateLoadType.Hydrostatic:
                    return Math.Max(0.0, mHydrostaticDensity * (mFluidLevel - NodeCoordinate(node)));
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Sets a node's pressure (for a uniform load, node 0 holds the pressure).
        /// </summary>
        public void SetNodePressure(int node, double pressure)
        {
            mNodePressures[node] = pressure;
        }

        private double NodeCoordinate(int node)
        {
            if (mPlate == null)
                return 0.0;
            IPoint3D p = mPlate.ReferencedNode(node);
            if (p == null)
                return 0.0;
            return mHydrostaticAxis == Cartesian.X ? p.X : mHydrostaticAxis == Cartesian.Y ? p.Y : p.Z;
        }

        /// <summary>
        /// The linear-across-mesh pressure at a coordinate: interpolated between the start and
        /// end, and held at the end values beyond them.
        /// </summary>
        private double PressureAt(double coordinate)
        {
            double span = mLinearEndCoordinate - mLinearStartCoordinate;
            if (DoubleUtility.IsZero(span))
                return mLinearStartPressure;
            double ratio = Math.Max(0.0, Math.Min(1.0, (coordinate - mLinearStartCoordinate) / span));
            return mLinearStartPressure + ratio * (mLinearEndPressure - mLinearStartPressure);
        }

        protected override void ApplyUserLoad(UserLoadHelper helper)
        {
            mLoadType = PlateLoadType.Uniform;
            mNodePressures[0] = helper.SignedPressure;
        }

        public override Load Clone() => new PlateLoad(this);

        public override void Assign(Load template)
        {
            base.Assign(template);
            CopyValues((PlateLoad)template);
        }

        /// <summary>
        /// Scales the pressures (or the temperatures of a temperature load).
        /// </summary>
        public override void Scale(double factor, double increment)
        {
            base.Scale(factor, increment);
            for (int i = 0; i < mCorners; ++i)
                mNodePressures[i] = mNodePressures[i] * factor + increment;
            mLinearStartPressure = mLinearStartPressure * factor + increment;
            mLinearEndPressure = mLinearEndPressure * factor + increment;
            mHydrostaticDensity = mHydrostaticDensity * factor + increment;
            mThermalIncrease = mThermalIncrease * factor + increment;
            mThermalGradient = mThermalGradient * factor + increment;
        }

        public override bool IsSameLoad(Load other)
        {
            if (!base.IsSameLoad(other) || !(other is PlateLoad p) || p.mLoadType != mLoadType)
                return false;
            for (int i = 0; i < mCorners; ++i)
                if (!DoubleUtility.Equals(p.mNodePressures[i], mNodePressures[i]))
                    return false;
            return p.mHydrostaticAxis == mHydrostaticAxis && DoubleUtility.Equals(p.mHydrostaticDensity, mHydrostaticDensity)
                && DoubleUtility.Equals(p.mFluidLevel, mFluidLevel) && DoubleUtility.Equals(p.mLinearStartCoordinate, mLinearStartCoordinate)
                && DoubleUtility.Equals(p.mLinearEndCoordinate, mLinearEndCoordinate) && DoubleUtility.Equals(p.mLinearStartPressure, mLinearStartPressure)
                && DoubleUtility.Equals(p.mLinearEndPressure, mLinearEndPressure) && DoubleUtility.Equals(p.mThermalIncrease, mThermalIncrease)
                && DoubleUtility.Equals(p.mThermalGradient, mThermalGradient);
        }

        protected override void SetElement(LoadTargets targets, string name) => mPlate = targets.Plate(name);

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write((int)mLoadType);
            for (int i = 0; i < mCorners; ++i)
                stream.Write(mNodePressures[i]);
            stream.Write((int)mHydrostaticAxis);
            stream.Write(mHydrostaticDensity);
            stream.Write(mFluidLevel);
            stream.Write(mLinearStartCoordinate);
            stream.Write(mLinearEndCoordinate);
            stream.Write(mLinearStartPressure);
            stream.Write(mLinearEndPressure);
            stream.Write(mThermalIncrease);
            stream.Write(mThermalGradient);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mLoadType = (PlateLoadType)stream.ReadInt32();
            for (int i = 0; i < mCorners; ++i)
                mNodePressures[i] = stream.ReadDouble();
            mHydrostaticAxis = (Cartesian)stream.ReadInt32();
            mHydrostaticDensity = stream.ReadDouble();
            mFluidLevel = stream.ReadDouble();
            mLinearStartCoordinate = stream.ReadDouble();
            mLinearEndCoordinate = stream.ReadDouble();
            mLinearStartPressure = stream.ReadDouble();
            mLinearEndPressure = stream.ReadDouble();
            mThermalIncrease = stream.ReadDouble();
            mThermalGradient = stream.ReadDouble();
        }
    }
}
