/*
 * Holds a Newmark time-history case and turns its settings into sampled forcing-function values.
 * The settings are the forcing source and type, the harmonic amplitude and frequency, the user
 * time and factor arrays, the mass case and direction, the Newmark beta, gamma and delta, and the
 * step count and size. GetForcingFunction samples the function at TimeSteps + 1 equally spaced
 * times. It either evaluates the sine wave or linearly interpolates the user factors through
 * Interpolate. The user arrays are never null: the setters and ReadArray always supply an array.
 * Copies get their own arrays. WriteData and ReadData must keep the same field order, and each
 * array is stored as its length followed by its values.
 */
using System;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A time-history analysis (Newmark integration): the case's loads (or support motions)
    /// times a forcing function of time, harmonic or given by the user as factors along X, Y
    /// and Z at each time, over a number of time steps.
    /// </summary>
    public class TimeHistoryCase : LoadCase
    {
        /// <summary>Where the forcing function comes from.</summary>
        public enum ForcingFunctionSource
        {
            Harmonic,
            UserData
        }

        /// <summary>What the forcing function scales.</summary>
        public enum ForcingFunctionType
        {
            AppliedForces,
            SupportDisplacements,
            SupportAccelerations,
            AppliedAcceleration
        }

        private ForcingFunctionSource mLoadSource = ForcingFunctionSource.Harmonic;
        private ForcingFunctionType mLoadType = ForcingFunctionType.AppliedForces;
        private double mHarmonicAmplitude = 1.0;
        private double mHarmonicFrequency = 1.0;
        private double[] mUserTimeData = new double[0];
        private double[] mUserXFactorData = new double[0];
        private double[] mUserYFactorData = new double[0];
        private double[] mUserZFactorData = new double[0];
        private string mMassCombination;
        private Cartesian mMassDirection = Cartesian.Y;
        /// <summary>
        /// The defaults are beta 0.25 and gamma 0.5, which is the Newmark average-acceleration
        /// scheme.
        /// </summary>
        private double mNewmarkBeta = 0.25;
        private double mNewmarkGamma = 0.5;
        private double mNewmarkDelta;
        /// <summary>
        /// By default there are 100 steps of 0.01 s. GetForcingFunction then gives 101 samples from
        /// t = 0 to t = 1.0.
        /// </summary>
        private int mTimeSteps = 100;
        private double mTimeStepSize = 0.01;

        public TimeHistoryCase()
            : base(string.Empty)
        {
        }

        public TimeHistoryCase(TimeHistoryCase other)
            : base(other)
        {
            CopyValues(other);
        }

        private void CopyValues(TimeHistoryCase other)
        {
            mLoadSource = other.mLoadSource;
            mLoadType = other.mLoadType;
            mHarmonicAmplitude = other.mHarmonicAmplitude;
            mHarmonicFrequency = other.mHarmonicFrequency;
            // ToArray gives the copy its own arrays, so editing one case's values does not change
            // the other's.
            mUserTimeData = other.mUserTimeData.ToArray();
            mUserXFactorData = other.mUserXFactorData.ToArray();
            mUserYFactorData = other.mUserYFactorData.ToArray();
            mUserZFactorData = other.mUserZFactorData.ToArray();
            mMassCombination = other.mMassCombination;
            mMassDirection = other.mMassDirection;
            mNewmarkBeta = other.mNewmarkBeta;
            mNewmarkGamma = other.mNewmarkGamma;
            mNewmarkDelta = other.mNewmarkDelta;
            mTimeSteps = other.mTimeSteps;
            mTimeStepSize = other.mTimeStepSize;
        }

        public override bool AcceptsNewLoads => true;

        public ForcingFunctionSource LoadSource { get => mLoadSource; set => mLoadSource = value; }
        public ForcingFunctionType LoadType { get => mLoadType; set => mLoadType = value; }
        public double HarmonicAmplitude { get => mHarmonicAmplitude; set => mHarmonicAmplitude = value; }
        /// <summary>The harmonic frequency, in Hz.</summary>
        public double HarmonicFrequency { get => mHarmonicFrequency; set => mHarmonicFrequency = value; }
        /// <summary>
        /// Null becomes an empty array so that Interpolate and WriteArray can read Length safely.
        /// The getters return the case's own array, so changing its elements changes the case.
        /// </summary>
        public double[] UserTimeData { get => mUserTimeData; set => mUserTimeData = value ?? new double[0]; }
        public double[] UserXFactorData { get => mUserXFactorData; set => mUserXFactorData = value ?? new double[0]; }
        public double[] UserYFactorData { get => mUserYFactorData; set => mUserYFactorData = value ?? new double[0]; }
        public double[] UserZFactorData { get => mUserZFactorData; set => mUserZFactorData = value ?? new double[0]; }
        /// <summary>The name of the case whose loads give the mass.</summary>
        public string MassCombination { get => mMassCombination; set => mMassCombination = value; }
        public Cartesian MassDirection { get => mMassDirection; set => mMassDirection = value; }
        public double NewmarkBeta { get => mNewmarkBeta; set => mNewmarkBeta = value; }
        public double NewmarkGamma { get => mNewmarkGamma; set => mNewmarkGamma = value; }
        /// <summary>
        /// The Newmark integration damping Delta value: the fraction of critical damping (Rayleigh
        /// damping at the two lowest modes); none by default.
        /// </summary>
        public double NewmarkDelta { get => mNewmarkDelta; set => mNewmarkDelta = value; }
        public int TimeSteps { get => mTimeSteps; set => mTimeSteps = value; }
        public double TimeStepSize { get => mTimeStepSize; set => mTimeStepSize = value; }

        /// <summary>
        /// The forcing function at each time step (0 to TimeSteps): the harmonic
        /// A·sin(2π·f·t) on every axis, or the user factors interpolated linearly in the user
        /// times (0 outside them).
        /// </summary>
        public void GetForcingFunction(out double[] time, out double[] x, out double[] y, out double[] z)
        {
            // A negative step count is clamped, which still leaves the single sample at t = 0.
            int n = Math.Max(0, mTimeSteps) + 1;
            time = new double[n];
            x = new double[n];
            y = new double[n];
            z = new double[n];
            for (int i = 0; i < n; ++i)
            {
                double t = i * mTimeStepSize;
                time[i] = t;
                if (mLoadSource == ForcingFunctionSource.Harmonic)
                {
                    // For example, with amplitude 2, frequency 1 Hz and t = 0.25 s, the value is
                    // 2·sin(π/2) = 2. The same value goes to all three axes.
                    double value = mHarmonicAmplitude * Math.Sin(2.0 * Math.PI * mHarmonicFrequency * t);
                    x[i] = y[i] = z[i] = value;
                }
                else
                {
                    x[i] = Interpolate(mUserXFactorData, t);
                    y[i] = Interpolate(mUserYFactorData, t);
                    z[i] = Interpolate(mUserZFactorData, t);
                }
            }
        }

        /// <summary>
        /// Only the first min(values, times) entries are used, so unequal lengths silently drop the
        /// extra points. The times are scanned in order. A t that equals an inner time matches the
        /// earlier interval first, but both intervals give the same value there.
        /// </summary>
        private double Interpolate(double[] values, double t)
        {
            int count = Math.Min(values.Length, mUserTimeData.Length);
            for (int i = 0; i + 1 < count; ++i)
            {
                double t0 = mUserTimeData[i], t1 = mUserTimeData[i + 1];
                if (t >= t0 && t <= t1)
                    return t1 > t0 ? values[i] + (values[i + 1] - values[i]) * (t - t0) / (t1 - t0) : values[i];
            }
            // Times before the first point or after the last give 0. A single point gives its
            // value only at exactly its own time.
            return count == 1 && t == mUserTimeData[0] ? values[0] : 0.0;
        }

        public override IResultParent Clone() => new TimeHistoryCase(this);

        public override void Assign(LoadCase template)
        {
            base.Assign(template);
            CopyValues((TimeHistoryCase)template);
        }

        internal static TimeHistoryCase Read(BinaryReader stream, LoadTargets targets)
        {
            var c = new TimeHistoryCase();
            c.ReadCase(stream, targets);
            return c;
        }

        private static void WriteArray(BinaryWriter stream, double[] values)
        {
            stream.Write(values.Length);
            foreach (var v in values) stream.Write(v);
        }

        private static double[] ReadArray(BinaryReader stream)
        {
            var values = new double[stream.ReadInt32()];
            for (int i = 0; i < values.Length; ++i) values[i] = stream.ReadDouble();
            return values;
        }

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write((int)mLoadSource);
            stream.Write((int)mLoadType);
            stream.Write(mHarmonicAmplitude);
            stream.Write(mHarmonicFrequency);
            WriteArray(stream, mUserTimeData);
            WriteArray(stream, mUserXFactorData);
            WriteArray(stream, mUserYFactorData);
            WriteArray(stream, mUserZFactorData);
            // A presence flag is written first because BinaryWriter.Write(string) throws on null.
            // ReadData uses the same flag to bring back a null mass combination.
            stream.Write(mMassCombination != null);
            if (mMassCombination != null) stream.Write(mMassCombination);
            stream.Write((int)mMassDirection);
            stream.Write(mNewmarkBeta);
            stream.Write(mNewmarkGamma);
            stream.Write(mNewmarkDelta);
            stream.Write(mTimeSteps);
            stream.Write(mTimeStepSize);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mLoadSource = (ForcingFunctionSource)stream.ReadInt32();
            mLoadType = (ForcingFunctionType)stream.ReadInt32();
            mHarmonicAmplitude = stream.ReadDouble();
            mHarmonicFrequency = stream.ReadDouble();
            mUserTimeData = ReadArray(stream);
            mUserXFactorData = ReadArray(stream);
            mUserYFactorData = ReadArray(stream);
            mUserZFactorData = ReadArray(stream);
            mMassCombination = stream.ReadBoolean() ? stream.ReadString() : null;
            mMassDirection = (Cartesian)stream.ReadInt32();
            mNewmarkBeta = stream.ReadDouble();
            mNewmarkGamma = stream.ReadDouble();
            mNewmarkDelta = stream.ReadDouble();
            mTimeSteps = stream.ReadInt32();
            mTimeStepSize = stream.ReadDouble();
        }
    }
}
