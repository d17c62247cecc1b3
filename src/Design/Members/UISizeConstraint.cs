/*
 * Exposes a SizeConstraint to a property grid as yes/no switches plus minimum and maximum depth
 * and width values. Each setter replaces Wrapped with the object returned by the matching With
 * method, so callers should read Wrapped back after edits. Visible hides the range values while
 * their switch is off, and Category puts every property under one heading.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members
{
    public class UISizeConstraint : UIObject
    {
        private SizeConstraint mConstraint;

        public const string CAT = "Size Constraints";
        /// <summary>
        /// Hidden from the grid; only the flattened properties below are shown for editing.
        /// </summary>
        [Browsable(false)]
        public SizeConstraint Wrapped { get { return mConstraint; } set { mConstraint = value; } }

        public UISizeConstraint(SizeConstraint constraint)
        {
            // Every property dereferences Wrapped, so a null constraint would fail on the first
            // grid read.
            Debugging.AssertObject(constraint, "constraint sent to UISizeConstraint");

            Wrapped = constraint;
        }

        [DisplayName("Limit Depth?"), BooleanText("Yes", "No")]
        [Description(@"Enables or disables the depth constraint values. Check to limit design searches to a specific depth range.")]
        public bool LimitDepth { get { return Wrapped.HasDepthConstraint; } set { Wrapped = (value) ? Wrapped.WithConstrainedDepth() : Wrapped.WithUnConstrainedDepth(); } }

        /// <summary>
        /// An unset minimum is shown as 0 through GetValueOrDefault; the other three range
        /// properties follow the same pattern.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Min Depth"), Description("Minimum depth. Shapes shallower than this are not considered in a design search.")]
        public double MinDepth { get { return Wrapped.MinimumDepth.GetValueOrDefault(); } set { Wrapped = Wrapped.WithMinimumDepth(value); } }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Max Depth"), Description("Maximum depth. Shapes deeper than this are not considered in a design search.")]
        public double MaxDepth { get { return Wrapped.MaximumDepth.GetValueOrDefault(); } set { Wrapped = Wrapped.WithMaximumDepth(value); } }

        [DisplayName("Limit Width?"), BooleanText("Yes", "No")]
        [Description(@"Enables or disables the width constraint values. Check to limit design searches to a specific width range.")]
        public bool LimitWidth { get { return Wrapped.HasWidthConstraint; } set { Wrapped = (value) ? Wrapped.WithConstrainedWidth() : Wrapped.WithUnConstrainedWidth(); } }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Min Width"), Description("Minimum width. Shapes narrower than this are not considered in a design search.")]
        public double MinWidth { get { return Wrapped.MinimumWidth.GetValueOrDefault(); } set { Wrapped = Wrapped.WithMinimumWidth(value); } }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Max Width"), Description("Maximum width. Shapes wider than this are not considered in a design search.")]
        public double MaxWidth { get { return Wrapped.MaximumWidth.GetValueOrDefault(); } set { Wrapped = Wrapped.WithMaximumWidth(value); } }

        /// <summary>
        /// Min and max fields are shown only while their Limit switch is on, e.g. MinWidth is
        /// hidden whenever LimitWidth is false; every other property defers to the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(MaxDepth) || propertyName == nameof(MinDepth)) return LimitDepth;
            if (propertyName == nameof(MaxWidth) || propertyName == nameof(MinWidth)) return LimitWidth;

            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Ignores propertyName, so every property of this wrapper lands in the CAT group.
        /// </summary>
        public override string Category(string propertyName)
        {
            return CAT;
        }
    }
}
