/*
 * Holds every setting of a concrete beam or column design group in one mutable object. It keeps
 * the shared code and seismic choices, the beam values and the column values side by side.
 * IsColumn chooses only which design type is reported. Changing the bar system converts every
 * stored bar at once. Write and Read carry the base's fields, a version stamp, the fields in a
 * fixed order, and the stamp again. The column pattern is preceded by a flag naming its shape, so
 * Read can build the matching pattern type.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Concrete.Column;
using System.IO;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// The design parameters of a concrete beam or column group. Both kinds keep the values of
    /// the other, so switching the member type loses nothing.
    /// </summary>
    public class ConcreteParametersBuilder : ParametersBuilder
    {
        /// <summary>
        /// Written before and after the fields and passed to the version checks when reading.
        /// </summary>
        private const int Version = 20180515;

        private ConcreteCodes.Specification mCodeType = ConcreteCodes.Specification.ACI318_19;
        private bool mHighSeismic;
        private bool mIsColumn;
        private bool mUseMetricBars;

        private double mBeamSpacing = 120;
        private double mFramingSizeAtStart;
        private double mFramingSizeAtEnd;
        private bool mCalcStartShearAtD = true;
        private bool mCalcEndShearAtD = true;
        private BeamReinforcement mBeamReinforcement = BeamReinforcement.Default;
        private ShearReinforcement mBeamShear = ShearReinforcement.Default;
        private BeamCover mBeamCover = BeamCover.Default;

        /// <summary>
        /// The column defaults to a rectangular pattern even for a beam group, so a later switch to
        /// column finds a pattern ready.
        /// </summary>
        private IColumnReinforcement mColumnReinforcement = RectangularPattern.FourNumberSixes;
        private double mColumnCover = 1.5;
        private SpliceType mSpliceType = SpliceType.Tangential;
        private bool mAllowSlender;
        private double mParmeBeta = 0.65;
        private double mMagnifierZ = 1;
        private double mMagnifierY = 1;

        /// <summary>
        /// The defaults, with bar sizes of the project's rebar system.
        /// </summary>
        public ConcreteParametersBuilder(DesignParameterCriteria criteria, bool isColumn)
        {
            Debugging.AssertObject(criteria, "criteria sent to ConcreteParametersBuilder");

            // mIsColumn is set directly, but the bar system goes through UseMetricBars so that the
            // default bars convert to the project's system at once.
            mIsColumn = isColumn;
            UseMetricBars = criteria.UseMetricRebar;
        }

        /// <summary>
        /// Copies each field in turn. The reinforcement, cover and pattern objects are shared with
        /// the source rather than cloned. A field added to the class must also be copied here and
        /// written and read at matching positions.
        /// </summary>
        public ConcreteParametersBuilder(ConcreteParametersBuilder other)
            : base(other)
        {
            mCodeType = other.mCodeType;
            mHighSeismic = other.mHighSeismic;
            mIsColumn = other.mIsColumn;
            mUseMetricBars = other.mUseMetricBars;
            mBeamSpacing = other.mBeamSpacing;
            mFramingSizeAtStart = other.mFramingSizeAtStart;
            mFramingSizeAtEnd = other.mFramingSizeAtEnd;
            mCalcStartShearAtD = other.mCalcStartShearAtD;
            mCalcEndShearAtD = other.mCalcEndShearAtD;
            mBeamReinforcement = other.mBeamReinforcement;
            mBeamShear = other.mBeamShear;
            mBeamCover = other.mBeamCover;
            mColumnReinforcement = other.mColumnReinforcement;
            mColumnCover = other.mColumnCover;
            mSpliceType = other.mSpliceType;
            mAllowSlender = other.mAllowSlender;
            mParmeBeta = other.mParmeBeta;
            mMagnifierZ = other.mMagnifierZ;
            mMagnifierY = other.mMagnifierY;
        }

        /// <summary>
        /// IsColumn is the only input to DesignType here.
        /// </summary>
        public override MemberDesignType DesignType => mIsColumn ? MemberDesignType.ConcreteColumn : MemberDesignType.ConcreteBeam;

        /// <summary>
        /// The ACI edition; ACI checks by strength only.
        /// </summary>
        public override string SpecificationName => ConcreteCodes.Name(mCodeType);

        public ConcreteCodes.Specification CodeType { get { return mCodeType; } set { mCodeType = value; } }

        /// <summary>
        /// Use the lower strength reduction factors (phi) of members resisting earthquake effects.
        /// </summary>
        public bool HighSeismic { get { return mHighSeismic; } set { mHighSeismic = value; } }

        public bool IsColumn { get { return mIsColumn; } set { mIsColumn = value; } }

        /// <summary>
        /// Setting it changes every bar to the nearest size of the chosen system.
        /// </summary>
        public bool UseMetricBars
        {
            get { return mUseMetricBars; }
            set
            {
                // The flag is stored first. Then the beam bars, the stirrups, and the column's
                // main and confinement sizes are each converted. Setting the same system again
                // runs all the conversions again.
                mUseMetricBars = value;
                mBeamReinforcement = mBeamReinforcement.ToBarSystem(value);
                mBeamShear = mBeamShear.ToBarSystem(value);
                // The column pattern is replaced twice through its With methods, so its count,
                // spacing and strengths carry over and only the two sizes change.
                mColumnReinforcement = mColumnReinforcement.WithBarSize(Rebar.ToSystem(mColumnReinforcement.BarSize, value))
                                                           .WithConfinementSize(Rebar.ToSystem(mColumnReinforcement.ConfinementSize, value));
            }
        }

        public double BeamSpacing { get { return mBeamSpacing; } set { mBeamSpacing = value; } }

        public double FramingSizeAtStart { get { return mFramingSizeAtStart; } set { mFramingSizeAtStart = value; } }

        public double FramingSizeAtEnd { get { return mFramingSizeAtEnd; } set { mFramingSizeAtEnd = value; } }

        public bool CalcStartShearAtD { get { return mCalcStartShearAtD; } set { mCalcStartShearAtD = value; } }

        public bool CalcEndShearAtD { get { return mCalcEndShearAtD; } set { mCalcEndShearAtD = value; } }

        public BeamReinforcement BeamReinforcement { get { return mBeamReinforcement; } set { mBeamReinforcement = value; } }

        public ShearReinforcement BeamShear { get { return mBeamShear; } set { mBeamShear = value; } }

        public BeamCover BeamCover { get { return mBeamCover; } set { mBeamCover = value; } }

        public IColumnReinforcement ColumnReinforcement { get { return mColumnReinforcement; } set { mColumnReinforcement = value; } }

        public double ColumnCover { get { return mColumnCover; } set { mColumnCover = value; } }

        public SpliceType SpliceType { get { return mSpliceType; } set { mSpliceType = value; } }

        public bool AllowSlender { get { return mAllowSlender; } set { mAllowSlender = value; } }

        public double ParmeBeta { get { return mParmeBeta; } set { mParmeBeta = value; } }

        public double MagnifierZ { get { return mMagnifierZ; } set { mMagnifierZ = value; } }

        public double MagnifierY { get { return mMagnifierY; } set { mMagnifierY = value; } }

        public override void Write(BinaryWriter stream)
        {
            base.Write(stream);
            stream.Write(Version);
            // The code and the splice type are stored as 32-bit integers, unlike the 16-bit
            // aluminum code, so Read uses ReadInt32 for both.
            stream.Write((int)mCodeType);
            stream.Write(mHighSeismic);
            stream.Write(mIsColumn);
            stream.Write(mUseMetricBars);
            stream.Write(mBeamSpacing);
            stream.Write(mFramingSizeAtStart);
            stream.Write(mFramingSizeAtEnd);
            stream.Write(mCalcStartShearAtD);
            stream.Write(mCalcEndShearAtD);
            mBeamReinforcement.Write(stream);
            mBeamShear.Write(stream);
            mBeamCover.Write(stream);
            // True marks a rectangular pattern. The flag must come before the pattern's own
            // fields.
            stream.Write(mColumnReinforcement.IsRectanglePattern());
            mColumnReinforcement.Write(stream);
            stream.Write(mColumnCover);
            stream.Write((int)mSpliceType);
            stream.Write(mAllowSlender);
            stream.Write(mParmeBeta);
            stream.Write(mMagnifierZ);
            stream.Write(mMagnifierY);
            stream.Write(Version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            base.Read(stream, project);
            int version = ReadFile.CheckVersion(stream, nameof(ConcreteParametersBuilder), Version);
            mCodeType = (ConcreteCodes.Specification)stream.ReadInt32();
            mHighSeismic = stream.ReadBoolean();
            mIsColumn = stream.ReadBoolean();
            // The field is set directly rather than through UseMetricBars, so the loaded bars stay
            // exactly as saved with no conversion.
            mUseMetricBars = stream.ReadBoolean();
            mBeamSpacing = stream.ReadDouble();
            mFramingSizeAtStart = stream.ReadDouble();
            mFramingSizeAtEnd = stream.ReadDouble();
            mCalcStartShearAtD = stream.ReadBoolean();
            mCalcEndShearAtD = stream.ReadBoolean();
            mBeamReinforcement = BeamReinforcement.Read(stream);
            mBeamShear = ShearReinforcement.Read(stream);
            mBeamCover = BeamCover.Read(stream);
            // True builds RectangularPattern and false builds RoundPattern. The cast gives both
            // branches of the conditional one common type.
            mColumnReinforcement = stream.ReadBoolean() ? (IColumnReinforcement)new RectangularPattern(stream) : new RoundPattern(stream);
            mColumnCover = stream.ReadDouble();
            mSpliceType = (SpliceType)stream.ReadInt32();
            mAllowSlender = stream.ReadBoolean();
            mParmeBeta = stream.ReadDouble();
            mMagnifierZ = stream.ReadDouble();
            mMagnifierY = stream.ReadDouble();
            // The closing stamp must equal the opening one, which shows that every field was read.
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
