/*
 * Holds small value types and helpers for the finite-element engine. AnalysisPerformance is an
 * immutable set of five result-location counts, one per member load kind; the With methods copy it
 * with one count changed, IsValid range-checks it, and Write and the reading constructor
 * round-trip it through a binary stream in a fixed field order. FEAStopException carries a task
 * error code, a growing list of detail lines and an optional FEAData item, and turns the code into
 * readable text. Check forwards engine assertions to the core debugging utility, and matrixData
 * holds stiffness storage fields beside a byte estimate for the eigen solver.
 */
using System;
using System.IO;
using System.Windows;

using IXRARIX.FEA.Interop;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IXRARIX.FEA
{
    public sealed class AnalysisPerformance
    {
        /// <summary>
        /// Default uses the upper limit 201 for every kind, so it passes IsValid.
        /// </summary>
        public static readonly AnalysisPerformance Default = new AnalysisPerformance(201, 201, 201, 201, 201);

        private readonly int mNoLoads;
        private readonly int mFullSpanLoads;
        private readonly int mPartialSpanLoads;
        private readonly int mConcentratedLoads;
        private readonly int mTimeHistory;

        public AnalysisPerformance(int noLoads, int fullSpanLoads, int partialSpanLoads, int concentratedLoads, int timeHistory)
        {
            mNoLoads = noLoads;
            mFullSpanLoads = fullSpanLoads;
            mPartialSpanLoads = partialSpanLoads;
            mConcentratedLoads = concentratedLoads;
            mTimeHistory = timeHistory;
        }

        public int NoLoads => mNoLoads;

        public int FullSpanLoads => mFullSpanLoads;

        public int PartialSpanLoads => mPartialSpanLoads;

        public int ConcentratedLoads => mConcentratedLoads;

        public int TimeHistoryAnalysis => mTimeHistory;


        /// <summary>
        /// Each With method returns a new instance with one count replaced and the other four
        /// copied, leaving this one untouched; instances never change after construction.
        /// </summary>
        public AnalysisPerformance WithNoLoads(int noLoads) => new AnalysisPerformance(noLoads, this.FullSpanLoads, this.PartialSpanLoads, this.ConcentratedLoads, TimeHistoryAnalysis);

        public AnalysisPerformance WithFullSpanLoads(int fullSpanLoads) => new AnalysisPerformance(this.NoLoads, fullSpanLoads, this.PartialSpanLoads, this.ConcentratedLoads, TimeHistoryAnalysis);

        public AnalysisPerformance WithPartialSpanLoads(int partialSpanLoads) => new AnalysisPerformance(this.NoLoads, this.FullSpanLoads, partialSpanLoads, this.ConcentratedLoads, TimeHistoryAnalysis);

        public AnalysisPerformance WithConcentratedLoads(int concentratedLoads) => new AnalysisPerformance(this.NoLoads, this.FullSpanLoads, this.PartialSpanLoads, concentratedLoads, TimeHistoryAnalysis);

        public AnalysisPerformance WithTimeHistory(int timeHistory) => new AnalysisPerformance(this.NoLoads, this.FullSpanLoads, this.PartialSpanLoads, this.ConcentratedLoads, timeHistory);


        /// <summary>
        /// Picks the count for a member's load kind, e.g. UNIFORM_MEMBERTYPE gives FullSpanLoads;
        /// any other enum value throws, so a new kind cannot silently get a count.
        /// </summary>
        public int ResultLocations(ETMemberType type)
        {
            switch(type)
            {
                case ETMemberType.NOLOAD_MEMBERTYPE:
                    return this.NoLoads;
                case ETMemberType.UNIFORM_MEMBERTYPE:
                    return this.FullSpanLoads;
                case ETMemberType.PARTIAL_MEMBERTYPE:
                    return this.PartialSpanLoads;
                case ETMemberType.POINT_MEMBERTYPE:
                    return this.ConcentratedLoads;
                case ETMemberType.TIMESTEP_MEMBERTYPE:
                    return this.TimeHistoryAnalysis;
                default:
                    throw new IXRARIXException("add a new ETMemberType?");
            }
        }

        /// <summary>
        /// Checks the counts in field order and returns the message for the first one outside
        /// 3..201 inclusive; null means all five pass. The message is the same for every field, so
        /// it does not say which one failed.
        /// </summary>
        public string IsValid()
        {
            // same checks as are made in the UI
            if ((this.NoLoads < 3) || (this.NoLoads > 201))
            {
                return "Please enter a value between 3 and 201.";
            }

            if ((this.FullSpanLoads < 3) || (this.FullSpanLoads > 201))
            {
                return "Please enter a value between 3 and 201.";
            }

            if ((this.PartialSpanLoads < 3) || (this.PartialSpanLoads > 201))
            {
                return "Please enter a value between 3 and 201.";
            }

            if ((this.ConcentratedLoads < 3) || (this.ConcentratedLoads > 201))
            {
                return "Please enter a value between 3 and 201.";
            }

            if ((this.TimeHistoryAnalysis < 3) || (this.TimeHistoryAnalysis > 201))
            {
                return "Please enter a value between 3 and 201.";
            }

            return null;
        }

        /// <summary>
        /// Write out to file
        /// </summary>
        /// <param name="stream">BinaryWriter file</param>
        public void Write(System.IO.BinaryWriter stream)
        {
            // The same version marker is written before and after the five counts; the reading
            // constructor checks the first and passes it to DoubleCheckVersion after the counts.
            stream.Write(20150521);     // version

            // values between 3 and 201 inclusive
            stream.Write((Int16)mNoLoads);
            stream.Write((Int16)mFullSpanLoads);
            stream.Write((Int16)mPartialSpanLoads);
            stream.Write((Int16)mConcentratedLoads);
            stream.Write((Int16)mTimeHistory);

            stream.Write(20150521);
        }

        public AnalysisPerformance(System.IO.BinaryReader stream)
        {
            // Reads the leading marker, checking it against the type name and newest version; the
            // returned version decides whether an older block comes before the counts.
            int version = ReadFile.CheckVersion(stream, "AnalysisPerformance", 20150521);

            // Streams at or before this version carry a base data block ahead of the counts, which
            // must be consumed and discarded so the Int16 reads line up.
            if (version <= 20140923)
            {
                // No longer used
                this.ReadBaseData(stream);
            }

            // Fields are read as Int16 in the same order Write emits them; changing either order
            // alone misreads every later field.
            mNoLoads = stream.ReadInt16();
            mFullSpanLoads = stream.ReadInt16();
            mPartialSpanLoads = stream.ReadInt16();
            mConcentratedLoads = stream.ReadInt16();
            mTimeHistory = stream.ReadInt16();

            ReadFile.DoubleCheckVersion(stream, version);
        }

        // this is like reading the base class
        void ReadBaseData(System.IO.BinaryReader stream)
        {
            // Consumes the old base block: an int, a string and a bool, plus a second bool only
            // when this block's own version is newer than the threshold; all values are thrown
            // away.
            int version = ReadFile.CheckVersion(stream, "Data", 20150429);

            stream.ReadInt32();
            stream.ReadString();
            stream.ReadBoolean();

            // lock removed starting in 8.1.5
            if (version > 20140923)
            {
                stream.ReadBoolean(); // assigned lock state
            }
        }


        /// <summary>
        /// Compares all five counts; a null argument gives false.
        /// </summary>
        public bool Equals(AnalysisPerformance other)
        {
            if (other == null)
            {
                return false;
            }

            return (NoLoads == other.NoLoads &&
                FullSpanLoads == other.FullSpanLoads &&
                PartialSpanLoads == other.PartialSpanLoads &&
                ConcentratedLoads == other.ConcentratedLoads &&
                TimeHistoryAnalysis == other.TimeHistoryAnalysis);
        }

        /// <summary>
        /// The as cast turns any argument that is not an AnalysisPerformance into null, so the
        /// typed Equals returns false for it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as AnalysisPerformance);
        }

        /// <summary>
        /// Hashing only NoLoads stays consistent with Equals, since equal instances share NoLoads;
        /// instances differing only in other counts share a hash.
        /// </summary>
        public override int GetHashCode() => NoLoads;

        public static bool operator ==(AnalysisPerformance a, AnalysisPerformance b)
        {
            // The reference check first makes two nulls equal and skips field comparison for the
            // same instance; after that a single null gives false before Equals is called.
            if(object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(AnalysisPerformance a, AnalysisPerformance b) => !(a == b);
    }

    
    /// <summary>
    /// Thrown to halt an analysis; the detail list starts empty and AddErrorDetail appends lines in
    /// call order.
    /// </summary>
    public class FEAStopException : Exception
    {
        private ETTaskError mTaskError;
        private List<string> mErrorReport;
        private FEAData mFEAItem;

        public FEAStopException(String message, ETTaskError taskError, FEAData data = null) : base(message)
        {
            mTaskError = taskError;
            mErrorReport = new List<string>();
            mFEAItem = data;
        }

        public void AddErrorDetail(string msg)
        {
            mErrorReport.Add(msg);
        }

        /// <summary>
        /// Formats with String.Format and then appends, so a bad format string throws here rather
        /// than when details are read.
        /// </summary>
        public void AddErrorDetail(String format, params object[] args)
        {
            AddErrorDetail(String.Format(format, args));
        }

        /// <summary>
        /// Replaces any item given to the constructor.
        /// </summary>
        public void AddFEAItem(FEAData item)
        {
            mFEAItem = item;
        }

        /// <summary>
        /// Returns the list itself, so details added later also appear through a reference obtained
        /// earlier.
        /// </summary>
        public IEnumerable<string> ErrorDetails
        {
	        get {return mErrorReport;}
        }

        public FEAData ErrorItem
        {
            get { return mFEAItem; }
        }

        public ETTaskError TaskError
        {
            get { return mTaskError; }
        }

        public string TaskErrorName
        {
            get
            {
                // Maps each known code to a fixed phrase; any code without a case yields "Unknown
                // task error" rather than throwing, unlike ResultLocations.
                switch (mTaskError)
                {
                    case ETTaskError.ERROR:
                        return "General task error";

                    case ETTaskError.BAD_MODEL:
                        return "Error in the model";

                    case ETTaskError.CONVERGENCE_FAILED:
                       return "Did not converge";

                    case ETTaskError.EIGENVALUES_FAILED:
                        return "Unable to find eigenvalues";

                    case ETTaskError.MODALSUPERPOSITION_FAILED:
                        return "Modal superposition failed";

                    case ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS:
                        return "Stiffness matrix is not positive definite";

                    case ETTaskError.NOT_ENOUGH_MEMORY_FOR_DECOMPOSITION:
                        return "Not enough memory for decomposition";

                    case ETTaskError.INTERVAL_HALVING_WAS_REQUIRED:
                        return "Interval halving was required";

                    case ETTaskError.EQUATION_SETUP_FAILED:
                        return "Equation setup failed";

                    case ETTaskError.RIGIDDIAPHRAGM_FAILED:
                        return "Rigid diaphragm failed";

                    case ETTaskError.SUPERPOSITION_FAILURE:
                        return "Superposition results failed";
                        
                    case ETTaskError.Cancel:
                        return "Cancelled";

                    default:
                        return "Unknown task error";
                }
            }
        }

    }


    /// <summary>
    /// Check the engine
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// Both checks pass fixed messages to the core Debugging assertions, so the caller's
        /// context is not part of the message.
        /// </summary>
        public static void NullCheck(object o)
        {
            IXRARIX.Core.Utility.Debugging.AssertObject(o, "engine null check failed");
        }

        public static void ConditionCheck(bool condition)
        {
            IXRARIX.Core.Utility.Debugging.AssertCondition(condition, "engine condition check failed");
        }
    }
    // We want the matrix data inside of this object
    public class matrixData
    {
        public StiffnessStorageType mStiffnessStorageType;
        public int mDofs;
        public int mBandWidth;
        public int[] mSparseStarts;
        public int[] mSparseColumns;
        public int mMasterDofCount;

        /// <summary>
        /// Returns a byte estimate from n and nv, scaling one count by 8 bytes and the other by 4:
        /// with n = 100 and nv = 10, mpn = 30 and mpbw = 38, so dsize = (100 + 1140 + 1000 + 300) *
        /// 8 = 20320 and isize = (30 + 100) * 4 = 520, giving 20840.
        /// </summary>
        public static int eigenSolverBytes(int n, int nv, int bandw, int sparse)
        {
            int mpn = nv + 20;
            int mpbw = nv + 28;

            int dsize = (n + mpn * mpbw + n * nv + n * 3) * 8;
            int isize = (mpn + n) * 4;
            return (dsize + isize);
        }
    }

}
