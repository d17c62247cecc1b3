/*
 * Keeps a design group's aluminum settings in a mutable Builder that can be copied, saved and
 * loaded. Member checks get a sealed snapshot made by ToImmutable. The snapshot carries only the
 * bridge-type flag; the specification, heat-affected zone, Cb override and material values stay on
 * the Builder. Write saves the base's fields, then a version stamp, the fields in a fixed order,
 * and the stamp again. Read must take them back in exactly that order and with exactly those
 * types.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The aluminum design parameters a member's checks read, made by Builder.ToImmutable.
    /// </summary>
    public sealed class AluminumParameters
    {
        private readonly bool mIsBridgeTypeStructure;

        private AluminumParameters(bool isBridgeTypeStructure)
        {
            mIsBridgeTypeStructure = isBridgeTypeStructure;
        }

        /// <summary>
        /// Bridge-type structures take the larger safety factors (ADM Table B.3.2).
        /// </summary>
        public bool IsBridgeTypeStructure => mIsBridgeTypeStructure;

        /// <summary>
        /// The editable aluminum design parameters of a design group: the specification, whether
        /// the structure is bridge-type, the heat-affected zone, a Cb override (null: worked out)
        /// and the alloy's properties.
        /// </summary>
        public class Builder : ParametersBuilder
        {
            /// <summary>
            /// Written both before and after the fields. On reading, the first copy is checked and
            /// the second is checked against it.
            /// </summary>
            private const int Version = 20180515;

            private AluminumCodes.Specification mCodeType;
            private bool mIsBridgeTypeStructure;
            private HeatAffectedZone mHeatAffectedZone = HeatAffectedZone.None;
            private double? mCb;
            private AluminumMaterialOverrides mMaterialOverrides = AluminumMaterialOverrides.Default;

            /// <summary>
            /// LRFD when the loads or results make it sense, else ASD.
            /// </summary>
            public Builder(LoadCaseSummary caseSummary)
            {
                Debugging.AssertObject(caseSummary, "caseSummary sent to AluminumParameters.Builder");

                // The ADM 2015 edition is chosen either way; only the design method changes with
                // the load summary.
                mCodeType = caseSummary.LRFDDesignMakesSense ? AluminumCodes.Specification.ADM2015_LRFD : AluminumCodes.Specification.ADM2015_ASD;
            }

            /// <summary>
            /// Copies each field after the base copies its own. A field added to Builder must be
            /// copied here and also written and read at matching positions.
            /// </summary>
            public Builder(Builder other)
                : base(other)
            {
                mCodeType = other.mCodeType;
                mIsBridgeTypeStructure = other.mIsBridgeTypeStructure;
                mHeatAffectedZone = other.mHeatAffectedZone;
                mCb = other.mCb;
                mMaterialOverrides = other.mMaterialOverrides;
            }

            public override MemberDesignType DesignType => MemberDesignType.Aluminum;

            public override string SpecificationName => AluminumCodes.Name(mCodeType);

            /// <summary>
            /// Only the ASD option counts as allowable-stress design; LRFD and any other value
            /// count as strength design.
            /// </summary>
            public override SpecificationLevel SpecLevel => mCodeType == AluminumCodes.Specification.ADM2015_ASD ? SpecificationLevel.Allowable : SpecificationLevel.Strength;

            public AluminumCodes.Specification CodeType { get { return mCodeType; } set { mCodeType = value; } }

            public bool IsBridgeTypeStructure { get { return mIsBridgeTypeStructure; } set { mIsBridgeTypeStructure = value; } }

            public HeatAffectedZone HeatAffectedZone { get { return mHeatAffectedZone; } set { mHeatAffectedZone = value; } }

            public double? Cb { get { return mCb; } set { mCb = value; } }

            public AluminumMaterialOverrides MaterialOverrides { get { return mMaterialOverrides; } set { mMaterialOverrides = value; } }

            /// <summary>
            /// Only the bridge-type flag goes into the snapshot.
            /// </summary>
            public AluminumParameters ToImmutable() => new AluminumParameters(mIsBridgeTypeStructure);

            public override void Write(BinaryWriter stream)
            {
                base.Write(stream);
                stream.Write(Version);
                // The specification and the zone type are stored as 16-bit integers, and Read uses
                // ReadInt16 for both. Changing the width on one side shifts every field that
                // follows.
                stream.Write((short)mCodeType);
                stream.Write(mIsBridgeTypeStructure);
                stream.Write((short)mHeatAffectedZone.Type);
                stream.Write(mHeatAffectedZone.StartFraction);
                stream.Write(mHeatAffectedZone.EndFraction);
                // The flag and a double are always both written, with 0 when there is no override,
                // so the record has the same length either way.
                stream.Write(mCb.HasValue);
                stream.Write(mCb.GetValueOrDefault());
                mMaterialOverrides.Write(stream);
                stream.Write(Version);
            }

            public override void Read(BinaryReader stream, IReadReference project)
            {
                base.Read(stream, project);
                int version = ReadFile.CheckVersion(stream, "AluminumParameters", Version);
                mCodeType = (AluminumCodes.Specification)stream.ReadInt16();
                mIsBridgeTypeStructure = stream.ReadBoolean();
                // Rebuilds the zone from None in write order: the type, then the start fraction
                // (flag true), then the end fraction (flag false).
                mHeatAffectedZone = HeatAffectedZone.None.WithRegion((HeatAffectedZone.ZoneType)stream.ReadInt16())
                    .WithFraction(stream.ReadDouble(), true)
                    .WithFraction(stream.ReadDouble(), false);
                bool hasCb = stream.ReadBoolean();
                // The double is read even when there is no override, so the stream stays aligned
                // for the material values that follow.
                double cb = stream.ReadDouble();
                mCb = hasCb ? cb : default(double?);
                mMaterialOverrides = AluminumMaterialOverrides.Read(stream);
                ReadFile.DoubleCheckVersion(stream, version);
            }
        }
    }
}
