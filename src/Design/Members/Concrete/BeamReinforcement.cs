using IXRARIX.Core.Interfaces;
using System.Collections.Immutable;
using System.IO;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Immutable longitudinal reinforcement of a beam: a count and size of bars at each
    /// BeamBarLocation, all of one yield stress.
    /// </summary>
    public class BeamReinforcement
    {
        private const int Version = 20180515;

        private readonly double mFy;
        private readonly ImmutableDictionary<BeamBarLocation, (int count, RebarSize size)> mBars;

        private BeamReinforcement(double fy, ImmutableDictionary<BeamBarLocation, (int count, RebarSize size)> bars)
        {
            mFy = fy;
            mBars = bars;
        }

        /// <summary>
        /// Two continuous #5 bars on top and two continuous #6 bars at the bottom, Fy = 60 ksi.
        /// </summary>
        public static BeamReinforcement Default { get; } = new BeamReinforcement(60, ImmutableDictionary<BeamBarLocation, (int count, RebarSize size)>.Empty
            .Add(BeamBarLocation.TopLeft, (0, RebarSize.Number5))
            .Add(BeamBarLocation.TopContinuous, (2, RebarSize.Number5))
            .Add(BeamBarLocation.TopRight, (0, RebarSize.Number5))
            .Add(BeamBarLocation.BottomContinuous, (2, RebarSize.Number6))
            .Add(BeamBarLocation.BottomCenter, (0, RebarSize.Number6))
            .Add(BeamBarLocation.Side, (0, RebarSize.Number4)));

        public double Fy => mFy;

        public RebarSet BarSet(BeamBarLocation location) => new RebarSet(mBars[location].count, mBars[location].size, mFy);

        /// <summary>
        /// A copy with the count and size of bars at the location changed.
        /// </summary>
        public BeamReinforcement With(BeamBarLocation location, int count, RebarSize size)
            => new BeamReinforcement(mFy, mBars.SetItem(location, (count, size)));

        /// <summary>
        /// A copy with the bars' yield stress changed.
        /// </summary>
        public BeamReinforcement With(double fy) => new BeamReinforcement(fy, mBars);

        /// <summary>
        /// Why the layout cannot be used, or null when it can: a beam needs at least one continuous
        /// bar on top and at the bottom, no count may be negative and Fy must be positive.
        /// </summary>
        public string Error
        {
            get
            {
                if (!(mFy > 0))
                    return "The yield strength of the reinforcement must be greater than zero.";
                if (mBars[BeamBarLocation.TopContinuous].count < 1)
                    return "Concrete beams require at least one continuous top bar.";
                if (mBars[BeamBarLocation.BottomContinuous].count < 1)
                    return "Concrete beams require at least one continuous bottom bar.";
                var negative = mBars.Where(b => b.Value.count < 0).Select(b => b.Key).OrderBy(l => l).ToList();
                if (negative.Count > 0)
                    return "The number of bars cannot be negative (" + string.Join(", ", negative) + ").";
                return null;
            }
        }

        /// <summary>
        /// The top bars ("TL: 0-#5, TC: 2-#5, TR: 0-#5") or the bottom bars ("BC: 2-#6, B: 0-#6").
        /// </summary>
        public string Text(bool bottom)
            => bottom
                ? "BC: " + BarSet(BeamBarLocation.BottomContinuous).Text(false) + ", B: " + BarSet(BeamBarLocation.BottomCenter).Text(false)
                : "TL: " + BarSet(BeamBarLocation.TopLeft).Text(false) + ", TC: " + BarSet(BeamBarLocation.TopContinuous).Text(false)
                  + ", TR: " + BarSet(BeamBarLocation.TopRight).Text(false);

        /// <summary>
        /// Each size changed to the nearest size of the metric or the US system.
        /// </summary>
        public BeamReinforcement ToBarSystem(bool metric)
            => new BeamReinforcement(mFy, mBars.ToImmutableDictionary(b => b.Key, b => (b.Value.count, Rebar.ToSystem(b.Value.size, metric))));

        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(mFy);
            foreach (var bars in mBars.OrderBy(b => b.Key))
            {
                stream.Write(bars.Value.count);
                stream.Write((int)bars.Value.size);
            }
            stream.Write(Version);
        }

        public static BeamReinforcement Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, nameof(BeamReinforcement), Version);
            double fy = stream.ReadDouble();
            var bars = Default.mBars.OrderBy(b => b.Key).ToImmutableDictionary(b => b.Key, b => (stream.ReadInt32(), (RebarSize)stream.ReadInt32()));
            ReadFile.DoubleCheckVersion(stream, version);
            return new BeamReinforcement(fy, bars);
        }
    }
}
