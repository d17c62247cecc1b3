/*
 * Holds the six bar layers of a slab in an immutable dictionary keyed by location. With returns a
 * new SlabBars with one layer replaced and leaves this one untouched.
 */
using System.Collections.Immutable;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// The bar layers of a slab as the grid edits them: the single-mat layers or the two-mat
    /// layers are set, the others are null.
    /// </summary>
    public class SlabBars
    {
        private readonly ImmutableDictionary<Location, SlabRebarSet> mBars;

        /// <summary>
        /// Always adds all six locations, null values included, so every property and Get finds its
        /// key. The six locations are distinct, so Add never meets a duplicate.
        /// </summary>
        public SlabBars(SlabRebarSet singleX, SlabRebarSet singleY, SlabRebarSet topX, SlabRebarSet topY, SlabRebarSet bottomX, SlabRebarSet bottomY)
            : this(ImmutableDictionary<Location, SlabRebarSet>.Empty
                    .Add(Location.SingleX, singleX)
                    .Add(Location.SingleY, singleY)
                    .Add(Location.TopX, topX)
                    .Add(Location.TopY, topY)
                    .Add(Location.BottomX, bottomX)
                    .Add(Location.BottomY, bottomY))
        {
        }

        private SlabBars(ImmutableDictionary<Location, SlabRebarSet> bars)
        {
            mBars = bars;
        }

        public SlabRebarSet SingleX => mBars[Location.SingleX];

        public SlabRebarSet SingleY => mBars[Location.SingleY];

        public SlabRebarSet TopX => mBars[Location.TopX];

        public SlabRebarSet TopY => mBars[Location.TopY];

        public SlabRebarSet BottomX => mBars[Location.BottomX];

        public SlabRebarSet BottomY => mBars[Location.BottomY];

        public SlabRebarSet Get(Location location) => mBars[location];

        /// <summary>
        /// SetItem replaces the value of an existing key, so the new dictionary keeps exactly the
        /// same six entries.
        /// </summary>
        public SlabBars With(Location location, SlabRebarSet bars) => new SlabBars(mBars.SetItem(location, bars));
    }
}
