using System.Collections.Generic;
using IXRARIX.Design.Plates.Concrete;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// One bar layer of a slab: the mat (true: top, for positive moment; false: bottom; null:
    /// the single mat) and the bar direction (true: x), under the title the slab checks and the
    /// slab optimization read.
    /// </summary>
    internal readonly struct SlabLayer
    {
        public SlabLayer(bool? positive, bool x, string title)
        {
            Positive = positive;
            X = x;
            Title = title;
        }

        public bool? Positive { get; }

        public bool X { get; }

        public string Title { get; }

        public double MomentSign => Positive == false ? -1 : 1;

        /// <summary>
        /// The title of the layer's bar spacing check, e.g. "Spacing top x-bars".
        /// </summary>
        public string SpacingTitle => "Spacing" + Title.Substring("Flexure".Length);

        /// <summary>
        /// Every bar layer of the reinforcement: x and y bars of the single mat, or of the top and bottom mats.
        /// </summary>
        public static IEnumerable<SlabLayer> All(ISlabReinforcement reinforcement)
        {
            return reinforcement is SingleMatReinforcement
                ? new[] { new SlabLayer(null, true, "Flexure x-bars"), new SlabLayer(null, false, "Flexure y-bars") }
                : new[] { new SlabLayer(true, true, "Flexure top x-bars"), new SlabLayer(true, false, "Flexure top y-bars"),
                          new SlabLayer(false, true, "Flexure bottom x-bars"), new SlabLayer(false, false, "Flexure bottom y-bars") };
        }
    }
}
