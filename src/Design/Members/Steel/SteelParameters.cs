/*
 * Keeps a steel design group's settings in a mutable Builder derived from ParametersBuilder; the
 * outer class has only a private constructor. The Builder picks its specification from the
 * project's load-case summary and can copy another Builder field by field. It reports the design
 * type and whether the code is allowable or strength design. It writes and reads its fields after
 * the base class's, between two copies of a version stamp.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// A steel design group's parameters, handed to the specification's checks. Edited through
    /// its Builder.
    /// </summary>
    public sealed class SteelParameters
    {
        private SteelParameters()
        {
        }

        /// <summary>
        /// The editable steel parameters: the specification; composite-beam parameters (null when
        /// the member is not composite); the seismic compactness or ductility asked for and Ry;
        /// whether constrained-axis flexural-torsional buckling is checked; overrides of Fy, Cb and
        /// the HSS design wall thickness (null for none); the torsion settings.
        /// </summary>
        public class Builder : ParametersBuilder
        {
            /// <summary>
            /// Written at both ends of the record; Read passes the first copy to
            /// ReadFile.CheckVersion and the value that returns to DoubleCheckVersion after the
            /// last field.
            /// </summary>
            private const int Version = 20180515;

            private SteelCodes.Specification mCodeType;
            private CompositeBeamParameters mCompositeBeamParameters;
            /// <summary>
            /// Defaults: no seismic compactness, non-seismic ductility, Ry 1.1, no constrained-axis
            /// check, no overrides, and no warping torsion with both ends pinned.
            /// </summary>
            private SeismicCompact2005 mSeismicCompact2005 = SeismicCompact2005.None;
            private SeismicDuctility2010 mSeismicDuctileType = SeismicDuctility2010.NonSeismic;
            private double mMaterialRy = 1.1;
            private bool mCheckConstrainedFTB;
            private double? mFy;
            private double? mCb;
            private double? mHSStdes;
            private TorsionParameters mTorsionParameters = new TorsionParameters(false, TorsionBC.Pinned, TorsionBC.Pinned);

            /// <summary>
            /// The latest AISC edition, LRFD where the project's loads or results call for
            /// strength design and ASD otherwise.
            /// </summary>
            public Builder(LoadCaseSummary caseSummary)
            {
                Debugging.AssertObject(caseSummary, "caseSummary sent to SteelParameters.Builder");

                mCodeType = caseSummary.LRFDDesignMakesSense ? SteelCodes.Specification.AISC360_22_LRFD : SteelCodes.Specification.AISC360_22_ASD;
            }

            /// <summary>
            /// Copying references is enough for the composite and torsion parameters because both
            /// types are immutable; a setter on either builder replaces the field rather than
            /// changing a shared object.
            /// </summary>
            public Builder(Builder other) : base(other)
            {
                mCodeType = other.mCodeType;
                mCompositeBeamParameters = other.mCompositeBeamParameters;
                mSeismicCompact2005 = other.mSeismicCompact2005;
                mSeismicDuctileType = other.mSeismicDuctileType;
                mMaterialRy = other.mMaterialRy;
                mCheckConstrainedFTB = other.mCheckConstrainedFTB;
                mFy = other.mFy;
                mCb = other.mCb;
                mHSStdes = other.mHSStdes;
                mTorsionParameters = other.mTorsionParameters;
            }

            public override MemberDesignType DesignType => MemberDesignType.Steel;

            public override string SpecificationName => SteelCodes.Name(mCodeType);

            /// <summary>
            /// Decided from the suffix of the name Name returns: a specification whose name ends in
            /// ASD counts as allowable stress design, and every other one as strength design.
            /// </summary>
            public override SpecificationLevel SpecLevel => SpecificationName.EndsWith("ASD") ? SpecificationLevel.Allowable : SpecificationLevel.Strength;

            public SteelCodes.Specification CodeType { get { return mCodeType; } set { mCodeType = value; } }

            public CompositeBeamParameters CompositeBeamParameters { get { return mCompositeBeamParameters; } set { mCompositeBeamParameters = value; } }

            public SeismicCompact2005 SeismicCompact2005 { get { return mSeismicCompact2005; } set { mSeismicCompact2005 = value; } }

            public SeismicDuctility2010 SeismicDuctileType { get { return mSeismicDuctileType; } set { mSeismicDuctileType = value; } }

            public double MaterialRy { get { return mMaterialRy; } set { mMaterialRy = value; } }

            public bool CheckConstrainedFTB { get { return mCheckConstrainedFTB; } set { mCheckConstrainedFTB = value; } }

            public double? Fy { get { return mFy; } set { mFy = value; } }

            public double? Cb { get { return mCb; } set { mCb = value; } }

            public double? HSStdes { get { return mHSStdes; } set { mHSStdes = value; } }

            public TorsionParameters TorsionParameters { get { return mTorsionParameters; } set { mTorsionParameters = value; } }

            public override void Write(BinaryWriter stream)
            {
                base.Write(stream);
                stream.Write(Version);
                stream.Write((int)mCodeType);
                // Uses the static Write, which stores a presence flag first, so a non-composite
                // member's null parameters round-trip as null.
                CompositeBeamParameters.Write(stream, mCompositeBeamParameters);
                stream.Write((int)mSeismicCompact2005);
                stream.Write((int)mSeismicDuctileType);
                stream.Write(mMaterialRy);
                stream.Write(mCheckConstrainedFTB);
                // The optional helpers keep a null override distinct from a stored value in the
                // stream.
                stream.WriteOptional(mFy);
                stream.WriteOptional(mCb);
                stream.WriteOptional(mHSStdes);
                mTorsionParameters.Write(stream);
                stream.Write(Version);
            }

            public override void Read(BinaryReader stream, IReadReference project)
            {
                base.Read(stream, project);
                // Keeps the version it read so DoubleCheckVersion can compare it after the last
                // field.
                int version = ReadFile.CheckVersion(stream, "SteelParameters", Version);
                mCodeType = (SteelCodes.Specification)stream.ReadInt32();
                // Resolves to the type's static Read despite the property of the same name, and
                // yields null for a member saved as non-composite.
                mCompositeBeamParameters = CompositeBeamParameters.Read(stream);
                mSeismicCompact2005 = (SeismicCompact2005)stream.ReadInt32();
                mSeismicDuctileType = (SeismicDuctility2010)stream.ReadInt32();
                mMaterialRy = stream.ReadDouble();
                mCheckConstrainedFTB = stream.ReadBoolean();
                mFy = stream.ReadOptional();
                mCb = stream.ReadOptional();
                mHSStdes = stream.ReadOptional();
                mTorsionParameters = TorsionParameters.Read(stream);
                ReadFile.DoubleCheckVersion(stream, version);
            }
        }
    }
}
