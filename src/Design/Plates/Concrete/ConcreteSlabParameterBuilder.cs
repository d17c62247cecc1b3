/*
 * Holds the editable design settings of a concrete slab or wall mesh: the code, seismic options,
 * minimum-steel rules, reinforcement, rebar direction, exposure and the optimization's bar ranges.
 * Most properties just store what they are given. UseMetricBars and UseOneLayer instead convert
 * the reinforcement, and UseMetricBars also converts the optimization settings, so the kind of
 * reinforcement held decides one mat or two. Write stores every field between two copies of a
 * version number, spelling out the single-mat case and the optimization settings field by field,
 * and Read rebuilds a builder in that order.
 */
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// The design parameters of a concrete slab or wall mesh. The number of mats follows the kind
    /// of Reinforcement; setting UseOneLayer or UseMetricBars converts the reinforcement.
    /// </summary>
    public class ConcreteSlabParameterBuilder
    {
        /// <summary>
        /// Defaults: ACI 318-19, checks enabled, slab minimum steel split between mats, the two-way
        /// slab spacing check, and a minimum ratio of 0.0018 each way.
        /// </summary>
        private ConcreteCodes.Specification mCodeType = ConcreteCodes.Specification.ACI318_19;
        private bool mHighSeismic;
        private bool mUseSeismicOverstrength;
        private bool mEnabled = true;
        private MinimumSteelOption mMinimumSteelOption = MinimumSteelOption.Slab;
        private bool mCheckFlexuralAsMin = true;
        private SpacingCheckOption mSpacingCheckOption = SpacingCheckOption.TWOWAYSLAB;
        private MinimumSteelPlacement mMinimumSteelPlacement = MinimumSteelPlacement.SplitBetweenMats;
        private bool mIsXVerticalDirection = true;
        private double mXdirectionRhoMin = 0.0018;
        private double mYdirectionRhoMin = 0.0018;
        private bool mUseMetricBars;
        private ISlabReinforcement mReinforcement = TwoMatReinforcement.Default;
        private ImmutableVector mRebarXVector = ImmutableVector.GlobalX;
        private EnviroParameters mEnviroParameters = EnviroParameters.Default;
        /// <summary>
        /// Has no initializer; both constructors set it, and the first does so before UseMetricBars
        /// needs it.
        /// </summary>
        private SlabOptimizationSettings mOptimizationSettings;

        /// <summary>
        /// The defaults: two mats of #4 bars at 12 in. each way (or the nearest metric size), x-bars
        /// along global X.
        /// </summary>
        public ConcreteSlabParameterBuilder(bool useMetricBars)
        {
            // Must come before the next line, because the UseMetricBars setter calls ToBarSystem
            // on these settings and would otherwise dereference null.
            mOptimizationSettings = new SlabOptimizationSettings(useMetricBars);
            // Goes through the property rather than the field, so the default reinforcement and
            // optimization settings are converted to the chosen bar system.
            UseMetricBars = useMetricBars;
        }

        /// <summary>
        /// Copies every field as it stands; since setters replace fields instead of changing the
        /// objects they hold, later edits to either builder do not reach the other.
        /// </summary>
        public ConcreteSlabParameterBuilder(ConcreteSlabParameterBuilder other)
        {
            mCodeType = other.mCodeType;
            mHighSeismic = other.mHighSeismic;
            mUseSeismicOverstrength = other.mUseSeismicOverstrength;
            mEnabled = other.mEnabled;
            mMinimumSteelOption = other.mMinimumSteelOption;
            mCheckFlexuralAsMin = other.mCheckFlexuralAsMin;
            mSpacingCheckOption = other.mSpacingCheckOption;
            mMinimumSteelPlacement = other.mMinimumSteelPlacement;
            mIsXVerticalDirection = other.mIsXVerticalDirection;
            mXdirectionRhoMin = other.mXdirectionRhoMin;
            mYdirectionRhoMin = other.mYdirectionRhoMin;
            mUseMetricBars = other.mUseMetricBars;
            mReinforcement = other.mReinforcement;
            mRebarXVector = other.mRebarXVector;
            mEnviroParameters = other.mEnviroParameters;
            mOptimizationSettings = other.mOptimizationSettings;
        }

        public ConcreteCodes.Specification CodeType { get { return mCodeType; } set { mCodeType = value; } }

        /// <summary>
        /// The name of the code the slab is checked by, e.g. "ACI 318-19".
        /// </summary>
        public string SpecificationName => ConcreteCodes.Name(mCodeType);

        /// <summary>
        /// The largest unity ratio (demand over capacity) a slab check passes with: the design
        /// succeeds while every ratio is at most 1.
        /// </summary>
        public double UnitySuccessLimit => 1.0;

        public bool HighSeismic { get { return mHighSeismic; } set { mHighSeismic = value; } }

        public bool UseSeismicOverstrength { get { return mUseSeismicOverstrength; } set { mUseSeismicOverstrength = value; } }

        /// <summary>
        /// False when the plates of the mesh are not to be checked.
        /// </summary>
        public bool Enabled { get { return mEnabled; } set { mEnabled = value; } }

        public MinimumSteelOption MinimumSteelOption { get { return mMinimumSteelOption; } set { mMinimumSteelOption = value; } }

        public bool CheckFlexuralAsMin { get { return mCheckFlexuralAsMin; } set { mCheckFlexuralAsMin = value; } }

        public SpacingCheckOption SpacingCheckOption { get { return mSpacingCheckOption; } set { mSpacingCheckOption = value; } }

        public MinimumSteelPlacement MinimumSteelPlacement { get { return mMinimumSteelPlacement; } set { mMinimumSteelPlacement = value; } }

        /// <summary>
        /// Whether the x-bars of a wall are the vertical ones, for the wall minimum steel.
        /// </summary>
        public bool IsXVerticalDirection { get { return mIsXVerticalDirection; } set { mIsXVerticalDirection = value; } }

        /// <summary>
        /// Minimum steel ratios for the local x and y bars, 0.0018 each by default.
        /// </summary>
        public double XdirectionRhoMin { get { return mXdirectionRhoMin; } set { mXdirectionRhoMin = value; } }

        public double YdirectionRhoMin { get { return mYdirectionRhoMin; } set { mYdirectionRhoMin = value; } }

        /// <summary>
        /// Setting it changes every bar, and the optimization's size range, to the nearest size of
        /// the chosen system.
        /// </summary>
        public bool UseMetricBars
        {
            get { return mUseMetricBars; }
            set
            {
                mUseMetricBars = value;
                mReinforcement = value ? mReinforcement.ToMetric() : mReinforcement.ToImperial();
                mOptimizationSettings = mOptimizationSettings.ToBarSystem(value);
            }
        }

        public ISlabReinforcement Reinforcement { get { return mReinforcement; } set { mReinforcement = value; } }

        /// <summary>
        /// One mat (true) or two; setting it converts the reinforcement (ToOneLayer keeps the
        /// bottom mat, ToTwoLayers uses the one mat for both).
        /// </summary>
        public bool UseOneLayer
        {
            // Reports one mat only when the reinforcement is a SingleMatReinforcement; any other
            // kind counts as two.
            get { return mReinforcement is SingleMatReinforcement; }
            set { mReinforcement = value ? mReinforcement.ToOneLayer() : mReinforcement.ToTwoLayers(); }
        }

        /// <summary>
        /// The global direction the local x-bars follow.
        /// </summary>
        public ImmutableVector RebarXVector { get { return mRebarXVector; } set { mRebarXVector = value; } }

        public void SetCustomRebarXVector(double x, double y, double z)
        {
            // The vector is stored as given, with no normalizing.
            mRebarXVector = new ImmutableVector(x, y, z);
        }

        public EnviroParameters EnviroParameters { get { return mEnviroParameters; } set { mEnviroParameters = value; } }

        public SlabOptimizationSettings OptimizationSettings { get { return mOptimizationSettings; } set { mOptimizationSettings = value; } }

        /// <summary>
        /// Framing version: Write puts it before and after the record, and Read passes the first
        /// copy to ReadFile.CheckVersion and the result to DoubleCheckVersion at the end.
        /// </summary>
        private const int VERSION = 20241120;

        /// <summary>
        /// Writes the parameters framed by their version; <see cref="Read"/> reads them back.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(VERSION);
            stream.Write((int)mCodeType);
            stream.Write(mHighSeismic);
            stream.Write(mUseSeismicOverstrength);
            stream.Write(mEnabled);
            stream.Write((int)mMinimumSteelOption);
            stream.Write(mCheckFlexuralAsMin);
            stream.Write((int)mSpacingCheckOption);
            stream.Write((int)mMinimumSteelPlacement);
            stream.Write(mIsXVerticalDirection);
            stream.Write(mXdirectionRhoMin);
            stream.Write(mYdirectionRhoMin);
            stream.Write(mUseMetricBars);
            // A flag tells Read which kind follows; a single mat is written as its mat, Fy and
            // bottom cover, and Read takes them back in that order.
            if (mReinforcement is SingleMatReinforcement single)
            {
                stream.Write(true);
                single.Mat.Write(stream);
                stream.Write(single.Fy);
                stream.Write(single.BottomCover);
            }
            else
            {
                // Any reinforcement that is not single-mat is cast to TwoMatReinforcement, so only
                // these two kinds can be written without an invalid-cast exception.
                stream.Write(false);
                ((TwoMatReinforcement)mReinforcement).Write(stream);
            }
            stream.Write(mRebarXVector.X);
            stream.Write(mRebarXVector.Y);
            stream.Write(mRebarXVector.Z);
            // Only the severe-exposure flag of EnviroParameters is stored, and Read rebuilds the
            // parameters from that flag alone.
            stream.Write(mEnviroParameters.SevereExposure);
            var o = mOptimizationSettings;
            // The optimization settings go field by field; Read starts from new
            // SlabOptimizationSettings(UseMetricBars) and applies each With... in this same order.
            stream.Write(o.UseMetricBars);
            stream.Write(o.OptimizeTopX);
            stream.Write(o.OptimizeTopY);
            stream.Write(o.OptimizeBottomX);
            stream.Write(o.OptimizeBottomY);
            stream.Write(o.OptimizeSingleX);
            stream.Write(o.OptimizeSingleY);
            stream.Write((int)o.MinBarSize);
            stream.Write((int)o.MaxBarSize);
            stream.Write(o.MinBarSpacing);
            stream.Write(o.MaxBarSpacing);
            stream.Write(o.SpacingIncrement);
            stream.Write(VERSION);
        }

        public static ConcreteSlabParameterBuilder Read(BinaryReader stream)
        {
            var version = ReadFile.CheckVersion(stream, nameof(ConcreteSlabParameterBuilder), VERSION);
            // Starts from an imperial builder and overwrites its fields straight from the stream.
            // Assigning mUseMetricBars to the field skips the setter, so the reinforcement and
            // settings read next are taken as saved, with no conversion.
            var b = new ConcreteSlabParameterBuilder(false)
            {
                mCodeType = (ConcreteCodes.Specification)stream.ReadInt32(),
                mHighSeismic = stream.ReadBoolean(),
                mUseSeismicOverstrength = stream.ReadBoolean(),
                mEnabled = stream.ReadBoolean(),
                mMinimumSteelOption = (MinimumSteelOption)stream.ReadInt32(),
                mCheckFlexuralAsMin = stream.ReadBoolean(),
                mSpacingCheckOption = (SpacingCheckOption)stream.ReadInt32(),
                mMinimumSteelPlacement = (MinimumSteelPlacement)stream.ReadInt32(),
                mIsXVerticalDirection = stream.ReadBoolean(),
                mXdirectionRhoMin = stream.ReadDouble(),
                mYdirectionRhoMin = stream.ReadDouble(),
                mUseMetricBars = stream.ReadBoolean(),
            };
            if (stream.ReadBoolean())
            {
                // ReinforcingMat reads itself from the stream, which leaves Fy and then the bottom
                // cover next.
                var mat = new ReinforcingMat(stream);
                var fy = stream.ReadDouble();
                // Fy goes into a local first because it comes before the bottom cover in the
                // stream, while WithFy is applied after WithBottomCover.
                b.mReinforcement = SingleMatReinforcement.Default.WithMat(mat).WithBottomCover(stream.ReadDouble()).WithFy(fy);
            }
            else
            {
                b.mReinforcement = new TwoMatReinforcement(stream);
            }
            // C# evaluates the arguments left to right, so X, Y and Z come back in the order they
            // were written.
            b.mRebarXVector = new ImmutableVector(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
            b.mEnviroParameters = new EnviroParameters(stream.ReadBoolean());
            // Chained calls run in order, each argument being read as its call is reached, which
            // matches the sequence Write used.
            b.mOptimizationSettings = new SlabOptimizationSettings(stream.ReadBoolean())
                .WithOptimizeTopX(stream.ReadBoolean())
                .WithOptimizeTopY(stream.ReadBoolean())
                .WithOptimizeBottomX(stream.ReadBoolean())
                .WithOptimizeBottomY(stream.ReadBoolean())
                .WithOptimizeSingleX(stream.ReadBoolean())
                .WithOptimizeSingleY(stream.ReadBoolean())
                .WithMinBarSize((RebarSize)stream.ReadInt32())
                .WithMaxBarSize((RebarSize)stream.ReadInt32())
                .WithMinBarSpacing(stream.ReadDouble())
                .WithMaxBarSpacing(stream.ReadDouble())
                .WithSpacingIncrement(stream.ReadDouble());
            ReadFile.DoubleCheckVersion(stream, version);
            return b;
        }
    }
}
