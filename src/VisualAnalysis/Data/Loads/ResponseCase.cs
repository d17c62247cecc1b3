/*
 * Holds the settings of a response-spectrum case and reads and writes them. These are the three
 * direction scales, the spectrum, the combination method, the CQC damping, the mode-shape case and
 * the signed-results flag. The spectrum is stored by name and the mode-shape case by ID. While
 * reading, the static Read lends the object the lists of existing spectra and mode shapes so that
 * ReadData can turn those keys back into objects. The lists are taken away again once reading is
 * done. WriteData and ReadData must keep the same field order, because the stream carries no field
 * tags.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A response-spectrum analysis: the modes of a mode-shape case combined (CQC or SRSS) under
    /// a spectrum applied along X, Y and Z with a scale on each.
    /// </summary>
    public class ResponseCase : LoadCase
    {
        private double mXScale;
        private double mYScale;
        private double mZScale;
        private ResponseSpectrum mSpectrum;
        private ResponseAnalysisMethod mResponseMethod;
        private double mCQCPercentDamping;
        private ModeShapeCase mModeShapeCase;
        private bool mCreateSignedResults;

        public ResponseCase(string name, double xScale, double yScale, double zScale, ResponseSpectrum spectrum,
            ResponseAnalysisMethod method, double cqcPercentDamping, ModeShapeCase modeShapeCase, bool includeInAnalysis, bool createSignedResults)
            : base(name)
        {
            mXScale = xScale;
            mYScale = yScale;
            mZScale = zScale;
            mSpectrum = spectrum;
            mResponseMethod = method;
            mCQCPercentDamping = cqcPercentDamping;
            mModeShapeCase = modeShapeCase;
            IncludeInAnalysis = includeInAnalysis;
            mCreateSignedResults = createSignedResults;
        }

        /// <summary>
        /// A new case with the spectrum along X (scale 1), CQC at 5% damping.
        /// </summary>
        public ResponseCase(string name, ResponseSpectrum spectrum, ModeShapeCase modeShapeCase)
            : this(name, 1.0, 0.0, 0.0, spectrum, ResponseAnalysisMethod.CQC_Method, 5.0, modeShapeCase, true, false)
        {
        }

        /// <summary>
        /// The base copy runs first, then CopyValues. The spectrum and mode-shape case references
        /// are shared with the source, not cloned.
        /// </summary>
        public ResponseCase(ResponseCase other)
            : base(other)
        {
            CopyValues(other);
        }

        /// <summary>
        /// Only Read uses this. Every field is filled from the stream afterwards.
        /// </summary>
        private ResponseCase() : base(string.Empty) { }

        /// <summary>
        /// Shared by the copy constructor and Assign so that both copy the same set of fields.
        /// IncludeInAnalysis is not set here.
        /// </summary>
        private void CopyValues(ResponseCase other)
        {
            mXScale = other.mXScale;
            mYScale = other.mYScale;
            mZScale = other.mZScale;
            mSpectrum = other.mSpectrum;
            mResponseMethod = other.mResponseMethod;
            mCQCPercentDamping = other.mCQCPercentDamping;
            mModeShapeCase = other.mModeShapeCase;
            mCreateSignedResults = other.mCreateSignedResults;
        }

        public double XScale => mXScale;

        public double YScale => mYScale;

        public double ZScale => mZScale;

        public ResponseSpectrum Spectrum
        {
            get => mSpectrum;
            internal set => mSpectrum = value;
        }

        public ResponseAnalysisMethod ResponseMethod => mResponseMethod;

        public double CQCPercentDamping => mCQCPercentDamping;

        public ModeShapeCase ModeShapeCase
        {
            get => mModeShapeCase;
            internal set => mModeShapeCase = value;
        }

        /// <summary>
        /// Whether results carry the sign of the dominant mode.
        /// </summary>
        public bool CreateSignedResults => mCreateSignedResults;

        public override IResultParent Clone() => new ResponseCase(this);

        /// <summary>
        /// The cast throws InvalidCastException if the template is any other kind of load case.
        /// </summary>
        public override void Assign(LoadCase template)
        {
            base.Assign(template);
            CopyValues((ResponseCase)template);
        }

        /// <summary>
        /// ReadData looks names and IDs up in the lent lists, so those lists must be set before
        /// ReadCase. Clearing them afterwards stops the finished case from keeping the caller's
        /// lists.
        /// </summary>
        internal static ResponseCase Read(BinaryReader stream, LoadTargets targets, IReadOnlyList<ResponseSpectrum> spectra, IReadOnlyList<ModeShapeCase> modeShapes)
        {
            var c = new ResponseCase();
            c.mSpectraLookup = spectra;
            c.mModeLookup = modeShapes;
            c.ReadCase(stream, targets);
            c.mSpectraLookup = null;
            c.mModeLookup = null;
            return c;
        }

        private IReadOnlyList<ResponseSpectrum> mSpectraLookup;
        private IReadOnlyList<ModeShapeCase> mModeLookup;

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write(mXScale);
            stream.Write(mYScale);
            stream.Write(mZScale);
            // A missing spectrum is written as an empty name and a missing mode shape as ID 0. On
            // reading, each becomes null unless a spectrum or mode shape actually has that name or
            // ID.
            stream.Write(mSpectrum?.Name ?? string.Empty);
            stream.Write((int)mResponseMethod);
            stream.Write(mCQCPercentDamping);
            stream.Write(mModeShapeCase?.ID ?? 0);
            stream.Write(mCreateSignedResults);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mXScale = stream.ReadDouble();
            mYScale = stream.ReadDouble();
            mZScale = stream.ReadDouble();
            string spectrum = stream.ReadString();
            // The first spectrum with a matching name wins. If no spectrum matches, the result is
            // null rather than an error.
            mSpectrum = mSpectraLookup.FirstOrDefault(s => s.Name == spectrum);
            mResponseMethod = (ResponseAnalysisMethod)stream.ReadInt32();
            mCQCPercentDamping = stream.ReadDouble();
            int mode = stream.ReadInt32();
            mModeShapeCase = mModeLookup.FirstOrDefault(m => m.ID == mode);
            mCreateSignedResults = stream.ReadBoolean();
        }
    }
}
