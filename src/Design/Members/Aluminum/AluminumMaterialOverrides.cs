using System.IO;

namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The alloy and temper's minimum mechanical properties, which aluminum design uses in place
    /// of the member material's generic strengths (ADM 2015 Table A.3.4): the unwelded strengths,
    /// the welded ones of a heat-affected zone, the tension coefficient kt, and whether the temper
    /// is artificially aged (T5 to T9), which picks the buckling constants of Table B.4.2 over
    /// B.4.1. Stresses in internal units (ksi). Immutable; Equals compares values.
    /// </summary>
    public sealed class AluminumMaterialOverrides
    {
        /// <summary>
        /// 6061-T6 extrusions: Ftu 38, Fty 35, Fcy 35 ksi; welded Ftuw 24, Ftyw 15, Fcyw 15 ksi.
        /// </summary>
        public static readonly AluminumMaterialOverrides Default = new AluminumMaterialOverrides(38, 35, 35, 24, 15, 15, 1, true);

        private readonly double mFtu;
        private readonly double mFty;
        private readonly double mFcy;
        private readonly double mFtuw;
        private readonly double mFtyw;
        private readonly double mFcyw;
        private readonly double mKt;
        private readonly bool mIsArtificiallyAged;

        public AluminumMaterialOverrides(double Ftu, double Fty, double Fcy, double Ftuw, double Ftyw, double Fcyw, double kt, bool isArtificiallyAged)
        {
            mFtu = Ftu;
            mFty = Fty;
            mFcy = Fcy;
            mFtuw = Ftuw;
            mFtyw = Ftyw;
            mFcyw = Fcyw;
            mKt = kt;
            mIsArtificiallyAged = isArtificiallyAged;
        }

        public double Ftu => mFtu;
        public double Fty => mFty;
        public double Fcy => mFcy;
        public double Ftuw => mFtuw;
        public double Ftyw => mFtyw;
        public double Fcyw => mFcyw;
        public double Kt => mKt;
        public bool IsArtificiallyAged => mIsArtificiallyAged;

        /// <summary>
        /// A copy with the values given changed.
        /// </summary>
        public AluminumMaterialOverrides With(double? Ftu = null, double? Fty = null, double? Fcy = null, double? Ftuw = null, double? Ftyw = null,
            double? Fcyw = null, double? kt = null, bool? isArtificiallyAged = null)
            => new AluminumMaterialOverrides(Ftu ?? mFtu, Fty ?? mFty, Fcy ?? mFcy, Ftuw ?? mFtuw, Ftyw ?? mFtyw, Fcyw ?? mFcyw, kt ?? mKt,
                isArtificiallyAged ?? mIsArtificiallyAged);

        public override bool Equals(object obj) => obj is AluminumMaterialOverrides other && mFtu == other.mFtu && mFty == other.mFty
            && mFcy == other.mFcy && mFtuw == other.mFtuw && mFtyw == other.mFtyw && mFcyw == other.mFcyw && mKt == other.mKt
            && mIsArtificiallyAged == other.mIsArtificiallyAged;

        public override int GetHashCode() => (mFtu, mFty, mFcy, mFtuw, mFtyw, mFcyw, mKt, mIsArtificiallyAged).GetHashCode();

        public void Write(BinaryWriter stream)
        {
            stream.Write(mFtu);
            stream.Write(mFty);
            stream.Write(mFcy);
            stream.Write(mFtuw);
            stream.Write(mFtyw);
            stream.Write(mFcyw);
            stream.Write(mKt);
            stream.Write(mIsArtificiallyAged);
        }

        public static AluminumMaterialOverrides Read(BinaryReader stream)
            => new AluminumMaterialOverrides(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(),
                stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadBoolean());
    }
}
