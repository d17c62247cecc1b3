/*
 * Holds a beam's cover at three faces as an immutable value. Each With method returns a new cover
 * with one face changed and the other two kept. Write and Read save and load the three doubles in
 * the order top, bottom, side.
 */
using System.IO;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Immutable clear cover of a beam's stirrups at its top, bottom and sides.
    /// </summary>
    public class BeamCover
    {
        private readonly double mTop;
        private readonly double mBottom;
        private readonly double mSide;

        public BeamCover(double top, double bottom, double side)
        {
            mTop = top;
            mBottom = bottom;
            mSide = side;
        }

        /// <summary>
        /// 1.5 in. on every face.
        /// </summary>
        public static BeamCover Default { get; } = new BeamCover(1.5, 1.5, 1.5);

        public double Top => mTop;

        public double Bottom => mBottom;

        public double Side => mSide;

        /// <summary>
        /// For example, Default.WithTop(2) gives top 2, bottom 1.5 and side 1.5, and leaves Default
        /// as it was.
        /// </summary>
        public BeamCover WithTop(double top) => new BeamCover(top, mBottom, mSide);

        public BeamCover WithBottom(double bottom) => new BeamCover(mTop, bottom, mSide);

        public BeamCover WithSide(double side) => new BeamCover(mTop, mBottom, side);

        public void Write(BinaryWriter stream)
        {
            stream.Write(mTop);
            stream.Write(mBottom);
            stream.Write(mSide);
        }

        /// <summary>
        /// C# evaluates arguments from left to right, so the three reads land in top, bottom, side
        /// order, matching Write.
        /// </summary>
        public static BeamCover Read(BinaryReader stream) => new BeamCover(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
    }
}
