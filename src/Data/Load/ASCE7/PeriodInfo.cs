using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load.Building_Codes.ASCE7;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// Holds information related to building period calculations.
    /// </summary>
    [DisplayName("Period Information")]
    public class PeriodInfo : IASCE7Data
    {
        /// <summary>
        /// This is assigned once, in the static constructor.
        /// </summary>
        private static readonly PeriodInfo mDefault;

        /// <summary>
        /// Default instance of period information.
        /// </summary>
        public static PeriodInfo Default => mDefault;

        /// <summary>
        /// All fields are readonly, so an instance never changes after construction. Edits go
        /// through Builder and ToImmutable.
        /// </summary>
        private readonly PeriodCalculation mMode;
        private readonly double mTa;
        private readonly double mCT;
        private readonly double mCTExponent;
        private readonly double mBaseArea;
        private readonly int mWallSets;
        private readonly IReadOnlyList<int> mWallsPerSet;
        private readonly IReadOnlyList<double> mWebAreas;
        private readonly IReadOnlyList<double> mWallLengths;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mode">Approximate calculation Mode.</param>
        /// <param name="ta">The approximate fundamental period of the structure.</param>
        /// <param name="ct">The building period coefficient.</param>
        /// <param name="ctExponent">The building period exponent value.</param>
        /// <param name="baseArea">Base area of structure.</param>
        /// <param name="wallSets">The number of wall sets.</param>
        /// <param name="wallsPerSet">The number of walls within each set.</param>
        /// <param name="webAreas">The web area of each shear wall within the wall set.</param>
        /// <param name="wallLengths">The length of each shear wall within the wall set.</param>
        public PeriodInfo(PeriodCalculation mode, double ta, double ct, double ctExponent, Double baseArea, int wallSets, IEnumerable<int> wallsPerSet, IEnumerable<double> webAreas, IEnumerable<double> wallLengths)
        {
            mMode = mode;
            mTa = ta;
            mCT = ct;
            mCTExponent = ctExponent;
            mBaseArea = baseArea;
            mWallSets = wallSets;
            // ToArray copies the inputs, so later changes to the caller's sequences or to a
            // builder's lists do not reach this instance.
            mWallsPerSet = wallsPerSet.ToArray();
            mWebAreas = webAreas.ToArray();
            mWallLengths = wallLengths.ToArray();
        }

        /// <summary>
        /// Create a builder from this immutable class. 
        /// </summary>
        public Builder ToBuilder() => new Builder(this);
        /// <summary>
        /// This explicit implementation lets callers that hold only the interface obtain the same
        /// builder as a UIObject.
        /// </summary>
        UIObject IASCE7Data.ToBuilder() => ToBuilder();

        /// <summary>
        /// Approximate calculation mode.
        /// </summary>
        public PeriodCalculation Mode => mMode;

        /// <summary>
        /// Approximate fundamental period.
        /// </summary>
        public double Ta => mTa;

        /// <summary>
        /// Building period coefficient.
        /// </summary>
        public double CT => mCT;

        /// <summary>
        /// Building period exponent.
        /// </summary>
        public double CTExponent => mCTExponent;

        /// <summary>
        /// Base area of structure.
        /// </summary>
        public double BaseArea => mBaseArea;

        /// <summary>
        /// The number of wall sets.
        /// </summary>
        public int WallSets => mWallSets;

        /// <summary>
        /// The number of walls within each set.
        /// </summary>
        public IReadOnlyList<int> WallsPerSet => mWallsPerSet;

        /// <summary>
        /// The web area of each shear wall within the wall set.
        /// </summary>
        public IReadOnlyList<double> WebAreas => mWebAreas;

        /// <summary>
        /// The length of each shear wall within the wall set.
        /// </summary>
        public IReadOnlyList<double> WallLengths => mWallLengths;

        /// <summary>
        /// Checks that all required items are present and valid period information, ready for calculation. Returns
        /// the first required item that is missing or invalid, null if complete.
        /// </summary>
        public string IsValid()
        {
            // The checks run in this order and stop at the first message, so scalar fields are
            // reported before list problems. Count alignment is checked before any element values.
            return CheckPositive(nameof(Ta), Ta) ?? CheckPositive(nameof(CT), CT)
                ?? CheckPositive(nameof(CTExponent), CTExponent) ?? CheckPositive(nameof(BaseArea), BaseArea)
                ?? CheckPositive(nameof(WallSets), WallSets) ?? CheckSameCount()
                ?? CheckPositive(nameof(WallsPerSet), WallsPerSet) ?? CheckPositive(nameof(WebAreas), WebAreas)
                ?? CheckPositive(nameof(WallLengths), WallLengths);
        }

        /// <summary>
        /// Returns an error string if d is not positive.
        /// </summary>
        private string CheckPositive(string name, double d)
        {
            // This is written as !(d > 0) rather than d <= 0 so that NaN is also rejected.
            if (!(d > 0))
                return name + " must be positive.";
            return null;
        }

        /// <summary>
        /// Returns an error string if any element of the collection is not positive.
        /// </summary>
        private string CheckPositive(string name, IEnumerable<int> collection)
        {
            // Each int widens to double, so it uses the same positive test as the scalar fields.
            return collection.Select(i => CheckPositive(name, i)).FirstOrDefault(s => s != null);
        }

        /// <summary>
        /// Returns an error string if any element of the collection is not positive.
        /// </summary>
        private string CheckPositive(string name, IEnumerable<double> collection)
        {
            return collection.Select(i => CheckPositive(name, i)).FirstOrDefault(s => s != null);
        }

        /// <summary>
        /// Returns the first error string if the collection sizes are not all the same.
        /// </summary>
        private string CheckSameCount()
        {
            // An empty WallsPerSet also fails here, so a configuration with no wall sets is never
            // reported as valid.
            if (WallsPerSet.Count < 1 || WallsPerSet.Count != WebAreas.Count || WallsPerSet.Count != WallLengths.Count)
                 return "Walls per set, web areas, and wall lengths must have the same number of items.";
            return null;
        }

        /// <summary>
        /// Standard Equals override.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as PeriodInfo);

        /// <summary>
        /// Calculates the hash code for this instance.
        /// </summary>
        public override int GetHashCode() => WallSets;

        /// <summary>
        /// Compares this for equality.
        /// </summary>
        public bool Equals(PeriodInfo other)
        {
            // Doubles are compared through DoubleUtility rather than with ==, both for the scalars
            // and element by element in the lists. The wall counts are compared exactly.
            return !(other is null) && Mode == other.Mode && DoubleUtility.Equals(Ta, other.Ta)
                && DoubleUtility.Equals(CT, other.CT) && DoubleUtility.Equals(CTExponent, other.CTExponent)
                && DoubleUtility.Equals(BaseArea, other.BaseArea) && WallSets == other.WallSets
                && WallsPerSet.SequenceEqual(other.WallsPerSet) && WebAreas.SequenceEqual(other.WebAreas, DoubleUtility.EqualityComparer)
                && WallLengths.SequenceEqual(other.WallLengths, DoubleUtility.EqualityComparer);
        }

        /// <summary>
        /// Compares two PeriodInfo for equality.
        /// </summary>
        public static bool operator ==(PeriodInfo a, PeriodInfo b)
        {
            if ((object)a == (object)b) return true; // nulls or same object reference.
            if (a is null || b is null) return false;
            return a.Equals(b);
        }

        /// <summary>
        /// Compares two PeriodInfo for inequality.
        /// </summary>
        public static bool operator !=(PeriodInfo a, PeriodInfo b) => !(a == b);

        static PeriodInfo()
        {
            // The default uses the first formula, one wall set with one wall, a web area of 1440,
            // a wall length of 120 and a base area of 14400. Ta, CT, CTExponent and BaseArea are
            // all positive, so this default passes IsValid.
            mDefault = new PeriodInfo(PeriodCalculation.Eqn_12_8_7, 1.00, 0.02, 0.75, 14400, 1,
                new int[] { 1 }, new double[] { 1440 }, new double[] { 120 });
        }

        /// <summary>
        /// UI template for building period information.
        /// </summary>
        [DisplayName("Building Period")]
        public class Builder : UIObject, IReadWrite
        {
            /// <summary>
            /// The three lists always hold exactly mWallSets items, one per set. The WallSets
            /// setter and the constructor keep this true.
            /// </summary>
            private int mWallSets;
            private List<int> mWallsPerSet;
            private List<double> mWebAreaPerWallPerSet;
            private List<double> mLengthPerWallPerSet;

            /// <summary>
            /// These initial values are always overwritten by the constructor's copy from a
            /// PeriodInfo.
            /// </summary>
            private PeriodCalculation mMode = PeriodCalculation.Eqn_12_8_7;
            private double mTa = 1;
            private double mCT = 1;
            private double mCTExponent = 1;
            private double mBaseArea = 1;

            public Builder() : this(Default) { }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="p">Period information to copy.</param>
            public Builder(PeriodInfo p)
            {
                // Defaults.
                mWallSets = 1;
                // These one-set values match Default and are replaced by the copied lists below.
                mWallsPerSet = new List<int> { 1 };
                mWebAreaPerWallPerSet = new List<double> { 1440 };
                mLengthPerWallPerSet = new List<double> { 120 };

                // Copy in what we do know.
                Mode = p.Mode;
                // These go through the property setters, which here just assign the fields.
                Ta = p.Ta;
                CT = p.CT;
                CTExponent = p.CTExponent;
                BaseArea = p.BaseArea;
                // The field is assigned directly rather than through WallSets, because the setter
                // would resize the default one-item lists. The copied lists on the next lines
                // replace them anyway.
                mWallSets = p.WallSets;
                // ToList gives the builder its own lists, so resizing and editing them leaves the
                // source PeriodInfo unchanged.
                mWallsPerSet = p.WallsPerSet.ToList();
                mWebAreaPerWallPerSet = p.WebAreas.ToList();
                mLengthPerWallPerSet = p.WallLengths.ToList(); 
            }

            /// <summary>
            /// Creates an immutable ASCE7 period information instance from this builder.
            /// </summary>
            /// <returns></returns>
            public PeriodInfo ToImmutable() => new PeriodInfo(Mode, Ta, CT, CTExponent, BaseArea,
                WallSets, mWallsPerSet, mWebAreaPerWallPerSet, mLengthPerWallPerSet);

            /// <summary>
            /// The mode of the calculation.
            /// </summary>
            [Description("The method used to calculate the approximate fundamental period of the structure.")]
            [DisplayName("Calculation Mode")]
            [Category("General")]
            public PeriodCalculation Mode
            {
                get => mMode;
                set { mMode = value; }
            }

            /// <summary>
            /// Mode specific on Ta value.
            /// </summary>
            [DisplayName("Period, Ta")]
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.TIME_UNIT, ETUnitRange.POSITIVE_VALUE)]
            [Description("The approximate fundamental period of the structure.")]
            [Category("General")]
            public double Ta
            {
                get => mTa;
                set { mTa = value; }
            }

            /// <summary>
            /// Mode specific on CT value.
            /// </summary>
            [DisplayName("CT")]
            [Description("The building period coefficient.")]
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            [Category("Approximate Method")]
            public double CT
            {
                get => mCT;
                set { mCT = value; }
            }

            /// <summary>
            /// Mode specific on CTExpononent value.
            /// </summary>
            [Description("The building period exponent value.")]
            [DisplayName("x")]
            [Category("Approximate Method")]
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double CTExponent
            {
                get => mCTExponent;
                set { mCTExponent = value; }
            }

            /// <summary>
            /// Gets or Sets the base area of the structure. 
            /// </summary>
            [Category("Masonry/Concrete Shear Wall Structures")]
            [Description("The area of the base of the structure.")]
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
            [DisplayName("Base Area")]
            public double BaseArea
            {
                get => mBaseArea;
                set { mBaseArea = value; }
            }

            /// <summary>
            /// Number of wall sets for ASCE7 Equation 12.8-9.
            /// </summary>
            [Description("The number of shear wall sets within the structure.")]
            [Category("Masonry/Concrete Shear Wall Structures")]
            [DisplayName("Wall sets")]
            [IXRARIX.Core.Utility.Reflection.IntValueRange(10, 1)]
            public int WallSets
            {
                get => mWallSets;
                set
                {
                    if (mWallSets != value)
                    {
                        if (value < mWallSets)
                        { // Check if we are losing data;
                            // Shrinking drops the trailing sets from all three lists by the same
                            // amount, keeping each list's length equal to the set count. For
                            // example, going from 4 sets to 2 removes indices 2 and 3.
                            mWallsPerSet.RemoveRange(value, mWallSets - value);
                            mWebAreaPerWallPerSet.RemoveRange(value, mWallSets - value);
                            mLengthPerWallPerSet.RemoveRange(value, mWallSets - value);
                        }
                        else
                        {
                            // Growing pads each list with the same per-set values as Default (1
                            // wall, 1440 web area, 120 length), so new sets start valid and the
                            // counts stay aligned.
                            mWallsPerSet.AddRange(Enumerable.Repeat(1, value - mWallSets));
                            mWebAreaPerWallPerSet.AddRange(Enumerable.Repeat(1440.0, value - mWallSets));
                            mLengthPerWallPerSet.AddRange(Enumerable.Repeat(120.0, value - mWallSets));
                        };

                        mWallSets = value;
                        // The totals and per-set dictionaries change size here, so the displayed
                        // categories are rebuilt.
                        InvalidateCategories();
                    }
                }
            }

            /// <summary>
            /// Total number of walls, summing WallsPerSet values.
            /// </summary>
            [Category("Masonry/Concrete Shear Wall Structures")]
            [DisplayName("Total shear walls")]
            [Description("The total number of shear walls to consider as part of the Cw factor.")]
            public int TotalNumberOfWalls => mWallsPerSet.Sum();

            /// <summary>
            /// Total web area, summing (WebArea * WallsPerSet) values.
            /// </summary>
            [Category("Masonry/Concrete Shear Wall Structures")]
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.AREA_LARGE_UNIT)]
            [DisplayName("Total web area of shear walls")]
            [Description("The sum of web areas of all shear walls.")]
            public double TotalWebAreaOfWalls => mWallsPerSet.Zip(mWebAreaPerWallPerSet, (i, a) => i * a).Sum();

            /// <summary>
            /// Total length of walls.
            /// </summary>
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.LENGTH_LARGE_UNIT)]
            [Category("Masonry/Concrete Shear Wall Structures")]
            [Description("The sum of wall lengths of all shear walls.")]
            [DisplayName("Total length of shear walls")]
            public double TotalLengthOfWalls => mWallsPerSet.Zip(mLengthPerWallPerSet, (i, l) => i * l).Sum();

            /// <summary>
            /// Number of walls in each wall set.
            /// </summary>
            [IXRARIX.Core.Utility.Reflection.IntValueRange(100, 1)]
            [Description("The number of shear walls in each wall set.")]
            [Category("Number of walls PER SET")]
            public Dictionary<string, int> WallsPerSet
            {
                get
                {
                    // The key text "Set {n}: ..." must keep the number as the second
                    // space-separated token, because SetDynamicValue parses it back out of that
                    // position.
                    return mWallsPerSet.Select((x, i) => (string.Format("Set {0}: Number of walls", i + 1), x)).ToDictionary(p => p.Item1, p => p.Item2);
                }
            }

            /// <summary>
            /// Web area of each wall.
            /// </summary>
            [Description("The web area of each shear wall within the wall set.")]
            [Category("Shear wall web area PER WALL")]
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public Dictionary<string, double> WebAreas
            {
                get
                {
                    return mWebAreaPerWallPerSet.Select((x, i) => (string.Format("Set {0}: Web area per wall", i + 1), x)).ToDictionary(p => p.Item1, p => p.Item2);
                }
            }

            /// <summary>
            /// Length of each wall.
            /// </summary>
            [Category("Shear wall length PER WALL")]
            [Description("The length of each shear wall within the wall set.")]
            [IXRARIX.Core.Utility.Reflection.Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public Dictionary<string, double> WallLengths
            {
                get
                {
                    return mLengthPerWallPerSet.Select((x, i) => (string.Format("Set {0}: Length per wall", i + 1), x)).ToDictionary(p => p.Item1, p => p.Item2);
                }
            }

            /// <summary>
            /// Controls visibility based on values in other UI elements.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                // Custom Period
                if (propertyName == nameof(Ta))
                    return Mode == PeriodCalculation.User;
                // Approx Method
                if (categoryName == "Approximate Method")
                    return Mode == PeriodCalculation.Eqn_12_8_7;
                if (categoryName == "Concrete/Steel Moment Frame Structures")
                    return Mode == PeriodCalculation.Eqn_12_8_8;
                // Masonry/Concrete Shear Wall Structures
                if (categoryName == "Masonry/Concrete Shear Wall Structures")
                    return Mode == PeriodCalculation.Eqn_12_8_9;
                // These dictionary properties sit in their own "PER SET"/"PER WALL" categories, so
                // the shear wall category test above does not cover them and each needs its own
                // check.
                if (propertyName == nameof(WallsPerSet))
                    return Mode == PeriodCalculation.Eqn_12_8_9;
                if (propertyName == nameof(WebAreas))
                    return Mode == PeriodCalculation.Eqn_12_8_9;
                if (propertyName == nameof(WallLengths))
                    return Mode == PeriodCalculation.Eqn_12_8_9;

                // Any property or category not matched above falls back to the base visibility
                // rules.
                return base.Visible(propertyName, categoryName);
            }

            /// <summary>
            /// The display-name map is built on first use and then shared by all builders.
            /// </summary>
            private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mPeriodCalcMap
                  = MakeLazyMap(LoadUtilities.PeriodCalculationsTypes, t => LoadUtilities.Name(t));

            /// <summary>
            /// Returns a pretty print of the PeriodCalculation enum values.
            /// </summary>
            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {

                // Only Mode gets the readable names for its values; other enum properties use the
                // base conversion.
                if (propertyName == nameof(Mode))
                    return mPeriodCalcMap.Value;
                return base.EnumConverter(propertyName);
            }

            /// <summary>
            /// Writes back to the dynamic dictionary. Providing this method allows
            /// the base class to select the -virtual- dictionary to set values in.
            /// </summary>
            public override void SetDynamicValue(string propertyName, string key, object value)
            {
                // PerWall items begin with the text "Set #"
                void Set<T>(List<T> collection, ref (string key, object value) a)
                {
                    // Keys look like "Set 2: Web area per wall". Splitting on space and colon
                    // gives "Set", "2", "", "Web", …, so s[1] is the one-based set number, and it
                    // maps to list index 1. A key whose second token is not an integer is ignored.
                    var s = a.key.Split(' ', ':');
                    if (int.TryParse(s[1], out var set))
                        collection[set-1] = (T)a.value;
                }

                var entry = (key, value);
                if (propertyName == nameof(WallsPerSet))
                    Set(mWallsPerSet, ref entry);
                if (propertyName == nameof(WebAreas))
                    Set(mWebAreaPerWallPerSet, ref entry);
                if (propertyName == nameof(WallLengths))
                    Set(mLengthPerWallPerSet, ref entry);

                // The base class still receives every write, including the three per-set
                // properties handled above.
                base.SetDynamicValue(propertyName, entry.key, entry.value);
            }

            /// <summary>
            /// Writes the object to the binary stream.
            /// </summary>
            public void Write(System.IO.BinaryWriter stream)
            {
                // The same marker is written before and after the data, and Read checks it at both
                // ends. Any change to the field order must change both Write and Read together.
                stream.Write(20201022);
                stream.Write((int)mMode);
                stream.Write(mTa);
                stream.Write(mCT);
                stream.Write(mCTExponent);
                stream.Write(mBaseArea);
                stream.Write(mWallSets);
                stream.WriteSeq(mWallsPerSet);
                stream.WriteSeq(mWebAreaPerWallPerSet);
                stream.WriteSeq(mLengthPerWallPerSet);
                stream.Write(20201022);
            }

            /// <summary>
            /// Reads the object from the binary stream.
            /// </summary>
            public void Read(System.IO.BinaryReader stream)
            {
                // The returned marker is passed to the closing check at the end of Read.
                int v = stream.CheckVersion(typeof(Builder).Name, 20201022);
                // The order of these reads must match the order of the writes in Write exactly.
                Mode = (PeriodCalculation)stream.ReadInt32();
                Ta = stream.ReadDouble();
                CT = stream.ReadDouble();
                CTExponent = stream.ReadDouble();
                BaseArea = stream.ReadDouble();
                // WallSets is set before the three sequences are read, so its setter first trims
                // or pads the lists to the stored set count.
                WallSets = stream.ReadInt32();
                stream.ReadSeq(mWallsPerSet);
                stream.ReadSeq(mWebAreaPerWallPerSet);
                stream.ReadSeq(mLengthPerWallPerSet);
                stream.DoubleCheckVersion(v);
            }
        }
    }
}
