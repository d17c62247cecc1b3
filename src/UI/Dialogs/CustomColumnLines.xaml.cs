/*
 * Shows a modal dialog where the user describes a set of column grid lines, either as evenly
 * spaced rows and columns or as individually typed positions, and turns that into ColumnLineXY
 * objects. GetLines builds the window and shows it, and on acceptance returns the lazy sequence
 * from Result. The property inspector edits a single UICustomColumnLines object, whose Layout
 * decides which nested settings object is shown and later read. OK first checks the settings, then
 * requires at least one generated line to pass IsValid against the existing grid lines. Horizontal
 * lines get letter names and vertical lines get number names, taken from the counts on the
 * ColumnLines passed in.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IXRARIX.UI.Inspector;
using IXRARIX.Core.Units;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomColumnLines.xaml
    /// </summary>
    public partial class CustomColumnLines : Window
    {
        /// <summary>
        /// Returns an empty sequence unless the dialog closed with a true result. Otherwise the
        /// sequence comes from yield-based generators, so lines and their names are built only when
        /// the caller enumerates it.
        /// </summary>
        public static IEnumerable<ColumnLineXY> GetLines(ColumnLines columnLines)
        {
            var window = new CustomColumnLines(columnLines);
            // ShowDialog returns a nullable bool, so null and false are both treated as a cancel.
            if (window.ShowDialog() != true) return Enumerable.Empty<ColumnLineXY>();
            return window.Result();
        }

        private readonly ColumnLines mColumnLines;

        private CustomColumnLines(ColumnLines columnLines)
        {
            Owner = Application.Current.MainWindow;
            mColumnLines = columnLines;
            InitializeComponent();
            // The inspector gets a fresh settings object, and DialogInfo reads that same object
            // back through a cast.
            mColumnLineInspector.Inspector = new SingleInspector(new UICustomColumnLines());
            mColumnLineInspector.NameWidth = 150;
        }

        private IEnumerable<ColumnLineXY> Result()
        {
            // A new settings object starts with Layout set to Regular, because that is the first
            // enum member.
            if (DialogInfo.Layout == LayoutType.Regular) return GetRegularLines();
            else return GetIrregularLines();
        }

        /// <summary>
        /// Yields null if the inspector holds anything other than a SingleInspector wrapping
        /// UICustomColumnLines.
        /// </summary>
        private UICustomColumnLines DialogInfo => (mColumnLineInspector.Inspector as SingleInspector)?.Single as UICustomColumnLines;
        private UIRegularColumnLines RegularLines => DialogInfo?.RegularColumnLines;
        private UIIrregularColumnLines IrregularLines => DialogInfo?.IrregularColumnLines;

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            string error = this.CheckDataForErrors();
            if (error != null)
            {
                MessageBoxLink.ShowWarning(error, Title);
                return;
            }

            if (DialogInfo == null) return;

            // Builds the lines again only for this check, and Any stops at the first line whose
            // IsValid result is null. For example, an Irregular layout with both counts at zero
            // yields no lines, so the warning is shown and the dialog stays open.
            if (!Result().Any(cl => cl.IsValid(mColumnLines.GridLines) == null))
            {
                MessageBoxLink.ShowWarning("No valid column lines were generated. Must have at least one unique position.", Title);
                return;
            }

            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }


        private string CheckDataForErrors()
        {
            // DialogInfo?.Layout has type LayoutType?, so the pattern fails and an error message
            // is returned when there is no settings object.
            if (DialogInfo?.Layout is LayoutType lt)
            {
                switch (lt)
                {
                    case LayoutType.Regular:
                        // Spacing matters only when there are at least two lines. A count of one
                        // with zero spacing is accepted, because every line would land at the
                        // start position anyway.
                        if ((RegularLines.HorizontalCount > 1 && RegularLines.HorizontalSpacing.IsZero()) ||
                            (RegularLines.VerticalCount > 1 && RegularLines.VerticalSpacing.IsZero())) return "Spacing cannot be zero if the count is greater than one.";

                        break;

                    case LayoutType.Irregular:
                        break;

                    default:
                        // Any LayoutType value without a case here makes validation throw instead
                        // of passing silently.
                        throw new IXRARIXException("Added a new LayoutType.");
                }
            }
            else return "Invalid dialog result.";


            return null;
        }

        /// <summary>
        /// All horizontal lines are yielded first, then all vertical ones. Horizontal line i sits
        /// at x 0 and y = start + i * spacing; for example, start 10, spacing 5 and count 3 give y
        /// values of 10, 15 and 20.
        /// </summary>
        private IEnumerable<ColumnLineXY> GetRegularLines()
        {
            for (int i = 0; i < RegularLines.HorizontalCount; i++)
            {
                yield return new ColumnLineXY(new Point3D(0, RegularLines.HorizontalStartY + i * RegularLines.HorizontalSpacing), 120, ColumnLineXY.ETGridLineXYDir.X, NextHorizontalName(), mColumnLines);
            }

            for (int i = 0; i < RegularLines.VerticalCount; i++)
            {
                // Vertical lines run in the Y direction and are placed at x = start + i * spacing,
                // with y 0.
                yield return new ColumnLineXY(new Point3D(RegularLines.VerticalStartX + i * RegularLines.VerticalSpacing, 0), 120, ColumnLineXY.ETGridLineXYDir.Y, NextVerticalName(), mColumnLines);
            }
        }

        private IEnumerable<ColumnLineXY> GetIrregularLines()
        {
            // Distinct merges repeated positions into one line. Because new entries default to 0,
            // any locations left untouched also collapse into a single line at 0.
            foreach (double d in IrregularLines.HorizontalLocations.Values.Distinct())
            {
                yield return new ColumnLineXY(new Point3D(0, d), 120, ColumnLineXY.ETGridLineXYDir.X, NextHorizontalName(), mColumnLines);
            }
            foreach (double d in IrregularLines.VerticalLocations.Values.Distinct())
            {
                yield return new ColumnLineXY(new Point3D(d, 0), 120, ColumnLineXY.ETGridLineXYDir.Y, NextVerticalName(), mColumnLines);
            }
        }

        /// <summary>
        /// Find the next letter for the name of the column.
        /// </summary>
        private string NextHorizontalName()
        {
            // Converts the count plus one into letters using a numbering with no zero digit, so 1
            // gives A, 26 gives Z and 27 gives AA. For 28, diff is 27 % 26 = 1, which gives B, and
            // decI becomes (28 - 2) / 26 = 1. The next step gives A, so the name is AB.
            int i = mColumnLines.HorizontalLineCount + 1;
            string name = "";

            decimal decI = new decimal(i);
            while (decI > decimal.Zero)
            {
                decimal diff = (decI - 1) % 26;
                name = (char)(diff + 'A') + name;
                // Subtracting diff + 1 first makes the value divisible by 26, so the decimal
                // division stays exact.
                decI = (decI - (diff + 1)) / 26;
            }

            return name;
        }

        /// <summary>
        /// Find the next number for the name of the column.
        /// </summary>
        private string NextVerticalName()
        {
            // Vertical names are the 1-based count as plain digits, with no letter mapping.
            return (mColumnLines.VerticalLineCount + 1).ToString();
        }

        private enum LayoutType { Regular, Irregular };
        private class UICustomColumnLines : UIObject
        {
            /// <summary>
            /// Maps display names to LayoutType values for the Layout choice list. It is built once
            /// on first use and shared by all instances.
            /// </summary>
            private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mLayoutTypeMap = MakeLazyMap<LayoutType>(EnumHelpers.EnumerateEnum<LayoutType>(), s => s.GetNiceName());

            public UICustomColumnLines()
            {
                RegularColumnLines = new UIRegularColumnLines();
                IrregularColumnLines = new UIIrregularColumnLines();
            }

            [DisplayName("Layout Type")]
            [Description("The type of Custom Column Line layout to create.")]
            [Category("General")]
            public LayoutType Layout { get; set; }

            public UIRegularColumnLines RegularColumnLines { get; set; }

            public UIIrregularColumnLines IrregularColumnLines { get; set; }

            /// <summary>
            /// Shows only the nested settings object that matches the selected layout.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                if (propertyName == nameof(RegularColumnLines)) return Layout == LayoutType.Regular;
                else if (propertyName == nameof(IrregularColumnLines)) return Layout == LayoutType.Irregular;
                else return base.Visible(propertyName, categoryName);
            }

            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if (propertyName == nameof(Layout)) return mLayoutTypeMap.Value;
                else return base.EnumConverter(propertyName);
            }
        }

        #region Regular Layout
        /// <summary>
        /// Holds the count, start position and spacing for each direction, plus read-only end
        /// positions derived from them.
        /// </summary>
        private class UIRegularColumnLines : UIObject
        {
            [DisplayName("Count")]
            [Category("Horizontal Lines")]
            [IntValueRange(lowRange: 0, numDecimals: 10)]
            [Description("The total number of horizontal column lines to create.")]
            public int HorizontalCount { get; set; }

            [DisplayName("Start Y")]
            [Category("Horizontal Lines")]
            [Description("The starting location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double HorizontalStartY { get; set; }

            [DisplayName("Spacing")]
            [Category("Horizontal Lines")]
            [Description("The spacing between column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
            public double HorizontalSpacing { get; set; }

            /// <summary>
            /// For example, start 10, count 3 and spacing 5 give an end of 10 + 2 * 5 = 20. With a
            /// count of 0 the formula gives start minus spacing, but Visible hides the value then.
            /// </summary>
            [DisplayName("End Y")]
            [Category("Horizontal Lines")]
            [Description("The ending location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double HorizontalEndY => HorizontalStartY + (HorizontalCount - 1) * HorizontalSpacing;

            [DisplayName("Count")]
            [Category("Vertical Lines")]
            [IntValueRange(lowRange: 0, numDecimals: 10)]
            [Description("The total number of vertical column lines to create.")]
            public int VerticalCount { get; set; }

            [DisplayName("Start X")]
            [Category("Vertical Lines")]
            [Description("The starting location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double VerticalStartX { get; set; }

            [DisplayName("Spacing")]
            [Category("Vertical Lines")]
            [Description("The spacing between column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
            public double VerticalSpacing { get; set; }

            [DisplayName("End X")]
            [Category("Vertical Lines")]
            [Description("The ending location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double VerticalEndX => VerticalStartX + (VerticalCount - 1) * VerticalSpacing;

            /// <summary>
            /// Start and End are hidden when there are no lines, and Spacing is hidden unless there
            /// are at least two.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                if (propertyName == nameof(HorizontalStartY)) return HorizontalCount > 0;
                else if (propertyName == nameof(HorizontalSpacing)) return HorizontalCount > 1;
                else if (propertyName == nameof(HorizontalEndY)) return HorizontalCount > 0;

                else if (propertyName == nameof(VerticalStartX)) return VerticalCount > 0;
                else if (propertyName == nameof(VerticalSpacing)) return VerticalCount > 1;
                else if (propertyName == nameof(VerticalEndX)) return VerticalCount > 0;

                else return base.Visible(propertyName, categoryName);
            }
        }
        #endregion
        #region Irregular Layout
        /// <summary>
        /// Each count drives the length of its location list. The location dictionaries are rebuilt
        /// from those lists on every read, and edits come back through SetDynamicValue by parsing
        /// the entry key.
        /// </summary>
        private class UIIrregularColumnLines : UIObject
        {
            private int mHCount;
            private int mVCount;
            private List<double> mHLocations;
            private List<double> mVLocations;

            [DisplayName("Count")]
            [Category("Horizontal Lines")]
            [IntValueRange(lowRange: 0, numDecimals: 10)]
            [Description("The total number of horizontal column lines to create.")]
            public int HorizontalCount
            {
                get { return mHCount; }
                set
                {
                    if (mHCount != value)
                    {
                        this.mHCount = value;
                        // Keeps existing values, padding with zeros or trimming from the end to
                        // the new count.
                        ModifyLocations(mHLocations, mHCount);
                    }
                    InvalidateCategories();
                }
            }

            [DisplayName("HorizontalLocations")]
            [Category("Horizontal Lines")]
            [Description("The location of the horizontal column line.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public Dictionary<string, double> HorizontalLocations
            {
                get
                {
                    // Every read builds a new dictionary, so writing into the returned dictionary
                    // does not change the stored list; only SetDynamicValue does.
                    var ret = new Dictionary<string, double>();
                    for (int i = 0; i < mHCount; i++)
                    {
                        ret.Add(DisplayKey("Y", i), mHLocations[i]);
                    }
                    return ret;
                }
            }

            [DisplayName("Count")]
            [Category("Vertical Lines")]
            [IntValueRange(lowRange: 0, numDecimals: 10)]
            [Description("The total number of vertical column lines to create.")]
            public int VerticalCount
            {
                get { return mVCount; }
                set
                {
                    if (mVCount != value)
                    {
                        this.mVCount = value;
                        ModifyLocations(mVLocations, mVCount);
                    }
                    InvalidateCategories();
                }
            }

            [DisplayName("VerticalLocations")]
            [Category("Vertical Lines")]
            [Description("The location of the vertical column line.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public Dictionary<string, double> VerticalLocations 
            {
                get
                {
                    var ret = new Dictionary<string, double>();
                    for (int i = 0; i < mVCount; i++)
                    {
                        ret.Add(DisplayKey("X", i), mVLocations[i]);
                    }
                    return ret;
                }
            }

            private string DisplayKey(string label, int i)
            {
                // Index 0 with label "Y" produces the key "Y1 =", which ParseKey relies on.
                return "" + label + $"{i + 1} =";
            }

            private bool ParseKey(string key, out int i)
            {
                // Removes the one-character label and the trailing " =" (three characters in all),
                // so "Y12 =" becomes Substring(1, 2) = "12". This only matches keys shaped like
                // those from DisplayKey.
                int length = key.Length - 3;
                return int.TryParse(key.Substring(1, length), out i);
            }

            public override void SetDynamicValue(string propertyName, string key, object value)
            {
                if (propertyName == nameof(HorizontalLocations))
                {
                    if (this.ParseKey(key, out int i))
                    {
                        // The number in the key is 1-based, hence i - 1. The cast expects value to
                        // be a boxed double.
                        this.mHLocations[i - 1] = (double)value;
                    }
                }
                else if (propertyName == nameof(VerticalLocations))
                {
                    if (this.ParseKey(key, out int i))
                    {
                        this.mVLocations[i - 1] = (double)value;
                    }
                }
                else base.SetDynamicValue(propertyName, key, value);
            }

            /// <summary>
            /// A count of 0 clears the list, a larger count appends zeros and a smaller count
            /// removes entries from the end. For example, [3.5, 7] grown to 4 becomes [3.5, 7, 0,
            /// 0], and then shrunk to 1 becomes [3.5].
            /// </summary>
            private static void ModifyLocations(List<double> toModify, int newCount)
            {
                if (newCount == 0)
                {
                    toModify.Clear(); return;
                }

                if (toModify.Count < newCount)
                {
                    for (int i = toModify.Count; i < newCount; i++)
                    {
                        toModify.Add(0);
                    }
                }
                else
                {
                    for (int i = toModify.Count; i > newCount; i--)
                    {
                        toModify.RemoveAt(i - 1);
                    }
                }
            }

            /// <summary>
            /// Both lists start empty, which matches the initial counts of zero.
            /// </summary>
            public UIIrregularColumnLines()
            {
                this.mHLocations = new List<double>();
                this.mVLocations = new List<double>();
            }
        }
        #endregion
    }
}
