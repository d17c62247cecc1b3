using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members
{
    /// <summary>
    /// A deflection limit for one axis of a member: its type and one value for each
    /// DeflectionCaseType, a span ratio (360 for L/360) or a length, as the type says. Immutable;
    /// the With... methods return copies. Equals compares values; == stays a reference test,
    /// which UIDeflectionLimit.HasChange relies on.
    /// </summary>
    public sealed class DeflectionLimit
    {
        private readonly DeflectionType mType;
        private readonly ImmutableArray<double> mLimits;

        private DeflectionLimit(DeflectionType type, ImmutableArray<double> limits)
        {
            mType = type;
            mLimits = limits;
        }

        /// <summary>
        /// The usual building limits: as ratios, L/360 for live load only and L/240 for the other
        /// cases; as lengths, 1 in (internal units) for every case.
        /// </summary>
        public static DeflectionLimit PreferedLimit(bool isRatio)
        {
            return isRatio
                ? new DeflectionLimit(DeflectionType.SpanRatio, ImmutableArray.Create(360.0, 240.0, 240.0, 240.0))
                : new DeflectionLimit(DeflectionType.Deflection, ImmutableArray.Create(1.0, 1.0, 1.0, 1.0));
        }

        public DeflectionType Type => mType;

        public bool IsRatioLimit => DeflectionTypes.IsRatioLimit(mType);

        /// <summary>
        /// The value as entered: a span ratio or a length.
        /// </summary>
        public double RawLimit(DeflectionCaseType caseType) => mLimits[(int)caseType];

        public DeflectionLimit WithLimit(DeflectionCaseType caseType, double limit) => new DeflectionLimit(mType, mLimits.SetItem((int)caseType, limit));

        /// <summary>
        /// Keeps the values as they are; the caller picks values of the new type's kind.
        /// </summary>
        public DeflectionLimit WithType(DeflectionType type) => new DeflectionLimit(type, mLimits);

        public override bool Equals(object obj) => obj is DeflectionLimit other && mType == other.mType && mLimits.SequenceEqual(other.mLimits);

        public override int GetHashCode() => mLimits.Aggregate(mType.GetHashCode(), (hash, limit) => hash * 31 + limit.GetHashCode());

        /// <summary>
        /// Writes the limit, or that there is none.
        /// </summary>
        public static void Write(BinaryWriter stream, DeflectionLimit limit)
        {
            stream.Write(limit != null);
            if (limit == null)
                return;
            stream.Write((int)limit.mType);
            foreach (double value in limit.mLimits)
                stream.Write(value);
        }

        public static DeflectionLimit Read(BinaryReader stream)
        {
            if (!stream.ReadBoolean())
                return null;
            var type = (DeflectionType)stream.ReadInt32();
            var limits = EnumHelpers.EnumerateEnum<DeflectionCaseType>().Select(c => stream.ReadDouble()).ToImmutableArray();
            return new DeflectionLimit(type, limits);
        }
    }
}
