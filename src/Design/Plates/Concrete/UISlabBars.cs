/*
 * Presents a SlabBars as editable grid rows: twelve size and spacing properties, each reading or
 * replacing one layer through shared helpers keyed by Location. The property name itself carries
 * the layer, because RowLocation strips the Size or Spacing suffix and parses the rest as a
 * Location. DisplayName, Description and Category all take their text from that parsed layer.
 * Visible shows the Single rows only when UseOneLayer is set and the Top and Bottom rows only when
 * it is not, and EnumConverter chooses the size list from UseMetric.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Grid rows for the size and spacing of each slab bar layer. Each row is named after its
    /// layer (TopXSize is the size of Location.TopX); the single-mat rows show for one layer, the
    /// top and bottom rows for two. Edits replace Bars.
    /// </summary>
    public class UISlabBars : UIObject
    {
        /// <summary>
        /// Every edit replaces this with a new SlabBars rather than changing it, so a caller
        /// holding the earlier SlabBars does not see the change and must read Bars again.
        /// </summary>
        private SlabBars mBars;
        private bool mUseOneLayer;
        private bool? mUseMetric;

        /// <summary>
        /// useMetric picks the sizes offered; null (not known) offers every size.
        /// </summary>
        public UISlabBars(bool oneLayer, SlabBars bars, bool? useMetric)
        {
            mUseOneLayer = oneLayer;
            mBars = bars;
            mUseMetric = useMetric;
        }

        [Browsable(false)]
        public SlabBars Bars { get => mBars; set => mBars = value; }

        [Browsable(false)]
        public bool UseOneLayer { get => mUseOneLayer; set => mUseOneLayer = value; }

        [Browsable(false)]
        public bool? UseMetric { get => mUseMetric; set => mUseMetric = value; }

        public RebarSize SingleXSize { get => Size(Location.SingleX); set => SetSize(Location.SingleX, value); }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SingleXSpacing { get => Spacing(Location.SingleX); set => SetSpacing(Location.SingleX, value); }

        public RebarSize SingleYSize { get => Size(Location.SingleY); set => SetSize(Location.SingleY, value); }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SingleYSpacing { get => Spacing(Location.SingleY); set => SetSpacing(Location.SingleY, value); }

        public RebarSize TopXSize { get => Size(Location.TopX); set => SetSize(Location.TopX, value); }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopXSpacing { get => Spacing(Location.TopX); set => SetSpacing(Location.TopX, value); }

        public RebarSize TopYSize { get => Size(Location.TopY); set => SetSize(Location.TopY, value); }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopYSpacing { get => Spacing(Location.TopY); set => SetSpacing(Location.TopY, value); }

        public RebarSize BottomXSize { get => Size(Location.BottomX); set => SetSize(Location.BottomX, value); }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BottomXSpacing { get => Spacing(Location.BottomX); set => SetSpacing(Location.BottomX, value); }

        public RebarSize BottomYSize { get => Size(Location.BottomY); set => SetSize(Location.BottomY, value); }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BottomYSpacing { get => Spacing(Location.BottomY); set => SetSpacing(Location.BottomY, value); }

        /// <summary>
        /// A layer that is not in use (null) reads as the smallest bar at zero spacing.
        /// </summary>
        private RebarSize Size(Location location) => mBars.Get(location)?.Size ?? RebarSize.Number3;

        private double Spacing(Location location) => mBars.Get(location)?.Spacing ?? 0;

        /// <summary>
        /// An edit to a null layer is dropped, so that row keeps showing the Number3, zero-spacing
        /// default.
        /// </summary>
        private void SetSize(Location location, RebarSize size)
        {
            if (mBars.Get(location) != null)
                mBars = mBars.With(location, mBars.Get(location).WithSize(size));
        }

        /// <summary>
        /// Follows the same rule as SetSize: only a layer that exists gets the new spacing.
        /// </summary>
        private void SetSpacing(Location location, double spacing)
        {
            if (mBars.Get(location) != null)
                mBars = mBars.With(location, mBars.Get(location).WithSpacing(spacing));
        }

        /// <summary>
        /// The layer of a row: "TopXSpacing" is Location.TopX.
        /// </summary>
        private static Location RowLocation(string propertyName) => (Location)Enum.Parse(typeof(Location), propertyName.Replace("Size", "").Replace("Spacing", ""));

        /// <summary>
        /// Only these three locations count as x; every other location, including SingleY, TopY and
        /// BottomY, is treated as y.
        /// </summary>
        protected static bool IsX(Location location) => location == Location.SingleX || location == Location.TopX || location == Location.BottomX;

        /// <summary>
        /// "Top mat", "Bottom mat" or "Single mat".
        /// </summary>
        protected static string MatName(Location location)
            => location == Location.TopX || location == Location.TopY ? "Top mat"
               : location == Location.BottomX || location == Location.BottomY ? "Bottom mat" : "Single mat";

        /// <summary>
        /// Virtual so that a subclass can rename rows. The base gives "x-bar Size" for TopX and
        /// SingleX alike, and the category is what tells the mats apart.
        /// </summary>
        protected virtual string SizeName(Location location) => (IsX(location) ? "x" : "y") + "-bar Size";

        /// <summary>
        /// For BottomY this reads "Size of the y-bars of the bottom mat."
        /// </summary>
        protected virtual string SizeDescription(Location location) => "Size of the " + (IsX(location) ? "x" : "y") + "-bars of the " + MatName(location).ToLower() + ".";

        protected virtual string SpacingName(Location location) => (IsX(location) ? "x" : "y") + "-bar Spacing";

        protected virtual string SpacingDescription(Location location) => "Spacing of the " + (IsX(location) ? "x" : "y") + "-bars of the " + MatName(location).ToLower() + ".";

        /// <summary>
        /// Any name that does not end in Size is treated as a spacing row. Both branches rely on
        /// RowLocation, and Enum.Parse throws when the stripped name is not a Location.
        /// </summary>
        public override string DisplayName(string propertyName)
            => propertyName.EndsWith("Size") ? SizeName(RowLocation(propertyName)) : SpacingName(RowLocation(propertyName));

        public override string Description(string propertyName)
            => propertyName.EndsWith("Size") ? SizeDescription(RowLocation(propertyName)) : SpacingDescription(RowLocation(propertyName));

        /// <summary>
        /// "Reinforcement (Top Mat)", "Reinforcement (Bottom Mat)" or "Reinforcement (Single Mat)".
        /// </summary>
        public override string Category(string propertyName)
            => "Reinforcement (" + MatName(RowLocation(propertyName)).Replace(" mat", " Mat") + ")";

        /// <summary>
        /// Compares the name's prefix with the flag. With UseOneLayer true only the four Single
        /// rows show; with false the eight Top and Bottom rows show.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
            => propertyName.StartsWith("Single") == mUseOneLayer;

        /// <summary>
        /// Returns null when the bar system is not known; otherwise true selects the metric size
        /// map and false the imperial one.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            => mUseMetric == null ? null : mUseMetric.Value ? Rebar.MetricSizeMap : Rebar.ImperialSizeMap;
    }
}
