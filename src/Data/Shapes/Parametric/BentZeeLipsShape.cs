/*
 * Builds a bent zee with lips. A vertical web of thickness t sits centered on x = 0; the bottom
 * flange runs right and the top flange runs left, and each ends in a lip tilted by the lip angle.
 * Bends have inside radius r and outside radius r + t. Six stored fields drive everything. Each
 * setter, including those of the derived flat lengths and FlangeWidth, rewrites a stored field and
 * calls SetupShape(false), while the constructors and Read call SetupShape(true) once every field
 * is set. ValidateDimensions returns the first failing rule or null, SetupShapeOutline draws the
 * outline, and Write and Read persist the fields between integer markers.
 */
namespace IXRARIX.Data.Shapes.Parametric
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using IXRARIX.Core.Geometry;
	using IXRARIX.Core.Interfaces;
	using IXRARIX.Core.Units;
	using IXRARIX.Core.Utility;
	using IXRARIX.Core.Utility.Reflection;

	[ShapeImage("BentZeeLipsShape.png", "BentZeeLipsShape.png")]
	[Category("Bent Parametric")]
	[DisplayName("Bent Zee w/ Lips")]
	public class BentZeeLipsShape : BaseParametricShape, IZee, ICrossSectionProperties, IAnalysisBlob
	{
		/// <summary>
		/// Overall height along y; the flange outer faces lie at y = ±mDepth/2.
		/// </summary>
		double mDepth;
		/// <summary>
		/// Overall extent along x; the lip tips reach x = ±mWidth/2.
		/// </summary>
		double mWidth;
		double mThickness;
		/// <summary>
		/// Inside bend radius; outer bends use this plus the thickness around the same centers.
		/// </summary>
		double mInsideRadius;
		/// <summary>
		/// Length of the straight part of each lip, measured along the lip.
		/// </summary>
		double mLip;
		/// <summary>
		/// In radians, since it goes straight into Math.Sin and Math.Cos and is compared with
		/// Math.PI / 2. A value of 0 makes the lip perpendicular to its flange.
		/// </summary>
		double mLipAngle;

		/// <summary>
		/// Parameters map in order to depth, width, thickness, inside radius, lip and lip angle; no
		/// validation runs here.
		/// </summary>
		public BentZeeLipsShape(double d, double b, double t, double r, double lip, double lipAngle)
			: base("Bent Zee w/ Lips")
		{
			mDepth = d;
			mWidth = b;
			mThickness = t;
			mInsideRadius = r;
			mLip = lip;
			mLipAngle = lipAngle;
			SetupShape(true);
		}
		public BentZeeLipsShape(BentZeeLipsShape toCopy)
			: base(toCopy)
		{
			mDepth = toCopy.mDepth;
			mWidth = toCopy.mWidth;
			mThickness = toCopy.mThickness;
			mInsideRadius = toCopy.mInsideRadius;
			mLip = toCopy.mLip;
			mLipAngle = toCopy.mLipAngle;

			SetupShape(true);
		}


		public override BaseParametricShape Clone()
		{
			return new BentZeeLipsShape(this);
		}
		/// <summary>
		/// The defaults are 3 x 5, t 0.25, r 0.125, and a lip of 0.75 at angle 0. These give a
		/// vertical flat length of 2.25 and a horizontal flat length of 1.875.
		/// </summary>
		public BentZeeLipsShape()
			: base("Bent Zee w/ Lips")
		{
			mDepth = 3.0;
			mWidth = 5.0;
			mThickness = 0.25;
			mInsideRadius = 0.125;
			mLip = 0.75;
			mLipAngle = 0;

			SetupShape(true);
		}

		/// <summary>
		/// Shows only depth, width and thickness; radius, lip and lip angle are not shown.
		/// </summary>
		public override string DetailedName
		{
			get
			{
				return string.Format("{0} {1} x {2} x {3}",
									 Name,
									 Unit.show(ETUnit.LENGTH_SMALL_UNIT, mDepth, ETUnitFormat.NICE_UNIT, showUnit: ETShowUnit.NO_UNIT),
									 Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWidth, ETUnitFormat.NICE_UNIT, showUnit: ETShowUnit.NO_UNIT),
									 Unit.show(ETUnit.LENGTH_SMALL_UNIT, mThickness, ETUnitFormat.NICE_UNIT, showUnit: ETShowUnit.NO_UNIT));
			}
		}

		public override double Depth
		{
			get
			{
				return mDepth;
			}
			set
			{
				mDepth = value;
				SetupShape(false);
			}
		}

		public override double Width
		{
			get
			{
				return mWidth;
			}
			set
			{
				mWidth = value;
				SetupShape(false);
			}
		}

		[DisplayName("Thickness, t")]
		[Description("Thickness of the legs, length units.")]
		[Category("Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Thickness
		{
			get
			{
				return mThickness;
			}
			set
			{
				mThickness = value;
				SetupShape(false);
			}
		}

		/// <summary>
		/// Read-only, and equal to Thickness because the whole section has one uniform thickness.
		/// </summary>
		[Category("Derived Dimensions")]
		public double WebThickness
		{
			get
			{
				return mThickness;
			}
		}

		[Category("Derived Dimensions")]
		public double FlangeThickness
		{
			get
			{
				return mThickness;
			}
		}

		[DisplayName("Inside radius, r")]
		[Description("Radius of the inside bend, length units.")]
		[Category("Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		public double InsideRadius
		{
			get
			{
				return mInsideRadius;
			}
			set
			{
				mInsideRadius = value;
				SetupShape(false);
			}
		}

		[DisplayName("Lip")]
		[Description("Length of the straight portion of the lip, length units.")]
		[Category("Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Lip
		{
			get
			{
				return mLip;
			}
			set
			{
				mLip = value;
				SetupShape(false);
			}
		}

		[DisplayName("Lip angle")]
		[Description("Angle measured between the web and the lip, angle units.")]
		[Category("Dimensions")]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		public double LipAngle
		{
			get
			{
				return mLipAngle;
			}
			set
			{
				mLipAngle = value;
				SetupShape(false);
			}
		}


		/// <summary>
		/// With the defaults, 3 - 2 * 0.375 = 2.25. The setter keeps t and r and rewrites depth, so
		/// setting 2 gives a depth of 2.75.
		/// </summary>
		[DisplayName("Flat leg height, h")]
		[Description("Vertical distance inside the two rounded edges, length units.")]
		[Category("Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double VerticalFlatLength
		{
			get
			{
				return mDepth - 2 * (mThickness + mInsideRadius);
			}
			set
			{
				mDepth = value + 2 * (mThickness + mInsideRadius);
				SetupShape(false);
			}
		}

		/// <summary>
		/// Equals xOuterBendEnd - xWeb in SetupShapeOutline, the length of the straight bottom face
		/// between the web bend and the lip bend. With the defaults, 2.125 - 0.25 = 1.875. The
		/// setter inverts this and changes only the width.
		/// </summary>
		[DisplayName("Flat leg width, w")]
		[Description("Horizontal distance inside the two rounded edges, length units.")]
		[Category("Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double HorizontalFlatLength
		{
			get
			{
				return mWidth / 2 - mLip * Math.Sin(mLipAngle) - 0.5 * mThickness - mInsideRadius - (mThickness + mInsideRadius) * Math.Cos(mLipAngle);
			}
			set
			{
				mWidth = 2 * (value + mLip * Math.Sin(mLipAngle) + 0.5 * mThickness + mInsideRadius + (mThickness + mInsideRadius) * Math.Cos(mLipAngle));
				SetupShape(false);
			}
		}

		/// <summary>
		/// Runs from the lip tip at x = b/2 to the far web face at x = -t/2. With the defaults, (5
		/// + 0.25) / 2 = 2.625; the setter solves for the width, b = 2 * value - t.
		/// </summary>
		public double FlangeWidth
		{
			get
			{
				return (mWidth + mThickness) / 2;
			}
			set
			{
				mWidth = 2 * value - mThickness;
				SetupShape(false);
			}
		}

		/// <summary>
		/// Equals the distance from a flange outer face to where the web's flat face begins, which
		/// is yWebFace in the outline. With the defaults this is 0.375.
		/// </summary>
		public double Kdes
		{
			get
			{
				return mThickness + mInsideRadius;
			}
		}

		/// <summary>
		/// Passes construction to the base helper as a lambda, so the constructor runs inside that
		/// helper's Return wrapper.
		/// </summary>
		public static Return<BentZeeLipsShape> TryConstruct(double d, double b, double t, double r, double lip, double lipAngle)
		{
			return TryConstruct(() => new BentZeeLipsShape(d, b, t, r, lip, lipAngle));
		}

		public override string ValidateDimensions()
		{
			if (mDepth <= minDimension)
				return "Depth must be a positive number";

			if (mWidth <= minDimension)
				return "Width must be a positive number";

			if (mThickness <= minDimension)
				return "Thickness must be a positive number";

			// Compared with 0, so a zero inside radius passes.
			if (mInsideRadius < 0)
				return "Inside Radius cannot be negative";

			// After the lip check, the lip angle must be below Math.PI / 2; negative angles are
			// not tested here. The depth rule keeps VerticalFlatLength at least minDimension. The
			// width rule rearranges to HorizontalFlatLength >= minDimension, which for the
			// defaults needs b >= 1.25 + 2 * minDimension.
			if (mLip <= minDimension)
				return "Lip cannot be zero.";

			else if (mLipAngle >= Math.PI / 2)
				return "Lip angle must be acute.";

			else if (mDepth < 2 * (mThickness + mInsideRadius) + minDimension)
				return "Depth must be greater than 2 * thickness + 2 * radius";

			else if (mWidth < mThickness + 2 * (mInsideRadius + minDimension + mLip * Math.Sin(mLipAngle) + (mThickness + mInsideRadius) * Math.Cos(mLipAngle)))
				return "Flat leg width, w, must be greater than zero ";

			return null;
		}

		/// <summary>
		/// Appends 20 edges as one closed loop. The loop starts at pA on the bottom outer face,
		/// goes round the right lip and the inner faces, up the web, and then repeats the reflected
		/// path before closing back at pA.
		/// </summary>
		protected override void SetupShapeOutline()
		{

			mOutline2 = null;
			mHole = null;

			double d = mDepth;
			double b = mWidth;
			double t = mThickness;
			double r = mInsideRadius;
			double lip = mLip;
			double lipAngle = mLipAngle;

			//Values for the right hand half of the shape; the left hand half is its point reflection
			double xWeb = t / 2 + r;
			double yBottom = -d / 2;
			// This is the x of the lip bend's center. It subtracts the lip's horizontal reach
			// lip·sin(angle) and the outer radius's reach (r + t)·cos(angle), so that the lip tip
			// lands exactly at x = b/2.
			double xOuterBendEnd = b / 2 - lip * Math.Sin(lipAngle) - (r + t) * Math.Cos(lipAngle);
			double yOuterBendEnd = yBottom;
			double xLipOuterStart = b / 2 - lip * Math.Sin(lipAngle);
			// Puts pC at radius r + t from the bend center, at angle -lipAngle. There the outer
			// arc's tangent matches the lip direction (sin, cos) of the angle, so the lip leaves
			// the bend smoothly.
			double yLipOuterStart = yOuterBendEnd + r + t - (r + t) * Math.Sin(lipAngle);
			double xLipTip = b / 2;
			double yLipTip = yLipOuterStart + lip * Math.Cos(lipAngle);
			// The inner tip is offset by t perpendicular to the lip, which is (-t·cos, t·sin) of
			// the angle.
			double xLipTipInner = xLipTip - t * Math.Cos(lipAngle);
			double yLipTipInner = yLipTip + t * Math.Sin(lipAngle);
			double xLipInnerStart = xLipTipInner - lip * Math.Sin(lipAngle);
			double yLipInnerStart = yLipTipInner - lip * Math.Cos(lipAngle);
			// Stepping back r·cos(angle) from pD returns to the center's x. pE therefore lies
			// directly below the center, at the flange inner face y = -d/2 + t.
			double xFlangeInnerEnd = xLipInnerStart - r * Math.Cos(lipAngle);
			double yFlangeInner = yOuterBendEnd + t;
			double xWebBendStart = xWeb;
			double yWebBendStart = yBottom + t;
			double xWebFace = t / 2;
			double yWebFace = -d / 2 + t + r;

			//Line and Arc set up
			var pA = new Point3D(xWeb, yBottom);
			var pB = new Point3D(xOuterBendEnd, yOuterBendEnd);
			var pC = new Point3D(xLipOuterStart, yLipOuterStart);
			var pD = new Point3D(xLipInnerStart, yLipInnerStart);
			var pE = new Point3D(xFlangeInnerEnd, yFlangeInner);
			var pF = new Point3D(xWebBendStart, yWebBendStart);
			var pG = new Point3D(xWebFace, yWebFace);
			var pH = new Point3D(xWebFace, -yWebFace);
			var pI = new Point3D(-xWeb, -yBottom);
			var pJ = new Point3D(-xOuterBendEnd, -yOuterBendEnd);
			var pK = new Point3D(-xLipOuterStart, -yLipOuterStart);
			var pL = new Point3D(-xLipInnerStart, -yLipInnerStart);
			var pM = new Point3D(-xFlangeInnerEnd, -yFlangeInner);
			var pN = new Point3D(-xWebBendStart, -yWebBendStart);
			var pO = new Point3D(-xWebFace, -yWebFace);
			var pP = new Point3D(-xWebFace, yWebFace);
			// Each center is shared by an inside arc of radius r and an outside arc of radius r +
			// t. The two left-hand centers are the right-hand ones with both coordinates negated.
			var pWebCenterRHS = new Point3D(xWeb, yWebFace);
			var pFlangeCenterRHS = new Point3D(xOuterBendEnd, yWebFace);
			var pWebCenterLHS = new Point3D(-xWeb, -yWebFace);
			var pFlangeCenterLHS = new Point3D(-xOuterBendEnd, -yWebFace);

			AddStraightEdge(xWeb, yBottom, xOuterBendEnd, yOuterBendEnd, mOutline, false);
			AddCurvedEdge(pB, pC, pFlangeCenterRHS, Sweep.CounterClockwise, mOutline, false);
			AddStraightEdge(xLipOuterStart, yLipOuterStart, xLipTip, yLipTip, mOutline, false);
			AddStraightEdge(xLipTip, yLipTip, xLipTipInner, yLipTipInner, mOutline, false);
			AddStraightEdge(xLipTipInner, yLipTipInner, xLipInnerStart, yLipInnerStart, mOutline, false);
			AddCurvedEdge(pD, pE, pFlangeCenterRHS, Sweep.Clockwise, mOutline, true);
			AddStraightEdge(xFlangeInnerEnd, yFlangeInner, xWebBendStart, yWebBendStart, mOutline, false);
			AddCurvedEdge(pF, pG, pWebCenterRHS, Sweep.Clockwise, mOutline, true);
			// This inner web face has the length VerticalFlatLength and ends where the top outer
			// bend begins.
			AddStraightEdge(xWebFace, yWebFace, xWebFace, -yWebFace, mOutline, false);
			AddCurvedEdge(pH, pI, pWebCenterLHS, Sweep.CounterClockwise, mOutline, false);
			AddStraightEdge(-xWeb, -yBottom, -xOuterBendEnd, -yOuterBendEnd, mOutline, false);
			AddCurvedEdge(pJ, pK, pFlangeCenterLHS, Sweep.CounterClockwise, mOutline, false);
			AddStraightEdge(-xLipOuterStart, -yLipOuterStart, -xLipTip, -yLipTip, mOutline, false);
			AddStraightEdge(-xLipTip, -yLipTip, -xLipTipInner, -yLipTipInner, mOutline, false);
			AddStraightEdge(-xLipTipInner, -yLipTipInner, -xLipInnerStart, -yLipInnerStart, mOutline, false);
			AddCurvedEdge(pL, pM, pFlangeCenterLHS, Sweep.Clockwise, mOutline, true);
			AddStraightEdge(-xFlangeInnerEnd, -yFlangeInner, -xWebBendStart, -yWebBendStart, mOutline, false);
			AddCurvedEdge(pN, pO, pWebCenterLHS, Sweep.Clockwise, mOutline, true);
			AddStraightEdge(-xWebFace, -yWebFace, -xWebFace, yWebFace, mOutline, false);
			// This outer bend around the right-hand web center closes the loop at pA.
			AddCurvedEdge(pP, pA, pWebCenterRHS, Sweep.CounterClockwise, mOutline, false);
		}

		/// <summary>
		/// Section properties come from the shared shape-calculator routine; this class holds no
		/// closed-form formulas.
		/// </summary>
		protected override void CalculateProperties()
		{
			CalculatePropertiesUsingShapeCalculator();
		}

		/// <summary>
		/// The field order here is the file format. The same marker is written before and after so
		/// that Read can check both ends.
		/// </summary>
		public override void Write(BinaryWriter stream)
		{
			stream.Write(2021_01_25);

			base.Write(stream);

			stream.Write(mDepth);
			stream.Write(mWidth);
			stream.Write(mThickness);
			stream.Write(mInsideRadius);
			stream.Write(mLip);
			stream.Write(mLipAngle);
			stream.Write(2021_01_25);
		}

		/// <summary>
		/// Checks the leading marker under the tag "Bent Zee Lips" and reads the fields in Write's
		/// order. SetupShape(true) runs only once all six fields are loaded and the trailing marker
		/// has been checked.
		/// </summary>
		public override void Read(BinaryReader stream)
		{
			int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "Bent Zee Lips", 2021_01_25);

			base.Read(stream);

			mDepth = stream.ReadDouble();
			mWidth = stream.ReadDouble();
			mThickness = stream.ReadDouble();
			mInsideRadius = stream.ReadDouble();
			mLip = stream.ReadDouble();
			mLipAngle = stream.ReadDouble();
			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
			SetupShape(true);
		}

		/// <summary>
		/// Requires the base comparison to pass, the other shape to be a BentZeeLipsShape, and all
		/// six fields to match through DoubleUtility.Equals; any other type returns false.
		/// </summary>
		public override bool IsSameShape(BaseParametricShape shape)
		{
			if (!base.IsSameShape(shape))
				return false;

			var other = shape as BentZeeLipsShape;
			if (other == null)
				return false;

			if (!DoubleUtility.Equals(mDepth, other.mDepth))
				return false;

			if (!DoubleUtility.Equals(mWidth, other.mWidth))
				return false;

			if (!DoubleUtility.Equals(mThickness, other.mThickness))
				return false;

			if (!DoubleUtility.Equals(mInsideRadius, other.mInsideRadius))
				return false;

			if (!DoubleUtility.Equals(mLip, other.mLip))
				return false;

			if (!DoubleUtility.Equals(mLipAngle, other.mLipAngle))
				return false;

			return true;
		}
	}
}
