using System.Collections.Immutable;
using System.IO;
using System.Linq;

namespace IXRARIX.Design.Members.Model
{
    /// <summary>
    /// A design group's bracing: which brace locations also restrain the member in torsion (used
    /// for the torsional unbraced length). Immutable; With... returns a copy.
    /// </summary>
    public sealed class Bracing
    {
        /// <summary>
        /// No brace restrains torsion.
        /// </summary>
        public static readonly Bracing Default = new Bracing(ImmutableHashSet<BraceLocation>.Empty);

        private readonly ImmutableHashSet<BraceLocation> mTorsionalRestraints;

        private Bracing(ImmutableHashSet<BraceLocation> torsionalRestraints)
        {
            mTorsionalRestraints = torsionalRestraints;
        }

        public bool IsTorsionalRestraint(BraceLocation location) => mTorsionalRestraints.Contains(location);

        public Bracing WithTorsionalRestraint(BraceLocation location, bool isRestraint)
            => new Bracing(isRestraint ? mTorsionalRestraints.Add(location) : mTorsionalRestraints.Remove(location));

        public override bool Equals(object obj) => obj is Bracing other && mTorsionalRestraints.SetEquals(other.mTorsionalRestraints);

        public override int GetHashCode() => mTorsionalRestraints.Aggregate(0, (hash, location) => hash | 1 << (int)location);

        public void Write(BinaryWriter stream)
        {
            stream.Write(mTorsionalRestraints.Count);
            foreach (BraceLocation location in mTorsionalRestraints)
                stream.Write((int)location);
        }

        public static Bracing Read(BinaryReader stream)
        {
            int count = stream.ReadInt32();
            var restraints = ImmutableHashSet.CreateBuilder<BraceLocation>();
            for (int i = 0; i < count; i++)
                restraints.Add((BraceLocation)stream.ReadInt32());
            return new Bracing(restraints.ToImmutable());
        }
    }
}
