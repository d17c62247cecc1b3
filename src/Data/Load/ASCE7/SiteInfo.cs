using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load.Building_Codes.ASCE7;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// The ground motion at the site: the site class and the mapped accelerations of ASCE 7
    /// Chapter 22, from which the site coefficients and design accelerations are worked out.
    /// </summary>
    [DisplayName("Site Information")]
    public class SiteInfo : IASCE7Data
    {
        /// <summary>
        /// Site Class D (the class to use where the soil is not known, Section 11.4.3) with
        /// Ss = 0.25, S1 = 0.1 and TL = 8 s.
        /// </summary>
        public static SiteInfo Default { get; } = new SiteInfo(SiteClass.D, 0.25, 0.1, 8.0, false);

        private readonly SiteClass mSiteClass;
        private readonly double mSs;
        private readonly double mS1;
        private readonly double mTL;
        private readonly bool mUseMaximumSs;

        public SiteInfo(SiteClass siteClass, double ss, double s1, double tl, bool useMaximumSs)
        {
            mSiteClass = siteClass;
            mSs = ss;
            mS1 = s1;
            mTL = tl;
            mUseMaximumSs = useMaximumSs;
        }

        public Builder ToBuilder() => new Builder(this);

        UIObject IASCE7Data.ToBuilder() => ToBuilder();

        /// <summary>The site class.</summary>
        public SiteClass SiteClass => mSiteClass;

        /// <summary>The mapped MCER spectral response acceleration at short periods, in g.</summary>
        public double Ss => mSs;

        /// <summary>The mapped MCER spectral response acceleration at a 1-second period, in g.</summary>
        public double S1 => mS1;

        /// <summary>The long-period transition period, in seconds.</summary>
        public double TL => mTL;

        /// <summary>Whether Cs may be worked out with Ss no greater than 1.5 where Section 12.8.1.3 allows it.</summary>
        public bool UseMaximumSs => mUseMaximumSs;

        /// <summary>
        /// Null when Ss, S1 and TL are all positive, otherwise the first that is not.
        /// </summary>
        public string IsValid() => CheckPositive(nameof(Ss), Ss) ?? CheckPositive(nameof(S1), S1) ?? CheckPositive(nameof(TL), TL);

        private static string CheckPositive(string name, double d) => d > 0 ? null : name + " must be positive.";

        public override bool Equals(object obj) => Equals(obj as SiteInfo);

        public override int GetHashCode() => (int)SiteClass;

        public bool Equals(SiteInfo other)
        {
            return !(other is null) && SiteClass == other.SiteClass && DoubleUtility.Equals(Ss, other.Ss)
                && DoubleUtility.Equals(S1, other.S1) && DoubleUtility.Equals(TL, other.TL) && UseMaximumSs == other.UseMaximumSs;
        }

        public static bool operator ==(SiteInfo a, SiteInfo b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.Equals(b);
        }

        public static bool operator !=(SiteInfo a, SiteInfo b) => !(a == b);

        /// <summary>
        /// UI template for the site information.
        /// </summary>
        [DisplayName("Site Information")]
        public class Builder : UIObject, IReadWrite
        {
            private const int CurrentVersion = 20201022;

            public Builder()
                : this(Default)
            {
            }

            public Builder(SiteInfo data)
            {
                SiteClass = data.SiteClass;
                Ss = data.Ss;
                S1 = data.S1;
                TL = data.TL;
                UseMaximumSs = data.UseMaximumSs;
            }

            public SiteInfo ToImmutable() => new SiteInfo(SiteClass, Ss, S1, TL, UseMaximumSs);

            [DisplayName("Site Class")]
            [Description("The site class, based on the soil properties of the site (Chapter 20).")]
            public SiteClass SiteClass { get; set; }

            [DisplayName("Ss, g")]
            [Description("The mapped MCER spectral response acceleration at short periods, 5% damped.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double Ss { get; set; }

            [DisplayName("S1, g")]
            [Description("The mapped MCER spectral response acceleration at a 1-second period, 5% damped.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double S1 { get; set; }

            [DisplayName("Long-Period Transition, TL")]
            [Description("The mapped long-period transition period.")]
            [Units(ETUnit.TIME_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double TL { get; set; }

            [DisplayName("Use Ss = 1.5 per 12.8.1.3")]
            [Description("Where the structure meets the conditions of Section 12.8.1.3, work out Cs with Ss no greater than 1.5.")]
            [BooleanText("Yes", "No")]
            public bool UseMaximumSs { get; set; }

            public override string Category(string propertyName) => "Site Information";

            public void Write(BinaryWriter stream)
            {
                // The version is written before and after the fields, in the order Read takes them.
                stream.Write(CurrentVersion);
                stream.Write((int)SiteClass);
                stream.Write(Ss);
                stream.Write(S1);
                stream.Write(TL);
                stream.Write(UseMaximumSs);
                stream.Write(CurrentVersion);
            }

            public void Read(BinaryReader stream)
            {
                int version = ReadFile.CheckVersion(stream, nameof(Builder), CurrentVersion);
                SiteClass = (SiteClass)stream.ReadInt32();
                Ss = stream.ReadDouble();
                S1 = stream.ReadDouble();
                TL = stream.ReadDouble();
                UseMaximumSs = stream.ReadBoolean();
                ReadFile.DoubleCheckVersion(stream, version);
            }
        }
    }
}
