using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A design response spectrum (ASCE 7-16 11.4.6): spectral acceleration (in g) against
    /// period, from the mapped and design accelerations Ss, S1, Sds and Sd1, the site
    /// coefficients and the periods T0 and Ts, sampled at a number of points up to the cut-off
    /// period. Immutable.
    /// </summary>
    public class ResponseSpectrum
    {
        private const int mVersion = 20240601;

        private readonly string mName;
        private readonly SpectraType mType;
        private readonly SiteClass mSite;
        private readonly double mCutOffPeriod;
        private readonly int mCurvePoints;
        private readonly double mSs;
        private readonly double mS1;
        private readonly double mSds;
        private readonly double mSd1;
        private readonly double mT0;
        private readonly double mTs;
        private readonly double mFa;
        private readonly double mFv;

        public ResponseSpectrum(string name, SiteClass site, double cutOffPeriod, int curvePoints, double ss, double s1,
            double sds, double sd1, double t0, double ts, double fa, double fv)
        {
            mName = name;
            mType = SpectraType.UBC;
            mSite = site;
            mCutOffPeriod = cutOffPeriod;
            mCurvePoints = Math.Max(2, curvePoints);
            mSs = ss;
            mS1 = s1;
            mSds = sds;
            mSd1 = sd1;
            mT0 = t0;
            mTs = ts;
            mFa = fa;
            mFv = fv;
        }

        /// <summary>
        /// A spectrum of the type with the ASCE 7 values of a site class D with Ss = 1.0 and
        /// S1 = 0.4 (Fa = 1.1, Fv = 1.9): Sds = 2/3·Fa·Ss, Sd1 = 2/3·Fv·S1, Ts = Sd1/Sds,
        /// T0 = 0.2·Ts, cut off at 4 s with 50 points.
        /// </summary>
        public ResponseSpectrum(string name, SpectraType type)
            : this(name, SiteClass.D, 4.0, 50, 1.0, 0.4, 2.0 / 3.0 * 1.1 * 1.0, 2.0 / 3.0 * 1.9 * 0.4,
                  0.2 * (2.0 / 3.0 * 1.9 * 0.4) / (2.0 / 3.0 * 1.1 * 1.0), (2.0 / 3.0 * 1.9 * 0.4) / (2.0 / 3.0 * 1.1 * 1.0), 1.1, 1.9)
        {
            mType = type;
        }

        public ResponseSpectrum(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "ResponseSpectrum", mVersion);
            mName = stream.ReadString();
            mType = (SpectraType)stream.ReadInt32();
            mSite = (SiteClass)stream.ReadInt32();
            mCutOffPeriod = stream.ReadDouble();
            mCurvePoints = stream.ReadInt32();
            mSs = stream.ReadDouble();
            mS1 = stream.ReadDouble();
            mSds = stream.ReadDouble();
            mSd1 = stream.ReadDouble();
            mT0 = stream.ReadDouble();
            mTs = stream.ReadDouble();
            mFa = stream.ReadDouble();
            mFv = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(mName);
            stream.Write((int)mType);
            stream.Write((int)mSite);
            stream.Write(mCutOffPeriod);
            stream.Write(mCurvePoints);
            stream.Write(mSs);
            stream.Write(mS1);
            stream.Write(mSds);
            stream.Write(mSd1);
            stream.Write(mT0);
            stream.Write(mTs);
            stream.Write(mFa);
            stream.Write(mFv);
            stream.Write(mVersion);
        }

        public string Name => mName;
        public SpectraType Type => mType;
        public SiteClass Site => mSite;
        public double CutOffPeriod => mCutOffPeriod;
        public int CurvePoints => mCurvePoints;
        public double Ss => mSs;
        public double S1 => mS1;
        public double Sds => mSds;
        public double Sd1 => mSd1;
        public double T0 => mT0;
        public double Ts => mTs;
        public double Fa => mFa;
        public double Fv => mFv;

        /// <summary>
        /// The spectral acceleration at a period: rising from 0.4·Sds to Sds up to T0, Sds up
        /// to Ts, then Sd1/T.
        /// </summary>
        public double Acceleration(double period)
        {
            if (period < mT0)
                return mSds * (0.4 + 0.6 * period / mT0);
            if (period <= mTs)
                return mSds;
            return mSd1 / period;
        }

        /// <summary>
        /// The curve at evenly spaced periods from 0 to the cut-off period.
        /// </summary>
        public void GetCurvePoints(out double[] periods, out double[] accelerations)
        {
            periods = new double[mCurvePoints];
            accelerations = new double[mCurvePoints];
            for (int i = 0; i < mCurvePoints; ++i)
            {
                periods[i] = mCutOffPeriod * i / (mCurvePoints - 1);
                accelerations[i] = Acceleration(periods[i]);
            }
        }
    }
}
