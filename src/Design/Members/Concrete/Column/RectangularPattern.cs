using System.IO;

namespace IXRARIX.Design.Members.Concrete.Column
{
    /// <summary>
    /// Bars at the four corners of a tied column, plus intermediate bars along each face: the
    /// z-faces (the two faces normal to local z) each carry ZIntermediateCount, the y-faces
    /// YIntermediateCount.
    /// </summary>
    public class RectangularPattern : ColumnBarPattern
    {
        private int mZIntermediateCount;
        private int mYIntermediateCount;

        public RectangularPattern(RebarSize barSize, int zIntermediateCount, int yIntermediateCount, double mainFy,
                                  RebarSize confinementSize, double confinementFy, double confinementSpacing)
            : base(barSize, mainFy, confinementSize, confinementFy, confinementSpacing)
        {
            mZIntermediateCount = zIntermediateCount;
            mYIntermediateCount = yIntermediateCount;
        }

        public RectangularPattern(BinaryReader stream)
            : base(stream)
        {
            mZIntermediateCount = stream.ReadInt32();
            mYIntermediateCount = stream.ReadInt32();
        }

        /// <summary>
        /// Four #6 corner bars of Fy = 60 ksi in #3 ties at 12 in.
        /// </summary>
        public static RectangularPattern FourNumberSixes { get; } = new RectangularPattern(RebarSize.Number6, 0, 0, 60, RebarSize.Number3, 60, 12);

        public int ZIntermediateCount => mZIntermediateCount;

        public int YIntermediateCount => mYIntermediateCount;

        public override int TotalBarCount => 4 + 2 * (mZIntermediateCount + mYIntermediateCount);

        public RectangularPattern WithZCount(int count) => With<RectangularPattern>(p => p.mZIntermediateCount = count);

        public RectangularPattern WithYCount(int count) => With<RectangularPattern>(p => p.mYIntermediateCount = count);

        public override bool IsRectanglePattern() => true;

        public override string Error()
            => mZIntermediateCount < 0 || mYIntermediateCount < 0 ? "Intermediate bar counts cannot be negative." : base.Error();

        public override void Write(BinaryWriter stream)
        {
            base.Write(stream);
            stream.Write(mZIntermediateCount);
            stream.Write(mYIntermediateCount);
        }
    }
}
