/*
 * Builds a bent hat cross-section from five stored dimensions: depth, width, opening, thickness
 * and fillet radius. Each dimension setter, including Lip (which rewrites the opening), stores its
 * value and calls SetupShape(false). The constructors and Read assign every field first and then
 * call SetupShape(true). ValidateDimensions returns the first rule that fails as a message, or
 * null, and its rules follow the edges that SetupShapeOutline draws. Write and Read keep the
 * fields between matching integer markers.
 */
namespace IXRARIX.Data.Shapes.Parametric
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using IXRARIX.Core.Geometry;
	using IXRARIX.Core.Units;
	using IXRARIX.Core.Utility;
	using IXRARIX.Core.Utility.Reflection;


	[Category("Bent Parametric")]
	[DisplayName("Bent Hat")]
	[ShapeImage("BentHatShape.png", "BentHatShape.png")]
	public class BentHatShape : BaseParametricShape
	{
		/// <summary>
		/// Overall extent along y: the outline's end faces lie at y = -mDepth/2 and y = mDepth/2.
		/// </summary>
		double mDepth;
		/// <summary>
		/// Overall extent along x: the outline spans x from -mWidth/2 to mWidth/2.
		/// </summary>
		double mWidth;
		/// <summary>
		/// Clear distance between the inside faces drawn at y = -mOpening/2 and y = mOpening/2.
		/// </summary>
		double mOpening;
		/// <summary>
		/// One thickness is used for every leg and bend.
		/// </summary>
		double mThickness;
		/// <summary>
		/// Inside bend radius r; each outer bend uses r + t around the same center.
		/// </summary>
		double mFillet;

		/// <summary>
		/// Parameters map in order to depth, width, opening, thickness and fillet; nothing is
		/// validated here, so use TryConstruct when the values may be invalid.
		/// </summary>
		public BentHatShape(double d, double b, double h, double t, double r)
			: base("Bent Hat")
		{
			mDepth = d;
			mWidth = b;
			mOpening = h;
			mThickness = t;
			mFillet = r;
			SetupShape(true);
		}
		/// <summary>
		/// Copies all five fields before SetupShape(true), so the copy's outline is built from its
		/// own values.
		/// </summary>
		public BentHatShape(BentHatShape toCopy)
			: base(toCopy)
		{
			mDepth = toCopy.mDepth;
			mWidth = toCopy.mWidth;
			mOpening = toCopy.mOpening;
			mThickness = toCopy.mThickness;
			mFillet = toCopy.mFillet;

			SetupShape(true);
		}
		public override BaseParametricShape Clone()
		{
			return new BentHatShape(this);
		}

		/// <summary>
		/// The defaults are 5 x 2 x 2 x 0.25 with a 0.125 fillet, and they pass ValidateDimensions:
		/// Lip 1.5 &gt;= 0.375, width 2 &gt;= 0.75 and opening 2 &gt; 0.25.
		/// </summary>
		public BentHatShape()
			: base("Bent Hat")
		{
			mDepth = 5.0;
			mWidth = 2.0;
			mOpening = 2.0;
			mThickness = 0.25;
			mFillet = 0.125;
			SetupShape(true);
		}

		/// <summary>
		/// Shows depth, width, opening and thickness without unit suffixes; the fillet is left out,
		/// so shapes that differ only in fillet get the same name.
		/// </summary>
		public override string DetailedName
		{
			get
			{
				return string.Format("{0} {1} x {2} x {3} x {4}",
									 Name,
									 Unit.show(ETUnit.LENGTH_SMALL_UNIT, mDepth, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT),
									 Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWidth, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT),
									 Unit.show(ETUnit.LENGTH_SMALL_UNIT, Opening, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT),
									 Unit.show(ETUnit.LENGTH_SMALL_UNIT, mThickness, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT));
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

		[DisplayName("Opening, h")]
		[Category("Dimensions")]
		[Description("Distance between two inside edges of the opening in the bent hat shape, length units.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Opening
		{
			get
			{
				return mOpening;
			}
			set
			{
				mOpening = value;
				SetupShape(false);
			}
		}

		[DisplayName("Thickness, t")]
		[Description("Thickness of the bent hat shape, length units.")]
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

		[DisplayName("Fillet, r")]
		[Description("Fillet radius for the corners of the bent hat shape, length units.")]
		[Category("Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		public double Fillet
		{
			get
			{
				return mFillet;
			}
			set
			{
				mFillet = value;
				SetupShape(false);
			}
		}

		/// <summary>
		/// Derived rather than stored: the material between the outer edge at -d/2 and the opening
		/// face at -h/2. With depth 5 and opening 2, Lip = 1.5.
		/// </summary>
		[DisplayName("Lip")]
		[Description("Distance from the extreme edge of hat to the inside face of the opening in y direction, length units.")]
		[Category("Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Lip
		{
			get
			{
				return (mDepth - mOpening) / 2;
			}
			set
			{
				// Depth stays fixed and the opening absorbs the change, so setting Lip to 1 on a
				// depth of 5 makes the opening 3.
				mOpening = mDepth - (2 * value);
				SetupShape(false);
			}
		}

		/// <summary>
		/// Passes construction to the base helper as a lambda, so the constructor runs inside that
		/// helper's Return wrapper.
		/// </summary>
		public static Return<BentHatShape> TryConstruct(double d, double b, double h, double t, double r)
		{
			return TryConstruct(() => new BentHatShape(d, b, h, t, r));
		}

		public override string ValidateDimensions()
		{
			if (mDepth <= minDimension)
				return "Depth must be positive";

			if (mWidth <= minDimension)
				return "Width must be positive";

			if (mThickness <= minDimension)
				return "Thickness must be positive";

			// Compared with 0 rather than minDimension, so a zero fillet passes.
			if (mFillet < 0)
				return "Fillet radius cannot be negative.";

			// The later checks keep the outline's straight edges at positive length. Lip > t + r
			// keeps the edge at x = b/2 running from -d/2 to -h/2 - t - r. Width > 2t + 2r keeps
			// the edges at y = ±h/2 between x = -b/2 + t + r and b/2 - t - r. Opening > 2r keeps
			// the inner edge between y = -h/2 + r and h/2 - r.
			if (mOpening <= minDimension)
				return "Opening dimension must be positive";

			else if (Lip < mThickness + mFillet + minDimension)
				return "Lip must be greater than thickness + fillet";

			else if (mWidth < 2 * mThickness + (2 * mFillet) + minDimension)
				return "Width must be greater than 2 * thickness + 2 * fillet";

			else if (mOpening <= 2 * mFillet)
				return "Opening must be greater than 2 * radius";

			// Null means every rule passed.
			return null;
		}
		/// <summary>
		/// Appends 20 edges to mOutline as one closed loop. The loop starts and ends at (b/2 - t,
		/// -d/2), runs out along the outer faces, then returns along the inner faces.
		/// </summary>
		protected override void SetupShapeOutline()
		{
			// The section has only this single outline: no second outline and no hole.
			mOutline2 = null;
			mHole = null;

			//setting temp values
			double d = mDepth;
			double b = mWidth;
			double h = mOpening;
			double t = mThickness;
			double r = mFillet;
			double lip = Lip;


			//Drawing out a hat section
			double tempY1 = b / 2 - t;
			double tempY2 = -h / 2 - t - r;
			AddStraightEdge(tempY1, -d / 2, b / 2, -d / 2, mOutline, false);
			AddStraightEdge(b / 2, -d / 2, b / 2, tempY2, mOutline, false);

			// With the defaults (d 5, b 2, h 2, t 0.25, r 0.125), tempY3 = 0.625 and tempXN2 =
			// -0.625 are the x of the bend centers, and tempYN2 = -0.75 is the inner face at x =
			// -b/2 + t.
			double tempY3 = tempY1 - r;
			double tempXN2 = -b / 2 + t + r;
			double tempYN2 = tempXN2 - r;
			double tempYN3 = -h / 2;
			double tempYN4 = -h / 2 + r;
			double tempYN42 = h / 2 - r;
			double tempYN52 = h / 2;
			double tempYN62 = h / 2 + t + r;
			double tempYN73 = h / 2 + t;
			double tempYNa = -h / 2 - t;

			// Each curved edge takes start, end and center points. The centers pC, pF, pI and pL
			// are each shared by an arc of radius r and an arc of radius r + t.
			var pA = new Point3D(b / 2, tempY2);
			var pB = new Point3D(tempY3, tempYN3);
			var pC = new Point3D(tempY3, tempY2);
			var pD = new Point3D(tempXN2, tempYN3);
			var pE = new Point3D(tempYN2, tempYN4);
			var pF = new Point3D(tempXN2, tempYN4);
			var pG = new Point3D(tempYN2, tempYN42);
			var pH = new Point3D(tempXN2, tempYN52);
			var pI = new Point3D(tempXN2, tempYN42);
			var pJ = new Point3D(tempY3, tempYN52);
			var pK = new Point3D(b / 2, tempYN62);
			var pL = new Point3D(tempY3, tempYN62);
			var pM = new Point3D(tempY1, tempYN62);
			var pN = new Point3D(tempY3, tempYN73);
			var pO = new Point3D(tempXN2, tempYN73);
			var pP = new Point3D(-b / 2, tempYN42);
			var pQ = new Point3D(-b / 2, tempYN4);
			var pR = new Point3D(tempXN2, tempYNa);
			var pS = new Point3D(tempY3, tempYNa);
			var pT = new Point3D(tempY1, tempY2);
			//Arc and Straight lines insertion
			AddCurvedEdge(pA, pB, pC, Sweep.CounterClockwise, mOutline, false);
			AddStraightEdge(pB, pD, mOutline, false);
			AddCurvedEdge(pD, pE, pF, Sweep.Clockwise, mOutline, true);
			AddStraightEdge(pE, pG, mOutline, false);
			AddCurvedEdge(pG, pH, pI, Sweep.Clockwise, mOutline, true);
			AddStraightEdge(pH, pJ, mOutline, false);
			AddCurvedEdge(pJ, pK, pL, Sweep.CounterClockwise, mOutline, false);
			// These three edges mirror the first two at the +y end: up x = b/2 to d/2, across the
			// end face, and back down the inner face to tempYN62.
			AddStraightEdge(b / 2, tempYN62, b / 2, d / 2, mOutline, false);
			AddStraightEdge(b / 2, d / 2, tempY1, d / 2, mOutline, false);
			AddStraightEdge(tempY1, d / 2, tempY1, tempYN62, mOutline, false);
			// From here the loop retraces the bends in reverse order on their other radius,
			// swapping inner and outer.
			AddCurvedEdge(pM, pN, pL, Sweep.Clockwise, mOutline, true);
			AddStraightEdge(pN, pO, mOutline, false);
			AddCurvedEdge(pO, pP, pI, Sweep.CounterClockwise, mOutline, false);
			AddStraightEdge(pP, pQ, mOutline, false);
			AddCurvedEdge(pQ, pR, pF, Sweep.CounterClockwise, mOutline, false);
			AddStraightEdge(pR, pS, mOutline, false);
			AddCurvedEdge(pS, pT, pC, Sweep.Clockwise, mOutline, true);
			// Closes the loop at the starting point (tempY1, -d/2).
			AddStraightEdge(tempY1, tempY2, tempY1, -d / 2, mOutline, false);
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
			stream.Write(2014_09_23);

			base.Write(stream);

			stream.Write(mDepth);
			stream.Write(mWidth);
			stream.Write(mOpening);
			stream.Write(mThickness);
			stream.Write(mFillet);

			stream.Write(2014_09_23);
		}

		/// <summary>
		/// Fields must be read in Write's order. SetupShape(true) runs only after all five are
		/// loaded, and the trailing marker has been checked.
		/// </summary>
		public override void Read(BinaryReader stream)
		{
			int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "Bent Hat", 2014_09_23);

			base.Read(stream);

			mDepth = stream.ReadDouble();
			mWidth = stream.ReadDouble();
			mOpening = stream.ReadDouble();
			mThickness = stream.ReadDouble();
			mFillet = stream.ReadDouble();
			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
			SetupShape(true);
		}


		/// <summary>
		/// Requires the base comparison to pass, the other shape to be a BentHatShape, and all five
		/// fields to match through DoubleUtility.Equals; the fields are checked in the order they
		/// are stored.
		/// </summary>
		public override bool IsSameShape(BaseParametricShape shape)
		{
			if (!base.IsSameShape(shape))
				return false;

			// The as cast gives null for any other shape type, and that case returns false.
			var other = shape as BentHatShape;
			if (other == null)
				return false;

			if (!DoubleUtility.Equals(mDepth, other.mDepth))
				return false;

			if (!DoubleUtility.Equals(mWidth, other.mWidth))
				return false;

			if (!DoubleUtility.Equals(mOpening, other.mOpening))
				return false;

			if (!DoubleUtility.Equals(mThickness, other.mThickness))
				return false;

			if (!DoubleUtility.Equals(mFillet, other.mFillet))
				return false;

			return true;
		}
	}
}
