using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data
{
    /// <summary>
    /// The depth variation of a tapered member: its kind, the depth it tapers to, and the
    /// fractions of the member length where the variation starts and ends (for double tapers the
    /// fractions describe the first half, mirrored about mid-length). Immutable: each With method
    /// returns a changed copy.
    /// </summary>
    public class Taper
    {
        /// <summary>
        /// Which face stays straight: Single tapers vary once along the member, Double tapers go to
        /// the taper depth and back; Bottom keeps the bottom flange straight, Top the top, Centerline
        /// varies both faces evenly.
        /// </summary>
        public enum TaperType
        {
            SingleBottom,
            SingleTop,
            SingleCenterline,
            DoubleBottom,
            DoubleTop,
            DoubleCenterline
        }

        private const int mVersion = 1;

        public Taper(TaperType type, double taperDepth, double startFraction, double endFraction, bool swapEnds)
        {
            DepthTaper = type;
            TaperDepth = taperDepth;
            StartFraction = startFraction;
            EndFraction = endFraction;
            SwapEnds = swapEnds;
        }

        /// <summary>
        /// A single bottom taper to 30 in. over the whole length: the taper a member gets when it
        /// is first made tapered.
        /// </summary>
        public static Taper Default { get; } = new Taper(TaperType.SingleBottom, 30, 0, 1, false);

        public Taper(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "Taper", mVersion);
            DepthTaper = (TaperType)stream.ReadInt32();
            TaperDepth = stream.ReadDouble();
            StartFraction = stream.ReadDouble();
            EndFraction = stream.ReadDouble();
            SwapEnds = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write((int)DepthTaper);
            stream.Write(TaperDepth);
            stream.Write(StartFraction);
            stream.Write(EndFraction);
            stream.Write(SwapEnds);
            stream.Write(mVersion);
        }

        public TaperType DepthTaper { get; }

        public double TaperDepth { get; }

        public double StartFraction { get; }

        public double EndFraction { get; }

        public bool SwapEnds { get; }

        public bool IsDouble => DepthTaper == TaperType.DoubleBottom || DepthTaper == TaperType.DoubleTop || DepthTaper == TaperType.DoubleCenterline;

        /// <summary>
        /// A double taper's fractions are limited to the first half of the member.
        /// </summary>
        public Taper WithType(TaperType type)
        {
            var t = new Taper(type, TaperDepth, StartFraction, EndFraction, SwapEnds);
            if (t.IsDouble)
            {
                double end = System.Math.Min(EndFraction, 0.5);
                double start = System.Math.Min(StartFraction, end);
                t = new Taper(type, TaperDepth, start, end, SwapEnds);
            }
            return t;
        }

        public Taper WithTaperDepth(double depth) => new Taper(DepthTaper, depth, StartFraction, EndFraction, SwapEnds);

        public Taper WithStartFraction(double fraction) => new Taper(DepthTaper, TaperDepth, fraction, EndFraction, SwapEnds);

        public Taper WithEndFraction(double fraction) => new Taper(DepthTaper, TaperDepth, StartFraction, fraction, SwapEnds);

        public Taper WithSwapEnds(bool swap) => new Taper(DepthTaper, TaperDepth, StartFraction, EndFraction, swap);

        /// <summary>
        /// The taper seen on a member of the given length whose section is startingDepth deep.
        /// </summary>
        public IReadOnlyTaper On(double length, double startingDepth) => new View(this, length, startingDepth);

        /// <summary>
        /// The depth at a fraction of the length (measured from the member's start).
        /// </summary>
        public double DepthAt(double ratio, double startingDepth)
        {
            double r = SwapEnds ? 1 - ratio : ratio;
            if (IsDouble && r > 0.5)
                r = 1 - r;
            double t;
            if (r <= StartFraction)
                t = 0;
            else if (r >= EndFraction || DoubleUtility.Equals(EndFraction, StartFraction))
                t = 1;
            else
                t = (r - StartFraction) / (EndFraction - StartFraction);
            return startingDepth + t * (TaperDepth - startingDepth);
        }

        public override bool Equals(object obj)
            => obj is Taper t && t.DepthTaper == DepthTaper && t.TaperDepth == TaperDepth && t.StartFraction == StartFraction
               && t.EndFraction == EndFraction && t.SwapEnds == SwapEnds;

        public override int GetHashCode() => ((int)DepthTaper * 397) ^ TaperDepth.GetHashCode() ^ StartFraction.GetHashCode() ^ EndFraction.GetHashCode();

        public override string ToString() => DepthTaper + " to " + TaperDepth.ToString("0.###") + " (" + StartFraction.ToString("0.###") + " - " + EndFraction.ToString("0.###") + ")" + (SwapEnds ? " reversed" : "");

        private class View : IReadOnlyTaper
        {
            private readonly Taper mTaper;
            private readonly double mLength;

            public View(Taper taper, double length, double startingDepth)
            {
                mTaper = taper;
                mLength = length;
                StartingDepth = startingDepth;
            }

            public TaperType DepthTaper => mTaper.DepthTaper;

            public double StartingDepth { get; }

            public double TaperDepth => mTaper.TaperDepth;

            public double StartFraction => mTaper.StartFraction;

            public double EndFraction => mTaper.EndFraction;

            public double StartLength => mTaper.StartFraction * mLength;

            public double EndLength => mTaper.EndFraction * mLength;

            public bool SwapEnds => mTaper.SwapEnds;

            public override string ToString() => mTaper.ToString();
        }
    }
}
