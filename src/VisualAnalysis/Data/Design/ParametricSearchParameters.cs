using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design.Members;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// A search through the sizes of one kind of parametric shape: every depth, width and
    /// thickness from its minimum to its maximum by its step, the other dimensions (bend radius,
    /// lips) those of the shape the search starts from. The grid edits the ranges; lengths are in
    /// inches.
    /// </summary>
    public class ParametricSearchParameters : UIObject, ISectionSearchParameters
    {
        private const double kTolerance = 1e-9;

        /// <summary>
        /// The shape the candidates are made from; never changed.
        /// </summary>
        private readonly BaseParametricShape mShape;

        private double mMinDepth, mMaxDepth, mDepthStep;
        private double mMinWidth, mMaxWidth, mWidthStep;
        private double mMinThickness, mMaxThickness, mThicknessStep;

        /// <summary>
        /// A search around the shape: each dimension from half to twice the shape's, by a quarter
        /// of it, the depth and width kept within the size constraints that limit them.
        /// </summary>
        public ParametricSearchParameters(BaseParametricShape shape, SizeConstraint size)
        {
            mShape = shape.Clone();
            size = size ?? SizeConstraint.None;
            Around(mShape.Depth, size.MinimumDepth, size.MaximumDepth, out mMinDepth, out mMaxDepth, out mDepthStep);
            Around(mShape.Width, size.MinimumWidth, size.MaximumWidth, out mMinWidth, out mMaxWidth, out mWidthStep);
            Around(Thickness(mShape), null, null, out mMinThickness, out mMaxThickness, out mThicknessStep);
        }

        public ParametricSearchParameters(ParametricSearchParameters other)
        {
            mShape = other.mShape.Clone();
            mMinDepth = other.mMinDepth;
            mMaxDepth = other.mMaxDepth;
            mDepthStep = other.mDepthStep;
            mMinWidth = other.mMinWidth;
            mMaxWidth = other.mMaxWidth;
            mWidthStep = other.mWidthStep;
            mMinThickness = other.mMinThickness;
            mMaxThickness = other.mMaxThickness;
            mThicknessStep = other.mThicknessStep;
        }

        private static void Around(double value, double? lowest, double? highest, out double min, out double max, out double step)
        {
            min = value / 2;
            max = value * 2;
            if (lowest.HasValue) min = Math.Max(min, lowest.Value);
            if (highest.HasValue) max = Math.Min(max, highest.Value);
            if (max < min) max = min;
            step = value / 4;
        }

        /// <summary>
        /// The kind of shape searched.
        /// </summary>
        [Browsable(false)]
        public Type ParametricType => mShape.GetType();

        #region Ranges

        [Category("Depth"), DisplayName("Minimum Depth"), Description("The smallest depth tried.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MinimumDepth { get { return mMinDepth; } set { mMinDepth = value; } }

        [Category("Depth"), DisplayName("Maximum Depth"), Description("The largest depth tried.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MaximumDepth { get { return mMaxDepth; } set { mMaxDepth = value; } }

        [Category("Depth"), DisplayName("Depth Step"), Description("The depths tried go up from the minimum by this much.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double DepthStep { get { return mDepthStep; } set { mDepthStep = value; } }

        [Category("Width"), DisplayName("Minimum Width"), Description("The smallest width tried.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MinimumWidth { get { return mMinWidth; } set { mMinWidth = value; } }

        [Category("Width"), DisplayName("Maximum Width"), Description("The largest width tried.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MaximumWidth { get { return mMaxWidth; } set { mMaxWidth = value; } }

        [Category("Width"), DisplayName("Width Step"), Description("The widths tried go up from the minimum by this much.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double WidthStep { get { return mWidthStep; } set { mWidthStep = value; } }

        [Category("Thickness"), DisplayName("Minimum Thickness"), Description("The smallest thickness tried.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MinimumThickness { get { return mMinThickness; } set { mMinThickness = value; } }

        [Category("Thickness"), DisplayName("Maximum Thickness"), Description("The largest thickness tried.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MaximumThickness { get { return mMaxThickness; } set { mMaxThickness = value; } }

        [Category("Thickness"), DisplayName("Thickness Step"), Description("The thicknesses tried go up from the minimum by this much.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double ThicknessStep { get { return mThicknessStep; } set { mThicknessStep = value; } }

        #endregion

        /// <summary>
        /// Null when every range runs upward with a positive step, otherwise what is wrong.
        /// </summary>
        public string Error()
        {
            return RangeError("depth", mMinDepth, mMaxDepth, mDepthStep)
                ?? RangeError("width", mMinWidth, mMaxWidth, mWidthStep)
                ?? RangeError("thickness", mMinThickness, mMaxThickness, mThicknessStep);
        }

        private static string RangeError(string dimension, double min, double max, double step)
        {
            if (min <= 0)
                return $"The minimum {dimension} must be greater than zero.";
            if (max < min)
                return $"The maximum {dimension} is less than the minimum.";
            if (step <= 0)
                return $"The {dimension} step must be greater than zero.";
            return null;
        }

        /// <summary>
        /// The kind and the ranges, such as "Bent Channel: depth 2 to 8 by 0.5, ...". (UIObject
        /// has a Description of its rows, so the search's is the interface's alone.)
        /// </summary>
        string ISectionSearchParameters.Description => $"{ParametricShapeManager.DisplayName(ParametricType)}: depth {Range(mMinDepth, mMaxDepth, mDepthStep)}, "
            + $"width {Range(mMinWidth, mMaxWidth, mWidthStep)}, thickness {Range(mMinThickness, mMaxThickness, mThicknessStep)}";

        private static string Range(double min, double max, double step)
            => $"{Unit.show(ETUnit.LENGTH_SMALL_UNIT, min, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT)} to "
             + $"{Unit.show(ETUnit.LENGTH_SMALL_UNIT, max, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT)} by "
             + $"{Unit.show(ETUnit.LENGTH_SMALL_UNIT, step, ETUnitFormat.NICE_UNIT, ETShowUnit.SHOW_UNIT)}";

        /// <summary>
        /// Every size in the ranges that makes a valid shape, as member sections, lightest
        /// (least area) first; none while the ranges are in error.
        /// </summary>
        public IReadOnlyList<ISection> Candidates()
        {
            if (Error() != null)
                return new List<ISection>();

            var found = new List<MemberSection>();
            foreach (double depth in Steps(mMinDepth, mMaxDepth, mDepthStep))
                foreach (double width in Steps(mMinWidth, mMaxWidth, mWidthStep))
                    foreach (double thickness in Steps(mMinThickness, mMaxThickness, mThicknessStep))
                    {
                        var shape = mShape.Clone();
                        shape.Depth = depth;
                        shape.Width = width;
                        SetThickness(shape, thickness);
                        // Each setter rebuilds the shape, so only the last one tells whether the
                        // dimensions together make one.
                        if (shape.HasValidDimensions && shape.Properties != null)
                            found.Add(new MemberSection(shape));
                    }
            return found.OrderBy(s => s.Area).ThenBy(s => s.Depth).Cast<ISection>().ToList();
        }

        private static IEnumerable<double> Steps(double min, double max, double step)
        {
            for (int i = 0; min + i * step <= max + kTolerance; i++)
                yield return min + i * step;
        }

        /// <summary>
        /// Every kind of parametric shape has a Thickness of its walls.
        /// </summary>
        private static double Thickness(BaseParametricShape shape)
            => (double)shape.GetType().GetProperty("Thickness").GetValue(shape);

        private static void SetThickness(BaseParametricShape shape, double thickness)
            => shape.GetType().GetProperty("Thickness").SetValue(shape, thickness);
    }
}
