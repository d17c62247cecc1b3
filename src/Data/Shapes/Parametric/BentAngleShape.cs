/*
 * Models a plain L-shaped bent angle with a single bend: the inner arc has radius InsideRadius and
 * the outer arc has radius thickness plus radius. Constructors, setters and Read store the
 * dimensions and call SetupShape to rebuild the outline and properties. The shape calculator
 * supplies the general properties, after which J, the shear center and Cw are set from
 * AngleCalculator formulas. JWarning reports when the bend or the proportions fall outside what
 * those formulas assume.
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
    [ShapeImage("BentAngleShape.png", "BentAngleShape.png")]
    [DisplayName("Bent Angle")]
    [Category("Bent Parametric")]
    public class BentAngleShape : BaseParametricShape, IAngle, ICrossSectionProperties, IAnalysisBlob
    {
        /// <summary>
        /// The dimensions are in small length units; mDepth and mWidth are the outside extents of
        /// the vertical and horizontal legs.
        /// </summary>
        private double mDepth;
        private double mWidth;
        private double mThickness;
        private double mInsideRadius;

        public BentAngleShape(double verticalLeg, double horizontalLeg, double thickness, double insideRadius)
            : base ("Bent Angle")
        {
            mDepth = verticalLeg;
            mWidth = horizontalLeg;
            mThickness = thickness;
            mInsideRadius = insideRadius;

            SetupShape(true);
        }

        public BentAngleShape(BentAngleShape toCopy)
            :base(toCopy)
        {
            mDepth = toCopy.mDepth;
            mWidth = toCopy.mWidth;
            mThickness = toCopy.mThickness;
            mInsideRadius = toCopy.mInsideRadius;

            SetupShape(true);
        }

        /// <summary>
        /// The default is a 4.5 x 4.5 angle with thickness 0.25 and inside radius 0.25.
        /// </summary>
        public BentAngleShape()
            : base("Bent Angle")
        {
            mDepth = 4.5;
            mWidth = 4.5;
            mThickness = .25;
            mInsideRadius = .25;

            SetupShape(true);
        }

        public static Return<BentAngleShape> TryConstruct(double verticalLeg, double horizontalLeg, double thickness, double insideRadius)
        {
            return TryConstruct(() => new BentAngleShape(verticalLeg, horizontalLeg, thickness, insideRadius));
        }
        public override BaseParametricShape Clone()
        {
            return new BentAngleShape(this);
        }

        /// <summary>
        /// The inside radius is left out, so angles that differ only in bend radius get the same
        /// name.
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
        /// Every setter rebuilds through SetupShape straight after storing its value.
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

        [DisplayName("Inside radius, r")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Dimensions")]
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

        /// <summary>
        /// Equals t + r, the outer bend radius; with the defaults it is 0.5.
        /// </summary>
        public double Kdes
        {
            get
            {
                return (mThickness + mInsideRadius);
            }
        }

        /// <summary>
        /// CalcBeta1 runs again on every read of the property.
        /// </summary>
        public double Beta1
        {
            get
            {
                return this.CalcBeta1();
            }
        }

        /// <summary>
        /// Each leg must be longer than t + r so that a straight part remains past the bend; the
        /// defaults give 4.5 &gt; 0.5.
        /// </summary>
        public override string ValidateDimensions()
        {

            if (mDepth <= minDimension) return "Depth must be positive.";
            if (mWidth <= minDimension) return "Width must be positive.";
            if (mThickness <= minDimension) return "Thickness must be positive.";
            if (mInsideRadius < 0) return "Radius cannot be negative";

            if (mDepth <= mThickness + mInsideRadius + minDimension) return "Depth must be greater than radius + thickness.";
            if (mWidth <= mInsideRadius + mThickness + minDimension) return "Width must be greater than radius + thickness.";

            return null;
        }

        /// <summary>
        /// Traces the bottom outside face, the end of the horizontal leg, its top face, the inner
        /// fillet, the vertical leg up and across its top, and down the outside to the outer arc,
        /// which closes at (x1, y1).
        /// </summary>
        protected override void SetupShapeOutline()
        {
            mOutline2 = null;
            mHole = null;

            double x1 = -mWidth / 2 + mThickness + mInsideRadius;
            double y1 = -mDepth / 2;

            double x2 = mWidth / 2;
            double y2 = y1;

            double x3 = x2;
            double y3 = y1 + mThickness;

            double x4 = x1;
            double y4 = y3;

            double x5 = x4 - mInsideRadius;
            double y5 = y4 + mInsideRadius;

            double x6 = x5;
            double y6 = mDepth / 2;

            double x7 = -mWidth / 2;
            double y7 = y6;

            double x8 = x7;
            double y8 = y5;

            // p3 at (-W/2 + t + r, -D/2 + t + r) is the bend center shared by the inner arc p1 to
            // p2 and the outer arc p4 to p5.
            Point3D p1 = new Point3D(x4, y4);
            Point3D p2 = new Point3D(x5, y5);
            Point3D p3 = new Point3D(x4, y5);

            Point3D p4 = new Point3D(x8, y8);
            Point3D p5 = new Point3D(x1, y1);

            AddStraightEdge(x1, y1, x2, y2, mOutline);
            AddStraightEdge(x2, y2, x3, y3, mOutline);
            AddStraightEdge(x3, y3, x4, y4, mOutline);
            AddCurvedEdge(p1, p2, p3, Sweep.Clockwise, mOutline, true);

            AddStraightEdge(x5, y5, x6, y6, mOutline);
            AddStraightEdge(x6, y6, x7, y7, mOutline);
            AddStraightEdge(x7, y7, x8, y8, mOutline);
            AddCurvedEdge(p4, p5, p3, Sweep.CounterClockwise, mOutline);
        }

        protected override void CalculateProperties()
        {
            CalculatePropertiesUsingShapeCalculator();

            // b is the horizontal leg length beyond the vertical leg's thickness; the defaults
            // give 4.5 - 0.25 = 4.25.
            double b = mWidth - mThickness;
            double r1 = mInsideRadius;
            // A radius above the thickness (see JWarning) is set to zero here, so J then uses
            // the square-corner formula.
            if (mInsideRadius > mThickness) r1 = 0;
            SetCalculatedJ(AngleCalculator.J(mDepth, b, mThickness, r1));

            // Uses mCentroidX and mCentroidY as they stand after the calculator call, so this step
            // must follow it.
            Point3D shearCenter = AngleCalculator.ShearCenter(mCentroidX, mCentroidY, mThickness);
            mShearCenterX = shearCenter.X;
            mShearCenterY = shearCenter.Y;

            mCw = AngleCalculator.Cw(mDepth, mWidth, mThickness);
        }

        protected override string JWarning()
        {
            // Cw and the shear centre ignore the bend, and J drops it above the thickness, so a
            // warning is shown when it exceeds the thickness.
            if (mInsideRadius > mThickness) return "Property calculations (J, Cw, and Shear Center) assume fillet < thickness";
            // When the radius is within the thickness, any warning comes from the angle
            // calculator's check of depth, width and thickness.
            return AngleCalculator.DimensionWarning(mDepth, mWidth, mThickness);

        }

        /// <summary>
        /// Writes the marker integer, the base data, the four doubles, and the marker again, in the
        /// order Read expects.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20140923);
            base.Write(stream);

            stream.Write(mDepth);
            stream.Write(mWidth);
            stream.Write(mThickness);
            stream.Write(mInsideRadius);

            stream.Write(20140923);
        }

        /// <summary>
        /// The leading marker is checked under the name BentAngle and the trailing one by
        /// DoubleCheckVersion, so Write and Read must change together.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            int checkNumber = stream.CheckVersion("BentAngle", 20140923);
            base.Read(stream);

            mDepth = stream.ReadDouble();
            mWidth = stream.ReadDouble();
            mThickness = stream.ReadDouble();
            mInsideRadius = stream.ReadDouble();

            stream.DoubleCheckVersion(checkNumber);
            SetupShape(true);
        }

        /// <summary>
        /// Returns true only when the base check passes, the other shape is a BentAngleShape, and
        /// all four dimensions compare equal under DoubleUtility.Equals.
        /// </summary>
        public override bool IsSameShape(BaseParametricShape shape)
        {
            if (!base.IsSameShape(shape)) return false;

            BentAngleShape angle = shape as BentAngleShape;
            if (angle == null) return false;

            if (!DoubleUtility.Equals(mDepth, angle.mDepth)) return false;
            if (!DoubleUtility.Equals(mWidth, angle.mWidth)) return false;
            if (!DoubleUtility.Equals(mThickness, angle.mThickness)) return false;
            if (!DoubleUtility.Equals(mInsideRadius, angle.mInsideRadius)) return false;

            return true;
        }
    }
}
