/*
 * Lets a property grid edit shear studs by keeping diameter, length, studs per row and a list of
 * spacings in plain fields. These are seeded from the given studs, or, when none are given, from
 * diameter 0.75, length 4.0, one per row and a single spacing of 12.0. Setting Divisions resizes
 * the spacing list, and setting Spacings replaces it from comma-separated text. Result then builds
 * a StudParameters from the current values.
 */
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// Property-grid wrapper around a composite beam's StudParameters. StudParameters is immutable,
    /// so the wrapper keeps the edited values and <see cref="Result"/> builds the new studs.
    /// </summary>
    public class UIStudParameters : UIObject
    {
        public const string CAT = "Shear Studs";

        private double mDiameter;
        private double mLength;
        private int mRowCount;
        private ImmutableList<double> mSpacings;

        public UIStudParameters(StudParameters studs)
        {
            mDiameter = studs?.Diameter ?? 0.75;
            mLength = studs?.Length ?? 4.0;
            mRowCount = studs?.RowCount ?? 1;
            mSpacings = studs?.Spacings ?? ImmutableList.Create(12.0);
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Stud Diameter"), Description("The diameter of the stud shank.")]
        public double Diameter { get => mDiameter; set => mDiameter = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Stud Length"), Description("The length of the stud after welding.")]
        public double Length { get => mLength; set => mLength = value; }

        [DisplayName("Studs per Row"), Description("How many studs stand side by side across the beam flange.")]
        public int RowCount { get => mRowCount; set => mRowCount = value; }

        [DisplayName("Divisions"), Description("The beam is split into this many equal divisions along its length, each with its own stud spacing.")]
        public int Divisions
        {
            get => mSpacings.Count;
            set
            {
                // New divisions repeat the last spacing; fewer drop the last ones.
                int count = System.Math.Max(1, value);
                // Example: spacings 6, 12 with Divisions set to 4 become 6, 12, 12, 12; set to 0,
                // the count clamps to 1 and keeps 6. The 12.0 fallback covers an empty list.
                double last = mSpacings.Count > 0 ? mSpacings[mSpacings.Count - 1] : 12.0;
                mSpacings = count <= mSpacings.Count
                    ? mSpacings.Take(count).ToImmutableList()
                    : mSpacings.AddRange(Enumerable.Repeat(last, count - mSpacings.Count));
            }
        }

        [DisplayName("Spacings"), Description("The stud spacing in each division from the start of the beam, separated by commas, e.g. \"6, 12, 6\".")]
        public string Spacings
        {
            // Each spacing is shown in the current small length unit, so text sent back through
            // the setter parses in that same unit.
            get => string.Join(", ", mSpacings.Select(s => Unit.show(ETUnit.LENGTH_SMALL_UNIT, s)));
            set
            {
                // Null text counts as empty, and blank entries are dropped, so "6,,12, " gives two
                // spacings.
                var parts = (value ?? string.Empty).Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
                var spacings = ImmutableList.CreateBuilder<double>();
                foreach (string part in parts)
                {
                    double spacing = Unit.parse(ETUnit.LENGTH_SMALL_UNIT, part, ETUnitRange.POSITIVE_VALUE);
                    // One unparsable entry abandons the whole edit and leaves the old spacings, so
                    // a partly valid list is never applied.
                    if (Unit.LastParseError != ETUnitParseError.NONE)
                        return;
                    spacings.Add(spacing);
                }
                // Empty or all-blank text changes nothing, which keeps at least one division.
                if (spacings.Count > 0)
                    mSpacings = spacings.ToImmutable();
            }
        }

        /// <summary>
        /// The studs as edited.
        /// </summary>
        public StudParameters Result() => new StudParameters(mDiameter, mLength, mRowCount, mSpacings);

        public override string Category(string propertyName) => CAT;
    }
}
