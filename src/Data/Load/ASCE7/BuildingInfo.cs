/*
 * Describes a building story by story for seismic load work. BuildingInfo is the read-only form:
 * it copies the story heights and weights, derives cumulative level heights, validates them and
 * compares instances element by element. Its nested Builder is the editable form used by the UI.
 * Changing N trims or pads both lists, per-story values are edited through dictionary keys such as
 * "Story 2: Height", and ToImmutable turns the current state back into a BuildingInfo. Builder
 * also writes and reads its state as a binary record with a version marker at each end.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load.Building_Codes.ASCE7;

namespace IXRARIX.Data.Load.ASCE7 {
    [DisplayName("Building Information")]
    public class BuildingInfo
        : IASCE7Data
    {
        /// <summary>
        /// The default is one story with height 120 and weight 100. The float literals widen to
        /// double.
        /// </summary>
        private static readonly BuildingInfo mDefault = new BuildingInfo(1, new List<double>{ 120.0f }, new List<double> {100.0f });
        private readonly int mNumberOfStories;
        private readonly IReadOnlyList<double> mStoryHeights;
        private readonly IReadOnlyList<double> mLevelHeights;
        private readonly IReadOnlyList<double> mStoryWeights;

        public static BuildingInfo Default => mDefault;

        public BuildingInfo(
            int n,
            IList<double> storyHeights,
            IList<double> storyWeights
            )
        {
            Debugging.AssertCondition(n >= 1, "Must have at least one story defined.");
            Debugging.AssertCondition(storyHeights.Count == n, "Number of story heights must match number of stories.");
            Debugging.AssertCondition(storyWeights.Count == n, "Number of story heights must match number of stories.");
            mNumberOfStories = n;
            // ToArray copies the caller's lists, so later edits in a Builder do not reach this
            // instance.
            mStoryHeights = storyHeights.ToArray();
            mStoryWeights = storyWeights.ToArray();
            // Level i is the sum of the first i story heights. For example, heights [10, 12, 15]
            // give levels [10, 22, 37], so the last level equals BuildingHeight.
            mLevelHeights = Enumerable.Range(1, StoryHeights.Count)
                .Select(i => StoryHeights.Take(i).Sum())
                .ToArray();
        }

        public Builder ToBuilder() {
            return new Builder(this);
        }

        UIObject IASCE7Data.ToBuilder() {
            return ToBuilder();
        }

        public int N => mNumberOfStories;
        public IReadOnlyList<double> StoryHeights => mStoryHeights;
        public IReadOnlyList<double> LevelHeights => mLevelHeights;
        public IReadOnlyList<double> StoryWeights => mStoryWeights;

        public double BuildingHeight => StoryHeights.Sum();
        public double BuildingWeight => StoryWeights.Sum();

        /// <summary>
        /// Returns the first failing message, or null when all checks pass. The checks run in
        /// order: story count, list sizes, heights, then weights.
        /// </summary>
        public string IsValid() {
            return CheckPositive("N", N) ??
                CheckSameCount() ??
                CheckPositive("StoryHeights", StoryHeights) ??
                CheckPositive("StoryWeights", StoryWeights);
        }

        private string? CheckPositive(string name, double d) {
            return d > 0 ? null : name + " must be positive.";
        }
        private string? CheckPositive(string name, IEnumerable<double> collection) {
            // Stops at the first non-positive item. An empty collection yields null, which is why
            // CheckSameCount rejects empty lists separately.
            return collection.Select(i => CheckPositive(name, i)).FirstOrDefault(s => s != null);
        }
        private string? CheckSameCount() {
            return StoryHeights.Count < 1 || StoryHeights.Count != StoryWeights.Count || StoryHeights.Count != LevelHeights.Count ? "Story heights and weights must have the same number of items." : null;
        }

        public override bool Equals(object obj) {
            return Equals(obj as BuildingInfo);
        }
        /// <summary>
        /// The hash uses only the story count. Equal instances always share N, so this stays
        /// consistent with Equals, though different buildings with the same N collide.
        /// </summary>
        public override int GetHashCode() {
            return N;
        }

        public bool Equals(BuildingInfo? other) {
            return
                !(other is null) &&
                N == other.N &&
                StoryHeights.SequenceEqual(other.StoryHeights, DoubleUtility.EqualityComparer)
                && LevelHeights.SequenceEqual(other.LevelHeights, DoubleUtility.EqualityComparer)
                && StoryWeights.SequenceEqual(other.StoryWeights, DoubleUtility.EqualityComparer)
                ;
        }
        /// <summary>
        /// The reference check comes first, so two nulls are equal before the null test rejects a
        /// single null.
        /// </summary>
        public static bool operator ==(BuildingInfo? a, BuildingInfo? b) {
            if (ReferenceEquals(a, b)) {
                return true;
            }

            if (a is null || b is null) {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(BuildingInfo? a, BuildingInfo? b) {
            return !(a == b);
        }

        [DisplayName("Building Information")]
        public class Builder
            : UIObject, IReadWrite
        {
            private int mNumberOfStores = 1;
            private List<double> mStoryHeights = new List<double>{ 120.0f };
            private List<double> mStoryWeights = new List<double> {100.0f};

            /// <summary>
            /// A new builder starts as a copy of the one-story default.
            /// </summary>
            public Builder() : this(Default) { }

            public Builder(BuildingInfo data) {
                mNumberOfStores = data.N;
                mStoryHeights = data.StoryHeights.ToList();
                mStoryWeights = data.StoryWeights.ToList();
            }

            public BuildingInfo ToImmutable() {
                // The lists are passed directly, but the BuildingInfo constructor copies them, so
                // the builder can keep editing afterwards.
                return new BuildingInfo(mNumberOfStores, mStoryHeights, mStoryWeights);
            }

            [DisplayName("Number of stories")]
            [Category("Building Information")]
            [Description("The total number of stories in the structure.")]
            [IntValueRange(12, 1)]
            public int N {
                get {
                    return mNumberOfStores;
                }
                set
                {
                    // Shrinking removes entries from the end of both lists, and growing appends
                    // heights of 120 and weights of 100. For example, going from 3 to 5 adds two
                    // entries to each list, and going from 5 to 2 removes indices 2 to 4.
                    // InvalidateCategories lets the UI rebuild the per-story rows.
                    if (mNumberOfStores != value) {
                        if (value < mNumberOfStores) {
                            mStoryHeights.RemoveRange(value, mNumberOfStores - value);
                            mStoryWeights.RemoveRange(value, mNumberOfStores - value);
                        } else {
                            mStoryHeights.AddRange(Enumerable.Repeat(120.0, value - mNumberOfStores));
                            mStoryWeights.AddRange(Enumerable.Repeat(100.0, value - mNumberOfStores));
                        }
                        mNumberOfStores = value;
                        InvalidateCategories();
                    }
                }
            }

            [Description("The total height of the structure.")]
            [Category("Building Information")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            [DisplayName("Building Height")]
            public double BuildingHeight => mStoryHeights.Sum();

            [Description("The total effective seismic weight of the structure.")]
            [Category("Building Information")]
            [Units(ETUnit.FORCE_UNIT)]
            [DisplayName("Seismic Weight")]
            public double SeismicWeight => mStoryWeights.Sum();

            [Description("The height of each level within the structure.")]
            [Category("Building Heights")]
            [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public Dictionary<string, double> StoryHeights =>
                mStoryHeights.Select((x, i) => (DisplayName: $"Story {i + 1}: Height", Value: x))
                .ToDictionary(p => p.DisplayName, p => p.Value);


            [Category("Building Weights")]
            [Description("The portion of the total effective seismic weight at each level.")]
            [Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public Dictionary<string, double> StoryWeights =>
                mStoryWeights.Select((x, i) => (DisplayName: $"Story {i + 1}: Weight", Value: x))
                .ToDictionary(p => p.DisplayName, p => p.Value);

            /// <summary>
            /// Edits to a per-story entry change the backing list before the base class handles the
            /// same call.
            /// </summary>
            public override void SetDynamicValue(string propertyName, string key, object value) {
                if (propertyName == nameof(StoryHeights)) {
                    UpdateList(mStoryHeights, key, value);
                }
                if (propertyName == nameof(StoryWeights)) {
                    UpdateList(mStoryWeights, key, value);
                }
                base.SetDynamicValue(propertyName, key, value);
            }

            /// <summary>
            /// Splitting "Story 3: Height" on space and colon gives ["Story", "3", "", "Height"].
            /// split[1] is "3", so index 2 is set. A key whose second part is not a number is
            /// ignored. The value must unbox to T.
            /// </summary>
            internal static void UpdateList<T>(List<T> collection, string key, object value) {
                var split = key.Split(' ', ':');
                if (int.TryParse(split[1], out var index))
                {
                    collection[index - 1] = (T)value;
                }
            }

            public void Write(System.IO.BinaryWriter stream)
            {
				// The record is the version marker, the story count, the heights, the weights and
				// the marker again.
				stream.Write(20201022);
				stream.Write(mNumberOfStores);
				ReadFile.WriteSeq(stream, mStoryHeights);
				ReadFile.WriteSeq(stream, mStoryWeights);
				stream.Write(20201022);
            }
            public void Read(System.IO.BinaryReader stream)
            {
                // Fields are read in the same order Write used. The version read first is passed
                // to DoubleCheckVersion after the last field.
                int aVersion = ReadFile.CheckVersion(stream, nameof(Builder), 20201022);
				mNumberOfStores = stream.ReadInt32();
				ReadFile.ReadSeq(stream, mStoryHeights);
				ReadFile.ReadSeq(stream, mStoryWeights);
                ReadFile.DoubleCheckVersion(stream, aVersion);
            }
        }
    }
}
