/*
 * Holds the user inputs for the ASCE 7 seismic calculation as an immutable record: SDS, the design
 * category, and four parts for site, force-resisting system, building and period. Changes go
 * through the With methods, which each return a new instance holding every untouched part as it
 * was, or through ToBuilder. ToBuilder turns each part into its own builder, and ToImmutable
 * rebuilds a record from them. The Builder also reads and writes the binary form, so Write and
 * Read must keep the same field order between matching version markers. IsValid returns the first
 * error message found, and equality compares SDS through DoubleUtility plus each part.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data.Load.Building_Codes.ASCE7;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// All the data required in order to perform the ASCE 7 seismic calculation, exluding Risk due to location on the maps.
    /// </summary>
    public class SeismicCriteria
    {
        /// <summary>
        /// Uses SDS 0.15 and category A with each part's own Default, and is built through the
        /// constructor, so it passes the constructor's positive-SDS and non-null checks.
        /// </summary>
        public static SeismicCriteria Default { get; } = new SeismicCriteria(0.15, SeismicDesignCategory.A,
            SiteInfo.Default, SFRSInfo.Default, BuildingInfo.Default, PeriodInfo.Default);

        #region Builder

        /// <summary>
        /// A mutable data structure that can be populated incrementally. Once all object have been populated
        /// <see cref="ToImmutable"/> can be used to prevent modification.
        /// </summary>
        public class Builder : UIObject, IReadWrite
        {
            /// <summary>
            /// Each immutable part is converted with its ToBuilder, so the builder holds builder
            /// types rather than the immutable parts of data.
            /// </summary>
            public Builder(SeismicCriteria data)
            {
                this.SDS = data.SDS;
                this.SeismicDesignCategory = data.SeismicDesignCategory;
                this.Site = data.Site.ToBuilder();
                this.SeismicForceSystem = data.SeismicForceSystem.ToBuilder();
                this.BuildingInfo = data.BuildingInfo.ToBuilder();
                this.Period = data.Period.ToBuilder();
            }

            /// <summary>
            /// Converts this mutable structure into its immutable form.
            /// </summary>
            public SeismicCriteria ToImmutable()
            {
                // Every part is converted back and passed through the constructor, so its
                // assertions apply here: SDS must be positive and no part may be null.
                return new SeismicCriteria(this.SDS, this.SeismicDesignCategory,
                    this.Site.ToImmutable(), this.SeismicForceSystem.ToImmutable(), this.BuildingInfo.ToImmutable(),
                    this.Period.ToImmutable());
            }

            /// <summary>The design spectral acceleration at short periods, per ASCE 7-05.</summary>
            public double SDS { get; set; }

            /// <summary>The seismic design category.</summary>
            public SeismicDesignCategory SeismicDesignCategory { get; set; }

            /// <summary>The <see cref="SiteInfo"/> specified by the user.</summary>
            public SiteInfo.Builder Site { get; set; }

            /// <summary>The <see cref="SFRSInfo"/> specified by the user.</summary>
            public SFRSInfo.Builder SeismicForceSystem { get; set; }

            /// <summary>The <see cref="BuildingInfo"/> specified by the user.</summary>
            public BuildingInfo.Builder BuildingInfo { get; set; }

            /// <summary>The fundamental period specified by the user.</summary>
            public PeriodInfo.Builder Period { get; set; }

            #region Read/Write

            public void Write(BinaryWriter stream)
            {
                // The same integer is written before and after the fields, and Read checks both,
                // so any change to the field order here must be made in Read as well.
                stream.Write(20201022);
                stream.Write(this.SDS);
                // The enum is stored as its int value and cast back in Read, so renumbering
                // SeismicDesignCategory members would change what saved files mean.
                stream.Write((int)SeismicDesignCategory);
                this.Site.Write(stream);
                this.SeismicForceSystem.Write(stream);
                this.BuildingInfo.Write(stream);
                this.Period.Write(stream);
                stream.Write(20201022);
            }

            public void Read(BinaryReader stream)
            {
                // The version returned here is passed to DoubleCheckVersion after all fields are
                // read, matching the trailing marker that Write emits.
                var version = ReadFile.CheckVersion(stream, nameof(Builder), 20201022);
                this.SDS = stream.ReadDouble();
                this.SeismicDesignCategory = (SeismicDesignCategory)stream.ReadInt32();
                // Each part is created new through the generic Read helper and replaces whatever
                // builder the property held before.
                this.Site = Read<SiteInfo.Builder>(stream);
                this.SeismicForceSystem = Read<SFRSInfo.Builder>(stream);
                this.BuildingInfo = Read<BuildingInfo.Builder>(stream);
                this.Period = Read<PeriodInfo.Builder>(stream);
                ReadFile.DoubleCheckVersion(stream, version);
            }

            /// <summary>
            /// The new() constraint lets each part be created empty and then filled from the stream
            /// by its own Read.
            /// </summary>
            internal static T Read<T>(BinaryReader stream) where T : IReadWrite, new()
            {
                var result = new T();
                result.Read(stream);
                return result;
            }
            #endregion
        }
        #endregion

        public SeismicCriteria(double sds, SeismicDesignCategory sdc, SiteInfo siteInfo, SFRSInfo sfrs,
            BuildingInfo buildingInfo, PeriodInfo periodInfo)
        {
            // Every With method and ToImmutable reach this constructor, so these checks apply to
            // each new instance.
            Debugging.AssertCondition(sds > 0, "sds must be positive in SeismicCriteria");
            Debugging.AssertObject(siteInfo, "SiteInfo sent to SeismicData");
            Debugging.AssertObject(sfrs, "SFRSInfo sent to SeismicData");
            Debugging.AssertObject(buildingInfo, "BuildingInfo sent to SeismicData");
            Debugging.AssertObject(periodInfo, "PeriodInfo sent to SeismicData");
            this.SDS = sds;
            this.SeismicDesignCategory = sdc;
            this.Site = siteInfo;
            this.SeismicForceSystem = sfrs;
            this.BuildingInfo = buildingInfo;
            this.Period = periodInfo;
        }

        /// <summary>
        /// Creates a <see cref="Builder"/> representing this immutable type. Use this when having to modify immutable structures.
        /// </summary>
        public Builder ToBuilder()
        {
            return new Builder(this);
        }

        /// <summary>
        /// Each With method replaces one value and passes the rest through unchanged; the type-5,
        /// omega and rho variants go through SFRSInfo's own With methods, so the result holds a new
        /// SFRSInfo.
        /// </summary>
        public SeismicCriteria WithSDS(double sds) => new SeismicCriteria(sds, this.SeismicDesignCategory, this.Site, this.SeismicForceSystem, this.BuildingInfo, this.Period);
        public SeismicCriteria WithSDC(SeismicDesignCategory sdc) => new SeismicCriteria(this.SDS, sdc, this.Site, this.SeismicForceSystem, this.BuildingInfo, this.Period);
        public SeismicCriteria WithType5Irregularity(bool type5Irreg) => new SeismicCriteria(this.SDS, this.SeismicDesignCategory, this.Site, this.SeismicForceSystem.WithType5Irregularity(type5Irreg), this.BuildingInfo, this.Period);
        public SeismicCriteria WithOmega(IReadOnlyList<double> omega) => new SeismicCriteria(this.SDS, this.SeismicDesignCategory, this.Site, this.SeismicForceSystem.WithOmega(omega), this.BuildingInfo, this.Period);
        public SeismicCriteria WithRho(IReadOnlyList<double> rho) => new SeismicCriteria(this.SDS, this.SeismicDesignCategory, this.Site, this.SeismicForceSystem.WithRho(rho), this.BuildingInfo, this.Period);

        /// <summary>
        /// These overloads replace a whole part, chosen by the argument's type.
        /// </summary>
        public SeismicCriteria With(SiteInfo site) => new SeismicCriteria(this.SDS, this.SeismicDesignCategory, site, this.SeismicForceSystem, this.BuildingInfo, this.Period);
        public SeismicCriteria With(SFRSInfo sfrs) => new SeismicCriteria(this.SDS, this.SeismicDesignCategory, this.Site, sfrs, this.BuildingInfo, this.Period);
        public SeismicCriteria With(BuildingInfo bldg) => new SeismicCriteria(this.SDS, this.SeismicDesignCategory, this.Site, this.SeismicForceSystem, bldg, this.Period);
        public SeismicCriteria With(PeriodInfo period) => new SeismicCriteria(this.SDS, this.SeismicDesignCategory, this.Site, this.SeismicForceSystem, this.BuildingInfo, period);


        /// <summary>The design spectral acceleration at short periods.</summary>
        public double SDS { get; }

        /// <inheritdoc cref="SeismicDesignCategory"/>
        public SeismicDesignCategory SeismicDesignCategory { get; }

        /// <inheritdoc cref="SiteInfo"/>
        public SiteInfo Site { get; }

        /// <inheritdoc cref="SFRSInfo"/>
        public SFRSInfo SeismicForceSystem { get; }

        /// <inheritdoc cref="BuildingInfo"/>
        public BuildingInfo BuildingInfo { get; }

        /// <inheritdoc cref="PeriodInfo"/>
        public PeriodInfo Period { get; }

        /// <summary>
        /// Gets a report showing which user specifications were used for this calculation.
        /// </summary>
        public DataTable GetReportTable(RiskCategory risk)
        {
            // The four parts are turned back into builders so they can build report rows. The risk
            // row is prepended, so the table lists risk first, then site, force system, building
            // and period.
            var data = MoreLinq.Enumerate(new IASCE7Data[] {this.Site, this.SeismicForceSystem, this.BuildingInfo, this.Period})
                .Select<IASCE7Data, UIObject>(i => i.ToBuilder())
                .Prepend(new RiskUI(risk))
                .Select(i => i.BuildReport());
            // The rows of all five reports go into one three-column table titled "Seismic
            // Criteria".
            return Utilities.ThreeColumnDataTable("Seismic Criteria", data);
        }

        /// <summary>
        /// Checks unit validity and <see cref="IASCE7Data.IsValid"/>, for each instance data specified.
        /// </summary>
        public string IsValid()
        {
            // A positive SDS is checked first. The ?? chain then returns the first non-null
            // message and skips the later checks, so a null result means every check passed. For
            // example, if the site returns null and the force system returns a message, that
            // message is returned and building and period are not checked.
            return SDS > 0 ? (
                Site.IsValid() ??
                this.SeismicForceSystem.IsValid() ??
                this.BuildingInfo.IsValid() ??
                this.Period.IsValid()) : "SDs must be positive";
        }

        public override bool Equals(object obj) => this.Equals(obj as SeismicCriteria);
        /// <summary>
        /// Only Site feeds the hash, so criteria that differ in other fields can share a hash,
        /// which equality still tells apart.
        /// </summary>
        public override int GetHashCode() => this.Site.GetHashCode();
        public bool Equals(SeismicCriteria other)
        {
            // The cast makes the null check a plain reference check instead of the overloaded
            // operator. SDS is compared through DoubleUtility.Equals rather than exact ==, and
            // each part is compared with its own == operator.
            return (object)other != null && DoubleUtility.Equals(SDS, other.SDS) &&
                   this.SeismicDesignCategory == other.SeismicDesignCategory &&
                   this.Site == other.Site &&
                   this.SeismicForceSystem == other.SeismicForceSystem &&
                   this.BuildingInfo == other.BuildingInfo &&
                   this.Period == other.Period;
        }

        public static bool operator ==(SeismicCriteria a, SeismicCriteria b)
        {
            // Same-instance and both-null cases return true here; once one side alone is null, the
            // result is false without calling Equals.
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;

            return a.Equals(b);
        }

        public static bool operator !=(SeismicCriteria a, SeismicCriteria b) => !(a == b);
    }
}
