using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A service (unfactored) load case: the loads of one load source, with or without the
    /// structure's self weight. Building-code combinations are made of service cases; live
    /// cases with a pattern number are combined pattern by pattern.
    /// </summary>
    public class ServiceCase : LoadCase
    {
        /// <summary>
        /// How the self weight enters the case: not at all, down the project's vertical axis,
        /// or with a factor on each global axis.
        /// </summary>
        public enum SelfWeight
        {
            Exclude,
            VerticalDirection,
            CustomFactors
        }

        private LoadSource mLoadSource;
        private bool mIncludeInBuildingCodes = true;
        private bool mIsUserDefined;
        private bool mUseParentForColors;
        private int mLoadPattern;
        private SelfWeight mSelfWeightType;
        private readonly double[] mSelfWeightFactors = new double[3];
        private WindLoadParameters mWindLoadParameters;

        /// <summary>
        /// A new case. An empty case starts without self weight (otherwise a dead case carries
        /// it down the vertical axis); an editable case is user defined (its name and source can
        /// change); the colors of a pattern case follow the case it was made from.
        /// </summary>
        public ServiceCase(string name, LoadSource source, bool isEmpty, bool editable, bool useParentForColors)
            : base(name)
        {
            mLoadSource = source;
            mIsUserDefined = editable;
            mUseParentForColors = useParentForColors;
            mSelfWeightType = !isEmpty && source == LoadSource.Dead_Loads ? SelfWeight.VerticalDirection : SelfWeight.Exclude;
            if (source.IsWind())
                mWindLoadParameters = new WindLoadParameters();
        }

        /// <summary>
        /// A copy with the same ID and values (not the loads).
        /// </summary>
        public ServiceCase(ServiceCase other)
            : base(other)
        {
            CopyValues(other);
        }

        private ServiceCase()
            : base(string.Empty)
        {
        }

        private void CopyValues(ServiceCase other)
        {
            mLoadSource = other.mLoadSource;
            mIncludeInBuildingCodes = other.mIncludeInBuildingCodes;
            mIsUserDefined = other.mIsUserDefined;
            mUseParentForColors = other.mUseParentForColors;
            mLoadPattern = other.mLoadPattern;
            mSelfWeightType = other.mSelfWeightType;
            other.mSelfWeightFactors.CopyTo(mSelfWeightFactors, 0);
            mWindLoadParameters = other.mWindLoadParameters == null ? null : new WindLoadParameters(other.mWindLoadParameters);
        }

        public override bool AcceptsNewLoads => true;

        public LoadSource LoadSource
        {
            get => mLoadSource;
            set
            {
                mLoadSource = value;
                if (value.IsWind() && mWindLoadParameters == null)
                    mWindLoadParameters = new WindLoadParameters();
            }
        }

        /// <summary>
        /// Whether the building-code combinations use the case.
        /// </summary>
        public bool IncludeInBuildingCodes
        {
            get => mIncludeInBuildingCodes;
            set => mIncludeInBuildingCodes = value;
        }

        /// <summary>
        /// A case the user made (its name and source can change), as opposed to a standard case.
        /// </summary>
        public bool IsUserDefined => mIsUserDefined;

        /// <summary>
        /// Whether the case is drawn in the colors of the case it was patterned from.
        /// </summary>
        public bool UseParentForColors => mUseParentForColors;

        /// <summary>
        /// The live-load pattern number; 0 for a case that is always present.
        /// </summary>
        public int LoadPattern
        {
            get => mLoadPattern;
            set => mLoadPattern = value;
        }

        public bool IsLoadPattern => mLoadPattern > 0;

        /// <summary>
        /// A case whose source acts in a direction (wind), which cannot be patterned.
        /// </summary>
        public bool IsDirectional => mLoadSource.SourceDirection() != LSDirection.LSD_None;

        /// <summary>
        /// A case with no loads and no self weight.
        /// </summary>
        public bool IsEmpty => LoadCount == 0 && mSelfWeightType == SelfWeight.Exclude;

        public SelfWeight SelfWeightType
        {
            get => mSelfWeightType;
            set => mSelfWeightType = value;
        }

        /// <summary>
        /// The factor on the self weight along a global axis: the custom factor, -1 along the
        /// vertical axis for a vertical self weight, or 0.
        /// </summary>
        public double SelfWeightFactor(Cartesian direction, Cartesian verticalAxis)
        {
            switch (mSelfWeightType)
            {
                case SelfWeight.CustomFactors:
                    return mSelfWeightFactors[(int)direction];
                case SelfWeight.VerticalDirection:
                    return direction == verticalAxis ? -1.0 : 0.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Sets the custom self-weight factor along an axis and returns it.
        /// </summary>
        public double SelfWeightFactor(double factor, Cartesian direction)
        {
            mSelfWeightFactors[(int)direction] = factor;
            return factor;
        }

        /// <summary>
        /// The wind parameters of a wind case (null for other sources).
        /// </summary>
        public WindLoadParameters WindLoadParameters
        {
            get => mWindLoadParameters;
            set => mWindLoadParameters = value;
        }

        public override IResultParent Clone() => new ServiceCase(this);

        public override void Assign(LoadCase template)
        {
            base.Assign(template);
            CopyValues((ServiceCase)template);
        }

        internal static ServiceCase Read(BinaryReader stream, LoadTargets targets)
        {
            var c = new ServiceCase();
            c.ReadCase(stream, targets);
            return c;
        }

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write((int)mLoadSource);
            stream.Write(mIncludeInBuildingCodes);
            stream.Write(mIsUserDefined);
            stream.Write(mUseParentForColors);
            stream.Write(mLoadPattern);
            stream.Write((int)mSelfWeightType);
            foreach (var f in mSelfWeightFactors)
                stream.Write(f);
            stream.Write(mWindLoadParameters != null);
            mWindLoadParameters?.Write(stream);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mLoadSource = (LoadSource)stream.ReadInt32();
            mIncludeInBuildingCodes = stream.ReadBoolean();
            mIsUserDefined = stream.ReadBoolean();
            mUseParentForColors = stream.ReadBoolean();
            mLoadPattern = stream.ReadInt32();
            mSelfWeightType = (SelfWeight)stream.ReadInt32();
            for (int i = 0; i < mSelfWeightFactors.Length; ++i)
                mSelfWeightFactors[i] = stream.ReadDouble();
            mWindLoadParameters = stream.ReadBoolean() ? new WindLoadParameters(stream) : null;
        }
    }
}
