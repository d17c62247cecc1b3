/*
 * Holds the seismic force resisting system factors used in ASCE 7 loading as an immutable value:
 * two irregularity flags, R, Cd, and three-direction overstrength and redundancy lists. Changes go
 * through the With methods, which build new instances, or through the nested Builder, a mutable UI
 * object; ToBuilder and ToImmutable convert between the two forms. The Builder also writes the
 * values to a binary stream and reads them back, with a version stamp before and after the fields.
 * IsValid reports the first failing rule as text, and equality compares doubles through
 * DoubleUtility. The one cross-field rule is that a Type 5 irregularity implies a structural
 * irregularity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load.Building_Codes.ASCE7;
using static IXRARIX.Core.Interfaces.ReadFile;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// Instances do not change after construction. The constructor asserts that both lists have
    /// exactly three entries and that Type5Irregularity is not set without
    /// HasStructuralIrregularity. Indexes 0, 1 and 2 hold X, Y and Z, matching the Builder's
    /// mapping.
    /// </summary>
    [DisplayName("Seismic Force Resisting System")]
    public class SFRSInfo : IASCE7Data
    {
        private readonly bool mHasStructuralIrregularity;
        private readonly bool mType5Irregularity;
        private readonly double mR;
        private readonly double mCd;
        /// <summary>
        /// These hold the private arrays made with ToArray in the constructor, so later changes to
        /// the caller's list do not reach this instance.
        /// </summary>
        private readonly IReadOnlyList<double> mOmega;
        private readonly IReadOnlyList<double> mRho;
        
        /// <summary>
        /// Represents a generic Ordinary Moment Frame system. Not applicable for ASCE 7-16 structures.
        /// </summary>
        public static SFRSInfo Default { get; } = new SFRSInfo(false, false, 3.25, 3.25, new[] {1.0, 1.0, 1.0}, new[] {1.0, 1.0, 1.0});
        
        /// <summary>
        /// The irregularity assertion comes after both flags are stored because
        /// IrregularityStateError reads them through the properties. R and Cd are not checked here;
        /// their sign is tested only by IsValid.
        /// </summary>
        public SFRSInfo(bool hasStructuralIrregularity, bool type5Irregularity, double r, double cd, IReadOnlyList<double> omega, IReadOnlyList<double> rho)
        {
            Debugging.AssertObject(omega, "the array of overstrength factors is missing");
            Debugging.AssertObject(rho, "the array of redundancy factors is missing");

            Debugging.AssertCondition(omega.Count == 3, "the array of overstrength factors is the wrong size");
            Debugging.AssertCondition(rho.Count == 3, "the array of redundancy factors is the wrong size");

            mHasStructuralIrregularity = hasStructuralIrregularity;
            mType5Irregularity = type5Irregularity;
            Debugging.AssertCondition(IrregularityStateError() == null, IrregularityStateError());
            mR = r;
            mCd = cd;
            mOmega = omega.ToArray();
            mRho = rho.ToArray();
        }

        /// <summary>
        /// A true argument also turns on HasStructuralIrregularity, so the new instance meets the
        /// constructor's irregularity rule; a false argument leaves that flag as it was. Example:
        /// Default with true gives (true, true), and that result with false gives (true, false).
        /// </summary>
        public SFRSInfo WithType5Irregularity(bool type5Irreg)
        {
            return new SFRSInfo(type5Irreg || HasStructuralIrregularity, type5Irreg, R, Cd, Omega, Rho);
        }

        /// <summary>
        /// The given list goes through the constructor's size assertion and copy, so it should hold
        /// three values; all other fields carry over unchanged.
        /// </summary>
        public SFRSInfo WithOmega(IReadOnlyList<double> omega)
        {
            return new SFRSInfo(HasStructuralIrregularity, Type5Irregularity, R, Cd, omega, Rho);
        }

        public SFRSInfo WithRho(IReadOnlyList<double> rho)
        {
            return new SFRSInfo(HasStructuralIrregularity, Type5Irregularity, R, Cd, Omega, rho);
        }

        /// <summary>
        /// This is the editable form shown through the display attributes. Its setters do no range
        /// checks, so values are only tested when ToImmutable runs the constructor's assertions or
        /// when IsValid runs on the result.
        /// </summary>
        [DisplayName("Seismic Force Resisting System")]
        public class Builder : UIObject, IReadWrite
        {
            /// <summary>
            /// Written at both ends of the serialized fields; Read passes it to CheckVersion.
            /// </summary>
            private const int CurrentVersion = 20201022;

            /// <summary>
            /// Starts from Default, so an unedited builder yields R and Cd of 3.25 and all factors
            /// of 1.0. The 1.0 field initializers below are always overwritten by the constructor.
            /// </summary>
            public Builder() : this(Default) { }

            /// <summary>
            /// The irregularity flag goes straight to its field, skipping the setter and its
            /// InvalidateCategories call. List indexes 0, 1 and 2 map to the X, Y and Z properties.
            /// </summary>
            public Builder(SFRSInfo data)
            {
                mHasStructuralIrregularity = data.HasStructuralIrregularity;
                Type5Irregularity = data.Type5Irregularity;
                R = data.R;
                Cd = data.Cd;
                OmegaX = data.Omega[0];
                OmegaY = data.Omega[1];
                OmegaZ = data.Omega[2];
                RhoX = data.Rho[0];
                RhoY = data.Rho[1];
                RhoZ = data.Rho[2];
            }

            /// <summary>
            /// Packs the six directional properties back in X, Y, Z order; the constructor then
            /// asserts the irregularity rule on the two flags as set here.
            /// </summary>
            public SFRSInfo ToImmutable() => new SFRSInfo(HasStructuralIrregularity, Type5Irregularity, R, Cd, new[] {OmegaX, OmegaY, OmegaZ}, new[] {RhoX, RhoY, RhoZ});
            
            private bool mHasStructuralIrregularity;

            [DisplayName("Has Structural Irregularity"), Description("Does the structure have an irregularity as defined in Section 12.3.2?")]
            [BooleanText("Yes", "No")]
            public bool HasStructuralIrregularity
            {
                get => mHasStructuralIrregularity;
                // Clearing the flag also clears Type5Irregularity, which keeps the pair acceptable
                // to ToImmutable; setting it true leaves Type5Irregularity unchanged.
                // InvalidateCategories follows every change because Visible shows
                // Type5Irregularity only while this flag is true.
                set
                {
                    mHasStructuralIrregularity = value;
                    if (!mHasStructuralIrregularity)
                    {
                        Type5Irregularity = false;
                    }

                    InvalidateCategories();
                }
            }

            private bool mType5Irregularity;
            [DisplayName("Type 5 Horizontal Irregularity?"), Description("Does a Type 5 horizontal irregularity exist, as defined in Table 12.3-1?")]
            [BooleanText("Yes", "No")]
            public bool Type5Irregularity
            {
                get => mType5Irregularity;
                set
                {
                    mType5Irregularity = value;
                }
            }

            private double mR = 1.0;
            [DisplayName("Response Coefficient, R")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The response modification coefficient for the seismic force resisting system.")]
            public double R
            {
                get => mR;
                set
                {
                    mR = value;
                }
            }

            private double mCd = 1.0;
            [DisplayName("Deflection Amplification, Cd"), Description("The deflection amplification factor for the seismic force resisting system.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double Cd
            {
                get => mCd;
                set
                {
                    mCd = value;
                }
            }

            private double mOmegaX = 1.0;
            [DisplayName("X Overstrength"), Description("The overstrength factor for the seismic force resisting system in the X-direction.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double OmegaX
            {
                get => mOmegaX;
                set
                {
                    mOmegaX = value;
                }
            }

            private double mOmegaY = 1.0;
            [DisplayName("Y Overstrength"), Description("The overstrength factor for the seismic force resisting system in the Y-direction.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double OmegaY
            {
                get => mOmegaY;
                set
                {
                    mOmegaY = value;
                }
            }

            private double mOmegaZ = 1.0;
            [DisplayName("Z Overstrength"), Description("The overstrength factor for the seismic force resisting system in the Z-direction.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double OmegaZ
            {
                get => mOmegaZ;
                set
                {
                    mOmegaZ = value;
                }
            }

            private double mRhoX = 1.0;
            [DisplayName("X Redundancy"), Description("The redundancy factor for the seismic force resisting system in the X-direction.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double RhoX
            {
                get => mRhoX;
                set
                {
                    mRhoX = value;
                }
            }

            private double mRhoY = 1.0;
            [DisplayName("Y Redundancy"), Description("The redundancy factor for the seismic force resisting system in the Y-direction.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double RhoY
            {
                get => mRhoY;
                set
                {
                    mRhoY = value;
                }
            }

            private double mRhoZ = 1.0;
            [DisplayName("Z Redundancy"), Description("The redundancy factor for the seismic force resisting system in the Z-direction.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double RhoZ
            {
                get => mRhoZ;
                set
                {
                    mRhoZ = value;
                }
            }

            public override String Category(String propertyName) => "Seismic Force Resisting System";

            /// <summary>
            /// Every property other than Type5Irregularity falls through to the base rule.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                if(propertyName == nameof(Type5Irregularity))
                {
                    return HasStructuralIrregularity;
                }
                return base.Visible(propertyName, categoryName);
            }

            /// <summary>
            /// The order of these writes is the stream format: an int stamp, two bools, eight
            /// doubles, then the int stamp again. Read must consume the same sequence.
            /// </summary>
            public void Write(BinaryWriter stream)
            {
                stream.Write(CurrentVersion);
                stream.Write(mHasStructuralIrregularity);
                stream.Write(Type5Irregularity);
                stream.Write(R);
                stream.Write(Cd);
                stream.Write(OmegaX);
                stream.Write(OmegaY);
                stream.Write(OmegaZ);
                stream.Write(RhoX);
                stream.Write(RhoY);
                stream.Write(RhoZ);
                stream.Write(CurrentVersion);

            }
            
            public void Read(BinaryReader stream)
            {
                // The value CheckVersion returns is passed to DoubleCheckVersion after the last
                // field is read.
                int version = CheckVersion(stream, nameof(Builder), CurrentVersion);
                // Assigned to the field rather than the property, so a false value here neither
                // clears Type5Irregularity through the setter nor calls InvalidateCategories.
                // Type5Irregularity is read straight after in any case.
                mHasStructuralIrregularity = stream.ReadBoolean();
                Type5Irregularity = stream.ReadBoolean();
                R = stream.ReadDouble();
                Cd = stream.ReadDouble();
                OmegaX = stream.ReadDouble();
                OmegaY = stream.ReadDouble();
                OmegaZ = stream.ReadDouble();
                RhoX = stream.ReadDouble();
                RhoY = stream.ReadDouble();
                RhoZ = stream.ReadDouble();
                DoubleCheckVersion(stream, version);
            }
        }

        /// <summary>
        /// The explicit interface member returns the same Builder, typed as UIObject.
        /// </summary>
        UIObject IASCE7Data.ToBuilder() => ToBuilder();
        
        public Builder ToBuilder()
            => new Builder(this);

        /// <summary>
        /// Has a structural irregularity as defined by the requirements of Section 12.3.2
        /// </summary>
        public bool HasStructuralIrregularity => mHasStructuralIrregularity;
        /// <summary>
        /// Is a Type 5 horizontal irregularity as defined by the requirements 
        /// </summary>
        public bool Type5Irregularity => mType5Irregularity;
        /// <summary>
        /// Response modification coefficient
        /// </summary>
        public double R => mR;
        /// <summary>
        /// Deflection amplification factor
        /// </summary>
        public double Cd => mCd;
        /// <summary>
        /// Overstrength factor in the 3 cardinal directions
        /// </summary>
        public IReadOnlyList<double> Omega => mOmega;
        /// <summary>
        /// Redundancy factor in the 3 cardinal directions
        /// </summary>
        public IReadOnlyList<double> Rho => mRho;
        /// <summary>
        /// Does the SFRS adhere to the requirements contained in Section 12.3.4.2
        /// </summary>
        public bool RhoEquals1
            => Rho.All(r => DoubleUtility.Equals(r, 1.0));

        /// <summary>
        /// Returns null when every check passes; otherwise it returns the first message in the
        /// order R, Cd, Omega, Rho, irregularity. Example: with R = 0 and Cd = -1, only "R must be
        /// positive." comes back.
        /// </summary>
        public string IsValid()
            => IsPositive("R", R)
            ?? IsPositive("Cd", Cd)
            ?? IsValid("Omega", Omega)
            ?? IsValid("Rho", Rho)
            ?? IrregularityStateError();
        private string IrregularityStateError()
        {
            // Only Type5Irregularity true with HasStructuralIrregularity false is an error; the
            // other three combinations return null.
            if(!Type5Irregularity || HasStructuralIrregularity)
            {
                return null;
            }
            return "Cannot be free from irregularities if Type 5 Irregularity exists.";
        }
        

        public override bool Equals(object obj) => Equals(obj as SFRSInfo);
        /// <summary>
        /// Uses only the flag, which Equals also requires to match, so equal instances share a
        /// hash. Hashing the doubles could give different hashes to values that DoubleUtility
        /// treats as equal.
        /// </summary>
        public override int GetHashCode() => HasStructuralIrregularity.GetHashCode();
        /// <summary>
        /// The lists are compared element by element in X, Y, Z order with DoubleUtility's
        /// comparer, so they must also have the same length.
        /// </summary>
        public bool Equals(SFRSInfo other)
            => (object)other != null
            && HasStructuralIrregularity == other.HasStructuralIrregularity
            && Type5Irregularity == other.Type5Irregularity
            && DoubleUtility.Equals(R, other.R)
            && DoubleUtility.Equals(Cd, other.Cd)
            && Omega.SequenceEqual(other.Omega, DoubleUtility.EqualityComparer)
            && Rho.SequenceEqual(other.Rho, DoubleUtility.EqualityComparer);

        public static bool operator ==(SFRSInfo a, SFRSInfo b)
        {
            // The casts to object make these checks use reference comparison instead of
            // re-entering this operator. The same reference, including both null, gives true.
            if((object)a == (object)b)
            {
                return true;
            }
            if((object)a == null || (object)b == null)
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(SFRSInfo a, SFRSInfo b) => !(a == b);

        /// <summary>
        /// Zero and negative values fail, and so does NaN, because any comparison with NaN is
        /// false.
        /// </summary>
        internal static string IsPositive(string name, double d) => d > 0 ? null : $"{name} must be positive.";
        /// <summary>
        /// Stops at the first non-positive element. The message names the list, not the index, and
        /// an empty list passes.
        /// </summary>
        internal static string IsValid(string name, IEnumerable<double> d) => d.Select(i => IsPositive(name, i)).FirstOrDefault(e => e != null);
    }
}
