using System.Collections.Immutable;
using System.IO;
using System.Linq;

namespace IXRARIX.Design.Members.Model
{
    /// <summary>
    /// A design group's bracing: how each brace location is braced between the member's ends
    /// (<see cref="BraceType"/>, None where not set) and which brace locations also restrain the
    /// member in torsion (used for the torsional unbraced length). Immutable; With... returns a copy.
    /// </summary>
    public sealed class Bracing
    {
        /// <summary>
        /// No brace restrains torsion.
        /// </summary>
        public static readonly Bracing Default = new Bracing(ImmutableHashSet<BraceLocation>.Empty, ImmutableDictionary<BraceLocation, BraceType>.Empty);

        private readonly ImmutableHashSet<BraceLocation> mTorsionalRestraints;
        private readonly ImmutableDictionary<BraceLocation, BraceType> mTypes;

        private Bracing(ImmutableHashSet<BraceLocation> torsionalRestraints, ImmutableDictionary<BraceLocation, BraceType> types)
        {
            mTorsionalRestraints = torsionalRestraints;
            mTypes = types;
        }

        /// <summary>
        /// How the location is braced between the member's ends.
        /// </summary>
        public BraceType Type(BraceLocation location) => mTypes.TryGetValue(location, out BraceType type) ? type : BraceType.None;

        public Bracing WithType(BraceLocation location, BraceType type)
            => new Bracing(mTorsionalRestraints, type == BraceType.None ? mTypes.Remove(location) : mTypes.SetItem(location, type));

        public bool IsTorsionalRestraint(BraceLocation location) => mTorsionalRestraints.Contains(location);

        public Bracing WithTorsionalRestraint(BraceLocation location, bool isRestraint)
            => new Bracing(isRestraint ? mTorsionalRestraints.Add(location) : mTorsionalRestraints.Remove(location), mTypes);

        public override bool Equals(object obj)
            => obj is Bracing other && mTorsionalRestraints.SetEquals(other.mTorsionalRestraints)
               && mTypes.Count == other.mTypes.Count && mTypes.All(t => other.Type(t.Key) == t.Value);

        public override int GetHashCode()
            => mTorsionalRestraints.Aggregate(0, (hash, location) => hash | 1 << (int)location)
               ^ mTypes.Aggregate(0, (hash, t) => hash ^ ((int)t.Value + 1) << (8 + 2 * (int)t.Key));

        public void Write(BinaryWriter stream)
        {
            stream.Write(mTorsionalRestraints.Count);
            foreach (BraceLocation location in mTorsionalRestraints)
                stream.Write((int)location);
            stream.Write(mTypes.Count);
            foreach (var type in mTypes)
            {
                stream.Write((int)type.Key);
                stream.Write((int)type.Value);
            }
        }

        /// <summary>
        /// Reads what Write wrote; files written before brace types were kept (withTypes false)
        /// hold only the torsional restraints.
        /// </summary>
        public static Bracing Read(BinaryReader stream, bool withTypes)
        {
            int count = stream.ReadInt32();
            var restraints = ImmutableHashSet.CreateBuilder<BraceLocation>();
            for (int i = 0; i < count; i++)
                restraints.Add((BraceLocation)stream.ReadInt32());
            var types = ImmutableDictionary.CreateBuilder<BraceLocation, BraceType>();
            if (withTypes)
            {
                count = stream.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var location = (BraceLocation)stream.ReadInt32();
                    types[location] = (BraceType)stream.ReadInt32();
                }
            }
            return new Bracing(restraints.ToImmutable(), types.ToImmutable());
        }
    }
}
