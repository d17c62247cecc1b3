/*
 * Puts mesher settings behind a property editor. Each setter replaces the held options with the
 * object returned by the matching With call, and GetResult hands back whatever is held at the end.
 * Two optional settings, the maximum element angle and the segment constraint spacing, are null
 * when not overridden. A Yes/No property switches each one on with a default, and the matching
 * value property is shown only while its switch is on.
 */
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
	public class UIMesherOptions : UIObject
	{
		private MesherOptions mOptions;

		/// <summary>
		/// Maps display labels to algorithm values for EnumConverter; it is built once in the
		/// static constructor.
		/// </summary>
		private static readonly Dictionary<string, Enum> mAlgorithmMap;


		public UIMesherOptions(MesherOptions options)
		{
			Options = options;
		}

		[Browsable(false)]
		public MesherOptions Options
		{
			get
			{
				return mOptions;
			}
			private set
			{
				mOptions = value;
			}
		}

		public MesherOptions GetResult()
		{
			return Options;
		}

		[Description("The algorithm method used to triangulate the area into a plate mesh")]
		[Category("Advanced Options")]
		[DisplayName("Triangulation Method")]
		public MesherOptions.Algorithm TriangulationAlgorithm
		{
			get
			{
				return Options.TriangulationAlgorithm;
			}
			set
			{
				Options = Options.WithAlgorithm(value);
			}
		}

		[Description("Should the auto-mesher smooth the plate mesh?\r\nIf set to 'Yes', the auto-mesher will make a second pass\r\non the initial mesh to refine element sizes and angles.\r\nFor large plate meshes, this may affect performance.")]
		[Category("Advanced Options")]
		[DisplayName("Smooth Mesh")]
		[BooleanText("Yes", "No")]
		public bool SmoothMesh
		{
			get
			{
				return Options.SmoothMesh;
			}
			set
			{
				Options = Options.WithSmoothMesh(value);
			}
		}
		[Category("Advanced Options")]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.SPECIFIED_RANGE, 1e-2, Math.PI)]
		[DisplayName("Min Element Angle")]
		[Description("The minimum angle (approximate) for an individual triangular plate elemnt within the mesh.")]
		public double MinimumAngle
		{
			get
			{
				return Options.MinimumAngle;
			}
			set
			{
				Options = Options.WithMinAngle(value);
			}
		}
		[BooleanText("Yes", "No")]
		[DisplayName("Override Max Element Angle")]
		[Category("Advanced Options")]
		[Description("Should the maximum triangular element angle be overridden with a user supplied value?")]
		public bool OverrideMaxAngle
		{
			get
			{
				return Options.MaximumAngle != null;
			}
			set
			{
				// No clears the override to null. Yes always writes 135.0 passed through
				// ToRadians, replacing any angle entered earlier.
				Options = Options.WithMaxAngle(value == false ? null : (double?)135.0.ToRadians());
			}
		}

		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.SPECIFIED_RANGE, 1e-2, Math.PI)]
		[Description("The maximum angle (approximate) for an individual triangular plate elemnt within the mesh.")]
		[Category("Advanced Options")]
		[DisplayName("Max Element Angle")]
		public double MaximumAngle
		{
			get
			{
				// Falls back to the same default that switching the override on writes, so the
				// value shown matches what gets stored.
				return Options.MaximumAngle ?? 135.0.ToRadians();
			}
			set
			{
				// Writing a value makes MaximumAngle non-null, so OverrideMaxAngle then reads Yes.
				Options = Options.WithMaxAngle(value);
			}
		}


		[BooleanText("Yes", "No")]
		[Description("Override the spacing of point constraints along\r\nlines in the mesh (e.g. members or area edges).")]
		[DisplayName("Override Segment Constraint")]
		[Category("Advanced Options")]
		public bool OverrideSegmentConstraintSpacing
		{
			get
			{
				return Options.SegmentConstraintSpacing != null;
			}
			set
			{
				// Same pattern as OverrideMaxAngle, with a default of 12.0. Switching it on again
				// resets a custom spacing to 12.0.
				Options = Options.WithSegmentConstraintSpacing(value == false ? null : (double?)12.0);
			}
		}

		[Description("The maximum spacing of point constraints along lines in the mesh (e.g." +
			"members or area edges).")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[DisplayName("Segment Constraint Spacing")]
		[Category("Advanced Options")]
		public double SegmentConstraintSpacing
		{
			get
			{
				return Options.SegmentConstraintSpacing ?? 12.0;
			}
			set
			{
				// Any value written here, including 12.0, counts as an override.
				Options = Options.WithSegmentConstraintSpacing(value);
			}
		}

		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == "TriangulationAlgorithm")
				return mAlgorithmMap;

			// Properties other than TriangulationAlgorithm defer to the base class.
			return base.EnumConverter(propertyName);
		}
		public override bool Visible(string propertyName, string categoryName)
		{
			// The value fields appear only while their override switch is Yes, so they cannot be
			// edited while the option is null.
			if (propertyName == "SegmentConstraintSpacing")
				return OverrideSegmentConstraintSpacing;
			if (propertyName == "MaximumAngle")
				return OverrideMaxAngle;

			return base.Visible(propertyName, categoryName);
		}

		static UIMesherOptions()
		{
			mAlgorithmMap = new Dictionary<string, Enum>()
			{
				{"Dwyer", MesherOptions.Algorithm.Dwyer},
				{"Incremental", MesherOptions.Algorithm.Incremental},
				{"Sweep Line", MesherOptions.Algorithm.SweepLine},
			};
		}
	}
}
