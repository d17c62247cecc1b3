/*
 * Models a bent angle made of a vertical leg of outside height Depth and a horizontal leg of
 * outside width Width, each ending in a lip: the top of the vertical leg turns right, and the
 * right end of the horizontal leg turns up. Every constructor, every setter and Read first store
 * the dimensions in the private fields and then call SetupShape, so the outline and properties are
 * always rebuilt from those fields. ValidateDimensions states the limits that SetupShapeOutline
 * relies on to trace one closed profile, and section properties come from the generic shape
 * calculator. Write and Read keep the five dimensions in one fixed order between matching check
 * numbers.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Shapes.Parametric.ParametricCalculators;
using System;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.Data.Shapes.Parametric
{
    [DisplayName("Bent Angle w/ Lips")]
    [Category("Bent Parametric")]
    [ShapeImage("BentAngleLipsShape.png", "BentAngleLipsShape.png")]
    public class BentAngleLipsShape : BaseParametricShape
    {
        /// <summary>
        /// All dimensions are in small length units: mDepth is the outside height of the vertical
        /// leg, mWidth is the outside width of the horizontal leg, and mLip runs from the outside
        /// edge of the angle to the lip tip.
        /// </summary>
        private double mDepth;
        private double mWidth;
        private double mThickness;
        private double mInsideRadius;
        private double mLip;

        public BentAngleLipsShape(double verticalLeg, double horizontalLeg, double thickness, double insideRadius, double lip)
            : base ("Bent Angle w/ Lips")
        {
            mDepth = verticalLeg;
            mWidth = horizontalLeg;
            mThickness = thickness;
            mInsideRadius = insideRadius;
            mLip = lip;

            // SetupShape runs only after all five fields are set, because the outline reads every
            // one of them.
            SetupShape(true);
        }

        /// <summary>
        /// Copies the five dimensions from toCopy, then rebuilds the outline and properties of this
        /// instance from them.
        /// </summary>
        public BentAngleLipsShape(BentAngleLipsShape toCopy)
            :base(toCopy)
        {
            mDepth = toCopy.mDepth;
            mWidth = toCopy.mWidth;
            mThickness = toCopy.mThickness;
            mInsideRadius = toCopy.mInsideRadius;
            mLip = toCopy.mLip;

            SetupShape(true);
        }


        /// <summary>
        /// These defaults pass ValidateDimensions: the lip 1.25 exceeds r + t = 0.5, the radius
        /// 0.25 is below 4.5/2 - 0.25 - 0.002, and depth minus thickness, 4.25, exceeds the lip.
        /// </summary>
        public BentAngleLipsShape()
            : base("Bent Angle w/ Lips")
        {
            mDepth = 4.5;
            mWidth = 4.5;
            mThickness = .25;
            mInsideRadius = .25;
            mLip = 1.25;

            SetupShape(true);
        }

        /// <summary>
        /// Wraps the five-argument constructor in a lambda so that the base TryConstruct helper
        /// runs the construction and reports the outcome as a Return.
        /// </summary>
        public static Return<BentAngleLipsShape> TryConstruct(double verticalLeg, double horizontalLeg, double thickness, double insideRadius, double lip)
        {
            return TryConstruct(() => new BentAngleLipsShape(verticalLeg, horizontalLeg, thickness, insideRadius, lip));
        }
        public override BaseParametricShape Clone()
        {
            return new BentAngleLipsShape(this);
        }

        /// <summary>
        /// Shows only depth x width x thickness, in small length units with no unit label, so two
        /// shapes that differ only in inside radius or lip get the same DetailedName.
        /// </summary>
        public override string DetailedName
        {
            get
            {
                return (string.Format("{0} {1} x {2} x {3}", Name, Unit.show(ETUnit.LENGTH_SMALL_UNIT, mDepth, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                        Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWidth, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                        Unit.show(ETUnit.LENGTH_SMALL_UNIT, mThickness, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)));
            }
        }

        /// <summary>
        /// Each setter stores its value and rebuilds through SetupShape, so changing several
        /// dimensions rebuilds the shape once per property.
        /// </summary>
        public override double Depth
        {
            get
            {
                return mDepth;
            }
            set
            {
                mDepth = value;
                SetupShape();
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
                SetupShape();
            }
        }

        [Description("Thickness of the legs, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Thickness")]
        [Category("Dimensions")]
        [Abbreviation("t")]
        public double Thickness
        {
            get
            {
                return mThickness;
            }
            set
            {
                mThickness = value;
                SetupShape();
            }
        }

        [Category("Dimensions")]
        [DisplayName("Inside radius, r")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Radius of the inside bend, length units.")]
        public double InsideRadius
        {
            get
            {
                return mInsideRadius;
            }
            set
            {
                mInsideRadius = value;
                SetupShape();
            }
        }

        [Description("Distance from outside edge of angle to tip, length units.")]
        [DisplayName("Lip")]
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
                SetupShape();
            }
        }


        /// <summary>
        /// Depth minus the two bends of radius t + r at the ends of the vertical leg; with the
        /// defaults, 4.5 - 2 * 0.5 = 3.5.
        /// </summary>
        [Description("Vertical distance inside the two rounded edges, length units.")]
        [DisplayName("Flat leg height, h")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Dimensions")]
        public double VerticalFlatLength
        {
            get
            {
                return mDepth - 2 * (mThickness + mInsideRadius);
            }
            // Thickness and radius stay fixed and only mDepth changes: setting 3.0 with t = r =
            // 0.25 gives a depth of 4.0.
            set
            {
                mDepth = value + 2 * (mThickness + mInsideRadius);
                SetupShape();
            }
        }

        [Description("Horizontal distance inside the two rounded edges, length units.")]
        [Category("Dimensions")]
        [DisplayName("Flat leg width, w")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double HorizontalFlatLength
        {
            get
            {
                return mWidth - 2 * (mThickness + mInsideRadius);
            }
            // This is the inverse of the getter, applied to mWidth in the same way as
            // VerticalFlatLength does for mDepth.
            set
            {
                mWidth = value + 2 * (mThickness + mInsideRadius);
                SetupShape();
            }
        }

        /// <summary>
        /// Equals the outer bend radius t + r; with the defaults it is 0.5.
        /// </summary>
        [DisplayName("kdes")]
        [Category("Derived Dimensions")]
        [Description("Design distance from the bottom surface of the horizontal leg to the intersection of the vertical leg and center fillet, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Kdes
        {
            get
            {
                return (mThickness + mInsideRadius);
            }
        }

        /// <summary>
        /// Returns the message of the first rule that fails, or null when all pass; positivity is
        /// tested before the relational limits, so those limits always see positive sizes.
        /// </summary>
        public override string ValidateDimensions()
        {

            if (mDepth <= minDimension) return "Depth must be positive.";
            if (mWidth <= minDimension) return "Width must be positive.";
            if (mThickness <= minDimension) return "Thickness must be positive.";
            if (mInsideRadius < 0) return "Radius cannot be negative.";

            // The lip must reach past the bend so that the straight lip segment from y3 to y4 has
            // positive length; with r = t = 0.25, a lip of 0.5 fails and 1.25 passes.
            if (mLip <= mInsideRadius + mThickness + minDimension) return "Lip must be greater than radius + thickness.";

            // Allow a small tolerance for round off in dimensions read from files
            if (mInsideRadius >= mWidth / 2 - mThickness - .002) return "Wdth must be greater than 2 * radius + 2 * thickness";
            if (mInsideRadius >= mDepth / 2 - mThickness - .002) return "Depth must be greater than 2 * radius + 2 * thickness";

            // The right lip's tip at -D/2 + lip must stay below the inside face of the top lip at
            // D/2 - t; the next check keeps the top lip's tip left of the inside face of the right
            // lip in the same way.
            if (mDepth - mThickness <= mLip) return "Depth - thickness must be greater than lip.";
            if (mWidth - mThickness <= mLip) return "Width - thickness must be greater than lip.";


            return null;
        }

        /// <summary>
        /// Walks the profile from the bottom outside face to the right, up and around the right
        /// lip, back along the inside faces, around the top lip, and down the outside of the
        /// vertical leg, ending where it began. The box W x D is centered on the origin.
        /// </summary>
        protected override void SetupShapeOutline()
        {
            mOutline2 = null;
            mHole = null;

            // The bottom outside flat runs between x1 and x2, inset t + r from each side where the
            // outer bend arcs begin.
            double x1 = -mWidth / 2 + mThickness + mInsideRadius;
            double y1 = -mDepth / 2;

            double x2 = mWidth / 2 - mThickness - mInsideRadius;
            double y2 = y1;

            double x3 = mWidth / 2;
            double y3 = y1 + mThickness + mInsideRadius;

            double x4 = x3;
            double y4 = y1 + mLip;

            double x5 = x4 - mThickness;
            double y5 = y4;

            double x6 = x5;
            double y6 = y3;

            double x7 = x2;
            double y7 = -mDepth / 2 + mThickness;

            double x8 = x1;
            double y8 = y7;

            // The left-leg and top coordinates mirror the right-leg and bottom ones through the
            // origin, because the box is centered.
            double x9 = -x6;
            double y9 = y6;

            double x10 = x9;
            double y10 = -y9;

            double x11 = x8;
            double y11 = -y8;

            // x12 is the tip of the top lip, measured from the left outside edge.
            double x12 = -mWidth / 2 + mLip;
            double y12 = mDepth / 2 - mThickness;

            double x13 = x12;
            double y13 = -y1;

            double x14 = x1;
            double y14 = -y1;

            double x15 = -mWidth / 2;
            double y15 = -y9;

            double x16 = x15;
            double y16 = y3;

            // p3, p8 and p11 are the centers of the bottom-right, bottom-left and top-left bends.
            // Each center serves both the outer arc (radius t + r) and the inner arc (radius r) of
            // its bend.
            Point3D p1 = new Point3D(x2, y2);
            Point3D p2 = new Point3D(x3, y3);
            Point3D p3 = new Point3D(x2, y3);
            Point3D p4 = new Point3D(x6, y6);

            Point3D p5 = new Point3D(x7, y7);
            Point3D p6 = new Point3D(x8, y8);
            Point3D p7 = new Point3D(x9, y9);
            Point3D p8 = new Point3D(x8, y9);

            Point3D p9 = new Point3D(x10, y10);
            Point3D p10 = new Point3D(x11, y11);
            Point3D p11 = new Point3D(x11, y10);

            Point3D p12 = new Point3D(x14, y14);
            Point3D p13 = new Point3D(x15, y15);
            Point3D p14 = new Point3D(x16, y16);
            Point3D p15 = new Point3D(x1, y1);

            // Start at the left end of the bottom line
            AddStraightEdge(x1, y1, x2, y2, mOutline);

            AddCurvedEdge(p1, p2, p3, Sweep.CounterClockwise, mOutline);
            AddStraightEdge(x3, y3, x4, y4, mOutline);
            AddStraightEdge(x4, y4, x5, y5, mOutline);
            AddStraightEdge(x5, y5, x6, y6, mOutline);
            // The inner arcs are traversed clockwise because the path runs along the inside faces
            // in reverse.
            AddCurvedEdge(p4, p5, p3, Sweep.Clockwise, mOutline, true);

            AddStraightEdge(x7, y7, x8, y8, mOutline);

            AddCurvedEdge(p6, p7, p8, Sweep.Clockwise, mOutline, true);

            AddStraightEdge(x9, y9, x10, y10, mOutline);

            AddCurvedEdge(p9, p10, p11, Sweep.Clockwise, mOutline, true);

            // The top lip runs along the inside face to the tip, rises by the thickness, and then
            // returns left along the outside top.
            AddStraightEdge(x11, y11, x12, y12, mOutline);
            AddStraightEdge(x12, y12, x13, y13, mOutline);

            AddStraightEdge(x13, y13, x14, y14, mOutline);

            AddCurvedEdge(p12, p13, p11, Sweep.CounterClockwise, mOutline);

            AddStraightEdge(x15, y15, x16, y16, mOutline);

            // The last outer arc ends at (x1, y1), which closes the loop.
            AddCurvedEdge(p14, p15, p8, Sweep.CounterClockwise, mOutline);
        }

        protected override void CalculateProperties()
        {
            CalculatePropertiesUsingShapeCalculator();
        }

        /// <summary>
        /// Writes the marker integer, the base data, the five doubles, and then the same marker
        /// again; Read expects exactly this order.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20140923);
            base.Write(stream);

            stream.Write(mDepth);
            stream.Write(mWidth);
            stream.Write(mThickness);
            stream.Write(mInsideRadius);
            stream.Write(mLip);

            stream.Write(20140923);
        }

        public override void Read(BinaryReader stream)
        {
            // CheckVersion checks the leading marker under the name BentAngleLips, and
            // DoubleCheckVersion checks the trailing one, so any change to the fields must be made
            // in Write and Read together.
            int checkNumber = stream.CheckVersion("BentAngleLips", 20140923);
            base.Read(stream);

            mDepth = stream.ReadDouble();
            mWidth = stream.ReadDouble();
            mThickness = stream.ReadDouble();
            mInsideRadius = stream.ReadDouble();
            mLip = stream.ReadDouble();

            stream.DoubleCheckVersion(checkNumber);
            // Rebuilds the outline and properties from the dimensions just read.
            SetupShape(true);
        }

        /// <summary>
        /// Shapes match only when the base check passes, the other shape is also a
        /// BentAngleLipsShape, and all five dimensions compare equal under DoubleUtility.Equals.
        /// </summary>
        public override bool IsSameShape(BaseParametricShape shape)
        {
            if (!base.IsSameShape(shape)) return false;

            BentAngleLipsShape angle = shape as BentAngleLipsShape;
            if (angle == null) return false;

            if (!DoubleUtility.Equals(mDepth, angle.mDepth)) return false;
            if (!DoubleUtility.Equals(mWidth, angle.mWidth)) return false;
            if (!DoubleUtility.Equals(mThickness, angle.mThickness)) return false;
            if (!DoubleUtility.Equals(mInsideRadius, angle.mInsideRadius)) return false;
            if (!DoubleUtility.Equals(mLip, angle.mLip)) return false;

            return true;
        }
    }
}
