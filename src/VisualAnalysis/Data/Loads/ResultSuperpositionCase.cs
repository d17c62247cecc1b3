/*
 * A load case whose results are a factored sum of other cases' results. Only the cases with a
 * non-zero factor are kept. The class also carries a design combination type and a
 * seismic-overstrength flag. Copying, Assign and reading all replace the whole case list. IsValid
 * reports the first reason the case cannot be analysed. Each dependent case is stored as its case
 * name, its result type and its factor.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A case whose results are the sum of other cases' results, each times a factor.
    /// </summary>
    public class ResultSuperpositionCase : LoadCase
    {
        /// <summary>
        /// Never null. Every path that changes it assigns a new list, so no list is shared between
        /// copies.
        /// </summary>
        private List<DependentCase> mCases = new List<DependentCase>();
        private CombinationType mDesignType = CombinationType.NoDesign;
        private bool mIsSeismicOverstrength;

        public ResultSuperpositionCase()
            : base(string.Empty)
        {
        }

        public ResultSuperpositionCase(ResultSuperpositionCase other)
            : base(other)
        {
            CopyValues(other);
        }

        private void CopyValues(ResultSuperpositionCase other)
        {
            // ToList makes a separate list, so adding cases to or removing them from the copy
            // leaves the source's list unchanged.
            mCases = other.mCases.ToList();
            mDesignType = other.mDesignType;
            mIsSeismicOverstrength = other.mIsSeismicOverstrength;
        }

        /// <summary>
        /// The cases with a factor that is not zero.
        /// </summary>
        public IReadOnlyList<DependentCase> DependentCases => mCases;

        /// <summary>
        /// Keeps the cases with a factor that is not zero.
        /// </summary>
        public void AssignCases(IEnumerable<DependentCase> cases)
        {
            // For example, factors 1.2, 0 and 1.6 keep two cases. A factor counts as zero when
            // DoubleUtility.IsZero says so, which is not only when it is exactly 0.
            mCases = cases.Where(c => !DoubleUtility.IsZero(c.Factor)).ToList();
        }

        public CombinationType DesignType { get => mDesignType; set => mDesignType = value; }

        public bool IsSeismicOverstrength { get => mIsSeismicOverstrength; set => mIsSeismicOverstrength = value; }

        /// <summary>
        /// Null when the case can be analysed, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (string.IsNullOrWhiteSpace(Name))
                return "The superposition case needs a name.";
            if (mCases.Count == 0)
                return "Give at least one case a factor.";
            return null;
        }

        public override IResultParent Clone() => new ResultSuperpositionCase(this);

        public override void Assign(LoadCase template)
        {
            base.Assign(template);
            CopyValues((ResultSuperpositionCase)template);
        }

        internal static ResultSuperpositionCase Read(BinaryReader stream, LoadTargets targets)
        {
            var c = new ResultSuperpositionCase();
            c.ReadCase(stream, targets);
            return c;
        }

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write((int)mDesignType);
            stream.Write(mIsSeismicOverstrength);
            stream.Write(mCases.Count);
            foreach (var c in mCases)
            {
                stream.Write(c.CaseName);
                stream.Write(c.ResultType);
                stream.Write(c.Factor);
            }
        }

        /// <summary>
        /// The cases are read back without filtering. Stored lists were already filtered when they
        /// were assigned.
        /// </summary>
        protected override void ReadData(BinaryReader stream, int version)
        {
            mDesignType = (CombinationType)stream.ReadInt32();
            mIsSeismicOverstrength = stream.ReadBoolean();
            mCases = new List<DependentCase>();
            // Counts down from the stored count. A count of 0 or less gives an empty list.
            for (int i = stream.ReadInt32(); i > 0; --i)
                mCases.Add(new DependentCase(stream.ReadString(), stream.ReadString(), stream.ReadDouble()));
        }
    }
}
