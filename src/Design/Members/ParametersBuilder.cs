using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Model;

namespace IXRARIX.Design.Members
{
    /// <summary>
    /// The editable design parameters of a member design group; each code has its own subclass.
    /// This base holds what every code shares: the bracing, the size constraints of a design
    /// search and the strong (dy) and weak (dz) axis deflection limits (null for no limit). The
    /// shared values are immutable, so a copy made with the copy constructor may share them.
    /// A group whose parameters are not Enabled is kept but not designed.
    /// </summary>
    public abstract class ParametersBuilder
    {
        private const int Version = 20261216;

        /// <summary>
        /// The first version that holds Enabled; older files read as enabled.
        /// </summary>
        private const int EnabledVersion = 20261215;

        /// <summary>
        /// The first version whose bracing holds the brace types.
        /// </summary>
        private const int BraceTypesVersion = 20261216;

        private Bracing mBracing = Bracing.Default;
        private SizeConstraint mSizeConstraints = SizeConstraint.None;
        private DeflectionLimit mStrongDeflectionLimit = DeflectionLimit.PreferedLimit(true);
        private DeflectionLimit mWeakDeflectionLimit;
        private bool mEnabled = true;

        /// <summary>
        /// The defaults: no torsional restraint, no size limit, the preferred span ratios in the
        /// strong direction and no weak-direction limit.
        /// </summary>
        protected ParametersBuilder()
        {
        }

        /// <summary>
        /// Copies the shared values; a subclass's copy constructor copies its own after.
        /// </summary>
        protected ParametersBuilder(ParametersBuilder other)
        {
            mBracing = other.mBracing;
            mSizeConstraints = other.mSizeConstraints;
            mStrongDeflectionLimit = other.mStrongDeflectionLimit;
            mWeakDeflectionLimit = other.mWeakDeflectionLimit;
            mEnabled = other.mEnabled;
        }

        public abstract MemberDesignType DesignType { get; }

        /// <summary>
        /// The name of the code the group is checked by, e.g. "AISC 360-16 LRFD"; a design with no
        /// code (generic) gives the design type's name.
        /// </summary>
        public virtual string SpecificationName => DesignType.GetNiceName();

        /// <summary>
        /// Whether the code checks by strength (LRFD) or allowable (ASD) combinations; codes with
        /// no allowable form check by strength.
        /// </summary>
        public virtual SpecificationLevel SpecLevel => SpecificationLevel.Strength;

        /// <summary>
        /// The largest unity ratio (demand over capacity) a member check passes with: a design
        /// succeeds while every ratio is at most 1.
        /// </summary>
        public double UnitySuccessLimit => 1.0;

        /// <summary>
        /// Whether the group is designed at all (true by default).
        /// </summary>
        public bool Enabled { get { return mEnabled; } set { mEnabled = value; } }

        public Bracing Bracing { get { return mBracing; } set { mBracing = value; } }

        public SizeConstraint SizeConstraints { get { return mSizeConstraints; } set { mSizeConstraints = value; } }

        public DeflectionLimit StrongDeflectionLimit { get { return mStrongDeflectionLimit; } set { mStrongDeflectionLimit = value; } }

        public DeflectionLimit WeakDeflectionLimit { get { return mWeakDeflectionLimit; } set { mWeakDeflectionLimit = value; } }

        /// <summary>
        /// Where the braces of a location lie along a member of the given length, as fractions of
        /// it in order, for drawing: the member's split points (meshPositions, the fractions where
        /// other members frame in) when it is braced at connecting members, leaving out those at
        /// its ends (within the length tolerance); none for no bracing or continuous bracing.
        /// </summary>
        public IReadOnlyList<double> DrawingFractions(BraceLocation location, double length, IEnumerable<double> meshPositions)
        {
            if (mBracing.Type(location) != BraceType.AtIntersections || length <= 0)
                return new List<double>();
            double tolerance = DoubleUtility.Tolerance / length;
            var fractions = new List<double>();
            foreach (double r in meshPositions.OrderBy(r => r))
            {
                if (r <= tolerance || r >= 1 - tolerance)
                    continue;
                if (fractions.Count > 0 && r - fractions[fractions.Count - 1] <= tolerance)
                    continue;
                fractions.Add(r);
            }
            return fractions;
        }

        /// <summary>
        /// Writes the shared values in a block framed by its version. A subclass overrides this to
        /// call it first and then write its own values (ParameterFactory frames the whole).
        /// </summary>
        public virtual void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            mBracing.Write(stream);
            mSizeConstraints.Write(stream);
            DeflectionLimit.Write(stream, mStrongDeflectionLimit);
            DeflectionLimit.Write(stream, mWeakDeflectionLimit);
            stream.Write(mEnabled);
            stream.Write(Version);
        }

        /// <summary>
        /// Reads what Write wrote; a subclass calls it first and then reads its own values.
        /// </summary>
        public virtual void Read(BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "ParametersBuilder", Version);
            mBracing = Bracing.Read(stream, version >= BraceTypesVersion);
            mSizeConstraints = SizeConstraint.Read(stream);
            mStrongDeflectionLimit = DeflectionLimit.Read(stream);
            mWeakDeflectionLimit = DeflectionLimit.Read(stream);
            mEnabled = version < EnabledVersion || stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
