/*
 * Adapts a MesherOptions object for a property-grid editor. Each getter reads from Options, and
 * each setter replaces Options with the object returned by the matching With* call, so GetResult
 * returns the options as they stand after every edit. Two nullable settings, the maximum angle and
 * the segment constraint spacing, appear as a Yes/No override flag plus a value. Visible hides
 * each value while its flag is off. EnumConverter supplies display names for the algorithm
 * choices.
 */
namespace IXRARIX.UI.Dialogs
{
    using System;
    using System.Collections.Generic;
    using Data;
    using Core.Utility.Reflection;
    using System.ComponentModel;
    using Core.Units;
    using Core.Mesher;

    /// <summary>
    /// Options displayed in the UI for the plate mesher.
    /// </summary>
    public class UIMesherOptions : UIObject
    {
        /// <summary>
        /// 3π/4 is 135 degrees when read in radians. It is used both as the value written when the
        /// override is switched on and as the value shown while no override is set.
        /// </summary>
        private const double DefaultMaxAngle = 3 * Math.PI / 4;

        /// <summary>
        /// Create a new option set.
        /// </summary>
        public UIMesherOptions(MesherOptions options)
        {
            Options = options;
        }


        /// <summary>
        /// Returns the options built up from the initial default values.
        /// </summary>
        [Browsable(false)]
        public MesherOptions Options { get; private set; }

        /// <summary>
        /// Accesor since this is not a direct binding.
        /// </summary>
        public MesherOptions GetResult()
        {
            return Options;
        }

#region category: advanced options

        /// <summary>
        /// Returns the current triangulation algorithm method 
        /// currently set in the in options object. 
        /// </summary>
        [DisplayName("Triangulation Method"),
         Description("The algorithm method used to triangulate the area into a plate mesh.")]
        [Category("Advanced Options")]
        public MesherOptions.Algorithm TriangulationAlgorithm
        {
            get { return Options.TriangulationAlgorithm; }
            // Setters assign a new Options reference instead of changing the existing one.
            set { Options = Options.WithAlgorithm(value); }
        }

        /// <summary>
        /// Should the mesh be smoothed by the mesher.
        /// Refinement of the mesh to smooth areas can be a 
        /// precious operation that takes a long time so can be turned on or off).
        /// </summary>
        [DisplayName("Smooth Mesh"),
         Description("Should the auto-mesher smooth the plate mesh?\r\nIf set to 'Yes', the auto-mesher will make a second pass\r\non the initial mesh to refine element sizes and angles.\r\nFor large plate meshes, this may affect performance."),
         Category("Advanced Options"),
         BooleanText("Yes", "No")]
        public bool SmoothMesh
        {
            get { return Options.SmoothMesh; }
            set { Options = Options.WithSmoothMesh(value); }
        }

        /// <summary>
        /// The bounds are written with Math.PI, so they are in radians: 0.01 up to π/6, about
        /// 0.5236, which is 30 degrees.
        /// </summary>
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.SPECIFIED_RANGE, minValue: 0.01, maxValue: Math.PI / 6),
         DisplayName("Min Element Angle"),
         Description("The minimum angle (approximate) for an individual triangular plate element within the mesh."),
         Category("Advanced Options")]
        public double MinimumAngle
        {
            get { return Options.MinimumAngle; }
            set { Options = Options.WithMinAngle(value); }
        }

        [DisplayName("Override Max Element Angle"),
         Description("Should the maximum triangular element angle be overridden with a user supplied value?"),
         Category("Advanced Options"),
         BooleanText("Yes", "No")]
        public bool OverrideMaxAngle
        {
            get { return Options.MaximumAngle != null; }
            // Switching the flag on always writes 3π/4, even if a custom value had been entered
            // earlier. Switching it off stores null, which discards any custom value.
            set { Options = Options.WithMaxAngle(value == false ? default(double?) : DefaultMaxAngle); }
        }

        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.SPECIFIED_RANGE, minValue: 0.01, maxValue: Math.PI),
         DisplayName("Max Element Angle"),
         Description("The maximum angle (approximate) for an individual triangular plate element within the mesh."),
         Category("Advanced Options")]
        public double MaximumAngle
        {
            // While there is no override, this shows the same 3π/4 that switching the override on
            // would store.
            get { return Options.MaximumAngle ?? DefaultMaxAngle; }
            set { Options = Options.WithMaxAngle(value); }
        }

        [DisplayName("Override Segment Constraint"),
         Description("Override the spacing of point constraints along\r\nlines in the mesh (e.g. members or area edges)."),
         Category("Advanced Options"),
         BooleanText("Yes", "No")]
        public bool OverrideSegmentConstraintSpacing
        {
            get { return Options.SegmentConstraintSpacing != null; }
            // Like the maximum angle, Yes stores a fixed default of 12 and No stores null.
            set { Options = Options.WithSegmentConstraintSpacing(value == false ? default(double?) : 12d); }
        }

        [DisplayName("Segment Constraint Spacing"),
         Description("The maximum spacing of point constraints along lines in the mesh (e.g.members or area edges)."),
         Category("Advanced Options"),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SegmentConstraintSpacing
        {
            // Falls back to the same 12 that enabling the override stores, so the value shown does
            // not jump when the flag is turned on.
            get { return Options.SegmentConstraintSpacing ?? 12d; }
            set { Options = Options.WithSegmentConstraintSpacing(value); }
        }
#endregion

        /// <summary>
        /// The keys are the text the user sees, and each maps to its enum member.
        /// </summary>
        private static readonly Dictionary<string, Enum> mAlgorithmMap
            = new Dictionary<string, Enum>
            {
                { "Dwyer", MesherOptions.Algorithm.Dwyer },
                { "Incremental", MesherOptions.Algorithm.Incremental },
                { "Sweep Line", MesherOptions.Algorithm.SweepLine }
            };

        /// <summary>
        /// Only TriangulationAlgorithm uses this custom map. Any other property name is passed to
        /// the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch(propertyName)
            {
                case nameof(TriangulationAlgorithm):
                    return mAlgorithmMap; 
            }
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Returns the override flag for each value property, so the value is hidden while its
        /// stored setting is null. Other properties use the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch(propertyName)
            {
                case nameof(SegmentConstraintSpacing):
                    return OverrideSegmentConstraintSpacing;
                case nameof(MaximumAngle):
                    return OverrideMaxAngle;
            }
            return base.Visible(propertyName, categoryName);
        }
    }
}
