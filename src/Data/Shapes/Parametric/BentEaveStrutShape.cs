/*
 * Describes a bent sheet cross section made of a web, a top and a bottom flange each set at its
 * own angle to the web, and a lip at each flange tip, all of one thickness with every bend sharing
 * one inside radius. The nine dimension fields are the only state of this class, and every
 * constructor, dimension setter and Read hands new values to SetupShape. SetupShapeOutline traces
 * the closed outline and CalculateProperties derives section properties from the base shape
 * calculator. Derived sizes such as the flat web height and the flat flange lengths are computed
 * on demand, and their setters invert the same formulas to write back a stored dimension.
 * ValidateDimensions reports the first broken rule, and Write and Read persist the fields between
 * version markers in a fixed order.
 */
namespace IXRARIX.Data.Shapes.Parametric
{
    [ShapeImage("BentEaveStrutShape.png", "BentEaveStrutShape.png")]
    [System.ComponentModel.DisplayName("Bent Eave Strut")]
    [System.ComponentModel.Category("Bent Parametric")]
    public class BentEaveStrutShape : IXRARIX.Data.Shapes.Parametric.BaseParametricShape, IXRARIX.Data.Shapes.Parametric.IChannel, IXRARIX.Data.Shapes.Parametric.ICrossSectionProperties, IXRARIX.Core.Interfaces.IAnalysisBlob
    {
        /// <summary>
        /// Lengths use the small length unit. Both flange angles are in radians, measured between
        /// the web and the flange, so PI/2 gives a square flange.
        /// </summary>
        private double mDepth;
        private double mTopWidth;
        private double mBottomWidth;
        private double mThickness;
        private double mInsideRadius;
        private double mLip;
        private double mTopFlangeAngle;
        private double mBottomFlangeAngle;
        /// <summary>
        /// When true, each lip runs parallel to the web whatever the flange angle; when false, each
        /// lip stands square to its own flange.
        /// </summary>
        private bool mIsLipParallelToWeb;

        /// <summary>
        /// Stores the arguments as given, with no checks, before building the shape.
        /// </summary>
        public BentEaveStrutShape (double depth, double topWidth, double bottomWidth, double thickness, double insideRadius, double lip, double topFlangeAngle, double bottomFlangeAngle, bool lipParallelToWeb) : base("Bent Eave Strut")
        {
            mDepth = depth;
            mTopWidth = topWidth;
            mBottomWidth = bottomWidth;
            mThickness = thickness;
            mInsideRadius = insideRadius;
            mLip = lip;
            mTopFlangeAngle = topFlangeAngle;
            mBottomFlangeAngle = bottomFlangeAngle;
            mIsLipParallelToWeb = lipParallelToWeb;
            SetupShape(true);
        }

        /// <summary>
        /// The base copies its own state first; then every dimension field is copied and the
        /// geometry is built for this instance from those values.
        /// </summary>
        public BentEaveStrutShape (BentEaveStrutShape toCopy) : base(toCopy)
        {
            mDepth = toCopy.mDepth;
            mTopWidth = toCopy.mTopWidth;
            mBottomWidth = toCopy.mBottomWidth;
            mThickness = toCopy.mThickness;
            mInsideRadius = toCopy.mInsideRadius;
            mLip = toCopy.mLip;
            mTopFlangeAngle = toCopy.mTopFlangeAngle;
            mBottomFlangeAngle = toCopy.mBottomFlangeAngle;
            mIsLipParallelToWeb = toCopy.mIsLipParallelToWeb;
            SetupShape(true);
        }

        /// <summary>
        /// Default strut: depth 5, both flanges 3 wide and square to the web, thickness and inside
        /// radius 0.25, lip 0.75 parallel to the web. This gives a flat web height of 4 and flat
        /// flange lengths of 2.
        /// </summary>
        public BentEaveStrutShape () : base("Bent Eave Strut")
        {
            mDepth = 5;
            mTopWidth = 3;
            mBottomWidth = 3;
            mThickness = 0.25;
            mInsideRadius = 0.25;
            mLip = 0.75;
            mTopFlangeAngle = System.Math.PI / 2.0;
            mBottomFlangeAngle = System.Math.PI / 2.0;
            mIsLipParallelToWeb = true;
            SetupShape(true);
        }

        /// <summary>
        /// Wraps construction in a lambda so the base TryConstruct helper runs the constructor and
        /// packages the outcome as a Return of this shape type.
        /// </summary>
        public static IXRARIX.Core.Utility.Return<IXRARIX.Data.Shapes.Parametric.BentEaveStrutShape> TryConstruct (double depth, double topWidth, double bottomWidth, double thickness, double insideRadius, double lip, 
                                                                                                            double topFlangeAngle, double bottomFlangeAngle, bool lipParallelToWeb)
        {
            return TryConstruct(() => new BentEaveStrutShape(depth, topWidth, bottomWidth, thickness, insideRadius, lip, topFlangeAngle, bottomFlangeAngle, lipParallelToWeb));
        }

        /// <summary>
        /// Goes through the copy constructor, so the clone has an outline of its own built from the
        /// copied fields.
        /// </summary>
        public override IXRARIX.Data.Shapes.Parametric.BaseParametricShape Clone ()
        {
            return new BentEaveStrutShape(this);
        }

        public override string DetailedName
        {
            get
            {
                // Name followed by depth, Width and thickness, each shown through Unit.show in the
                // small length unit without a unit label. Width is the larger flange, so with
                // unequal flanges only the wider one appears.
                return string.Format("{0} {1} x {2} x {3}",
                                     Name,
                                     IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, mDepth, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT),
                                     IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, Width, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT),
                                     IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, mThickness, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT));
            }
        }

        /// <summary>
        /// Changing depth leaves the flange geometry alone and only alters the flat web height h,
        /// because the flange allowance does not depend on depth.
        /// </summary>
        public override double Depth
        {
            get { return mDepth; }
            set
            {
                mDepth = value;
                SetupShape(false);
            }
        }

        /// <summary>
        /// Reads as the wider flange but writes both flanges, so setting Width makes the two flange
        /// widths equal.
        /// </summary>
        public override double Width
        {
            get { return System.Math.Max(mTopWidth, mBottomWidth); }
            set
            {
                mTopWidth = value;
                mBottomWidth = value;
                SetupShape(false);
            }
        }

        /// <summary>
        /// Horizontal width b1 of the top flange; FlatLegLength and HorizontalLegWidth convert
        /// between it and the flat length w1.
        /// </summary>
        [System.ComponentModel.DisplayName("Top flange width, b1")]
        [System.ComponentModel.Category("Dimensions")]
        [System.ComponentModel.Description("Top flange width, length units.")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double TopWidth
        {
            get { return mTopWidth; }
            set
            {
                mTopWidth = value;
                SetupShape(false);
            }
        }

        [System.ComponentModel.DisplayName("Bottom flange width, b2")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("Bottom flange width, length units.")]
        public double BottomWidth
        {
            get { return mBottomWidth; }
            set
            {
                mBottomWidth = value;
                SetupShape(false);
            }
        }

        /// <summary>
        /// One thickness serves the web, the flanges and the lips; FlangeThickness and WebThickness
        /// below expose the same value under separate names.
        /// </summary>
        [System.ComponentModel.DisplayName("Thickness, t")]
        [System.ComponentModel.Category("Dimensions")]
        [System.ComponentModel.Description("Thickness of the web and flanges, length units.")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Thickness
        {
            get { return mThickness; }
            set
            {
                mThickness = value;
                SetupShape(false);
            }
        }

        [System.ComponentModel.DisplayName("Flange Thickness, tf")]
        [System.ComponentModel.Category("Derived Dimensions")]
        public double FlangeThickness
        {
            get { return mThickness; }
        }

        [System.ComponentModel.DisplayName("Web Thickness, tw")]
        [System.ComponentModel.Category("Derived Dimensions")]
        public double WebThickness
        {
            get { return mThickness; }
        }

        /// <summary>
        /// Inside radius of all four bends. The outside radius is this plus Thickness, called cem
        /// in the geometry code. Zero is accepted and gives sharp inside corners.
        /// </summary>
        [System.ComponentModel.DisplayName("Inside radius, r")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
        [System.ComponentModel.Description("Radius of the inside bend, length units.")]
        public double InsideRadius
        {
            get { return mInsideRadius; }
            set
            {
                mInsideRadius = value;
                SetupShape(false);
            }
        }

        /// <summary>
        /// Straight lip length past its bend. It enters FlatLegLength and HorizontalLegWidth only
        /// for an obtuse flange with a non-parallel lip.
        /// </summary>
        [System.ComponentModel.DisplayName("Lip")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("Length of the straight portion of the lip, length units.")]
        public double Lip
        {
            get { return mLip; }
            set
            {
                mLip = value;
                SetupShape(false);
            }
        }

        /// <summary>
        /// Flat web height h: depth less the vertical room each flange takes. With the defaults,
        /// depth 5 minus 0.5 per square flange gives 4.
        /// </summary>
        [System.ComponentModel.DisplayName("Flat leg height, h")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("Vertical distance inside the two rounded edges, length units.")]
        public double VerticalFlatLength
        {
            get { return mDepth - VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle); }
            set
            {
                // VerticalDistance uses widths, thickness, radius and angles but not depth, so
                // adding it back inverts the getter exactly.
                mDepth = value + VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle);
                SetupShape(false);
            }
        }

        /// <summary>
        /// Sums the vertical allowance of both flanges. VerticalFlatLength, ValidateDimensions and
        /// SetupShapeOutline all use it, so they agree on h.
        /// </summary>
        private double VerticalDistance(double topFlangeAngle, double bottomFlangeAngle)
        {
            return FlangeVerticalOffset(topFlangeAngle, true) + FlangeVerticalOffset(bottomFlangeAngle, false);
        }

        /// <summary>
        /// Flat length along the sloped top flange between its two bends. The setter stores the
        /// equivalent horizontal width, so a later change to angle, radius, thickness or lip mode
        /// moves the flat length and keeps the width.
        /// </summary>
        [System.ComponentModel.DisplayName("Top flat leg width, w1")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("Distance inside the two rounded edges for the top flange, length units.")]
        public double TopFlatLength
        {
            get { return FlatLegLength(mTopWidth, mTopFlangeAngle); }
            set
            {
                mTopWidth = HorizontalLegWidth(value, mTopFlangeAngle);
                SetupShape(false);
            }
        }

        [System.ComponentModel.DisplayName("Bottom flat leg width, w2")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("Distance inside the two rounded edges for the top flange, length units.")]
        public double BottomFlatLength
        {
            get { return FlatLegLength(mBottomWidth, mBottomFlangeAngle); }
            set
            {
                mBottomWidth = HorizontalLegWidth(value, mBottomFlangeAngle);
                SetupShape(false);
            }
        }

        /// <summary>
        /// Converts a horizontal flange width to the flat length along the flange. Here alpha is
        /// the flange's tilt from horizontal, each bend takes cem of horizontal room, and the
        /// remainder is divided by cos(alpha). Example: width 3, cem 0.5 and angle 60 degrees give
        /// alpha 30 degrees and (3 - 1) / 0.866 ≈ 2.31.
        /// </summary>
        private double FlatLegLength(double widthX, double angle)
        {
            double alpha = System.Math.Abs(angle - System.Math.PI / 2);
            double cem = mInsideRadius + mThickness;
            // On an obtuse flange with a non-parallel lip, the lip leans outward. The tip bend
            // then takes cem*cos(alpha) of width and the lip adds Lip*sin(alpha). Within the 45 to
            // 135 degree limits of ValidateDimensions, cos(alpha) stays at least about 0.707.
            if (angle > System.Math.PI / 2 && !mIsLipParallelToWeb)
                return (widthX - cem - cem * System.Math.Cos(alpha) - Lip * System.Math.Sin(alpha)) / System.Math.Cos(alpha);
            else
                return (widthX - 2 * cem) / System.Math.Cos(alpha);
        }

        /// <summary>
        /// Inverse of FlatLegLength for the same angle and lip mode. In the example there, 2.31 *
        /// 0.866 + 1 gives back 3.
        /// </summary>
        private double HorizontalLegWidth(double flatLegWidth, double angle)
        {
            double alpha = System.Math.Abs(angle - System.Math.PI / 2);
            double cem = (mInsideRadius + mThickness);
            if (angle > System.Math.PI / 2 && !mIsLipParallelToWeb)
                return flatLegWidth * System.Math.Cos(alpha) + cem + cem * System.Math.Cos(alpha) + Lip * System.Math.Sin(alpha);
            else
                return flatLegWidth * System.Math.Cos(alpha) + 2 * cem;

        }

        /// <summary>
        /// Below PI/2 the top flange slopes down toward the bottom flange; above PI/2 it slopes up
        /// and away.
        /// </summary>
        [System.ComponentModel.DisplayName("Top flange angle, α1")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.ANGLE_UNIT, IXRARIX.Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
        [System.ComponentModel.Description("Angle measured between the web and the top flange, angle units.")]
        public double TopFlangeAngle
        {
            get { return mTopFlangeAngle; }
            set
            {
                mTopFlangeAngle = value;
                SetupShape(false);
            }
        }

        /// <summary>
        /// Below PI/2 the bottom flange slopes up toward the top flange; above PI/2 it slopes down
        /// and away.
        /// </summary>
        [System.ComponentModel.DisplayName("Bottom flange angle, α2")]
        [System.ComponentModel.Category("Dimensions")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.ANGLE_UNIT, IXRARIX.Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
        [System.ComponentModel.Description("Angle measured between the web and the bottom flange, angle units.")]
        public double BottomFlangeAngle
        {
            get { return mBottomFlangeAngle; }
            set
            {
                mBottomFlangeAngle = value;
                SetupShape(false);
            }
        }

        /// <summary>
        /// Switching lip mode changes the lip geometry and, for obtuse flanges, the flat lengths
        /// derived from the unchanged widths.
        /// </summary>
        [System.ComponentModel.DisplayName("Lips Parallel?")]
        [System.ComponentModel.Category("Dimensions")]
        [System.ComponentModel.Description("Are the lips parallel to the web?")]
        public bool IsLipParallelToWeb
        {
            get { return mIsLipParallelToWeb; }
            set
            {
                mIsLipParallelToWeb = value;
                SetupShape(false);
            }
        }

        #region ICrossSectionProperties Members

        /// <summary>
        /// Distance from the outer face to the end of a bend, thickness plus inside radius: 0.5
        /// with the defaults.
        /// </summary>
        public double Kdes
        {
            get { return mThickness + mInsideRadius; }
        }

        /// <summary>
        /// Wno and SwMax are not provided for this section and return null.
        /// </summary>
        public double? Wno
        {
            get { return null; }
        }

        public double? SwMax
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Returns the message for the first failed rule, or null when all pass. Size checks come
        /// first, then the derived flat height and flat widths, and only then the angle limits of
        /// PI/4 to 3*PI/4. With an extreme angle, a derived check that uses that angle may
        /// therefore fail first.
        /// </summary>
        public override string ValidateDimensions()
        {
            if (mDepth <= minDimension)
                return "Depth must be positive.";
            if (mTopWidth <= minDimension)
                return "Width must be positive.";
            if (mBottomWidth <= minDimension)
                return "Width must be positive.";
            if (mThickness <= minDimension)
                return "Thickness must be positive.";
            // Zero radius passes; only a negative radius is rejected, while the other sizes must
            // exceed the base's minDimension.
            if (mInsideRadius < 0)
                return "Radius must be positive.";
            if (mLip <= minDimension)
                return "Lip cannot be zero.";
            // Same expression as VerticalFlatLength. It can fail with a positive depth: two
            // 135-degree flanges 3 wide with cem 0.5 take 2.5 each, leaving h = 0 at depth 5.
            if (mDepth - VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle) < minDimension)
                return "Flat leg height, h, must be positive.";
            if (FlatLegLength(mTopWidth, mTopFlangeAngle) < minDimension)
                return "Top flat leg width, w1, must be positive";
            if (FlatLegLength(mBottomWidth, mBottomFlangeAngle) < minDimension)
                return "Bottom flat leg width, w2, must be positive";
            if (mTopFlangeAngle < System.Math.PI / 4)
                return "Top flange angle cannot be less than 45 degrees";
            if (mTopFlangeAngle > 3 * System.Math.PI / 4)
                return "Top flange angle cannot be greater than 135 degrees";
            if (mBottomFlangeAngle < System.Math.PI / 4)
                return "Bottom flange angle cannot be less than 45 degrees";
            if (mBottomFlangeAngle > 3 * System.Math.PI / 4)
                return "Bottom flange angle cannot be greater than 135 degrees";
            return null;
        }

        /// <summary>
        /// Traces one closed outline. The web's outer face lies on x = 0 and its inner face on x =
        /// t, and the flat web runs from y = -h/2 to y = h/2. p1 and p4 are the centres of the
        /// web-to-flange bends and p2 and p6 the centres of the flange-to-lip bends. Outer bend
        /// faces lie at radius cem from these centres and inner faces at radius r.
        /// </summary>
        protected override void SetupShapeOutline()
        {
            // Only mOutline is filled here; the second outline and the hole are cleared.
            mOutline2 = null;
            mHole = null;

            // A sign of +1 means an acute flange, so the bottom flange rises and the top flange
            // drops toward each other; -1 flares them apart. alpha and alphaTop are the tilts from
            // horizontal.
            double sBot = (mBottomFlangeAngle < System.Math.PI / 2) ? 1 : -1;
            double sTop = (mTopFlangeAngle < System.Math.PI / 2) ? 1 : -1;
            double alpha = System.Math.Abs(mBottomFlangeAngle - System.Math.PI / 2);
            double alphaTop = System.Math.Abs(mTopFlangeAngle - System.Math.PI / 2);
            // h repeats the formula of VerticalFlatLength.
            double h = mDepth - VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle);
            double t = mThickness;
            double r = mInsideRadius;
            double cem = mInsideRadius + t;

            IXRARIX.Core.Geometry.Point3D p1 = new IXRARIX.Core.Geometry.Point3D(cem, -h / 2);
            // Each tip bend centre is its web bend centre moved along the flange direction (cos
            // alpha, ±sin alpha) by the flat length. BottomFlatLength and TopFlatLength are read
            // through their getters, so they reflect the current lip mode.
            IXRARIX.Core.Geometry.Point3D p2 = new IXRARIX.Core.Geometry.Point3D(p1.X + BottomFlatLength * System.Math.Cos(alpha), p1.Y + sBot * BottomFlatLength * System.Math.Sin(alpha));
            IXRARIX.Core.Geometry.Point3D p4 = new IXRARIX.Core.Geometry.Point3D(cem, h / 2);
            IXRARIX.Core.Geometry.Point3D p6 = new IXRARIX.Core.Geometry.Point3D(p4.X + TopFlatLength * System.Math.Cos(alphaTop), p4.Y - sTop * TopFlatLength * System.Math.Sin(alphaTop));

            //Setting up the outside dimensions
            double x1 = (p1.X + sBot * cem * System.Math.Sin(alpha));
            // The outer flange face starts cem from p1 along the perpendicular (sBot*sin alpha,
            // -cos alpha), which points down and out from the bottom flange. The face's far end
            // follows by adding the flat length.
            double y1 = (p1.Y - cem * System.Math.Cos(alpha));

            double x2 = x1 + BottomFlatLength * System.Math.Cos(alpha);
            double y2 = y1 + sBot * BottomFlatLength * System.Math.Sin(alpha);

            // For a lip square to its flange, the lip's outer face starts cem from p2 along the
            // flange direction and runs Lip along (-sBot*sin alpha, cos alpha), back toward the
            // top flange. The i2 points are the inner lip face at radius r.
            double lx1 = (p2.X + cem * System.Math.Cos(alpha));
            double ly1 = (p2.Y + sBot * cem * System.Math.Sin(alpha));
            double lx2 = lx1 - sBot * Lip * System.Math.Sin(alpha);
            double ly2 = ly1 + Lip * System.Math.Cos(alpha);

            double i2x1 = (p2.X + r * System.Math.Cos(alpha));
            double i2y1 = (p2.Y + sBot * r * System.Math.Sin(alpha));
            double i2x2 = i2x1 - sBot * Lip * System.Math.Sin(alpha);
            double i2y2 = i2y1 + Lip * System.Math.Cos(alpha);

            // Parallel lips override those points. The lip runs straight up from the level of p2.Y
            // at x = p2.X + cem, with its inner face t to the left, whatever the flange angle.
            if (mIsLipParallelToWeb)
            {
                lx1 = (p2.X + cem);
                ly1 = (p2.Y);
                lx2 = lx1;
                ly2 = ly1 + Lip;

                i2x2 = lx2 - t;
                i2y2 = ly2;

                i2x1 = (p2.X + r);
                i2y1 = (p2.Y);
            }

            // Inner face of the bottom flange, at radius r from p1 on the same perpendicular, then
            // shifted by the flat length to the tip bend.
            double oix1 = (p1.X + sBot * r * System.Math.Sin(alpha));
            double oiy1 = (p1.Y - r * System.Math.Cos(alpha));

            double oix2 = oix1 + BottomFlatLength * System.Math.Cos(alpha);
            double oiy2 = oiy1 + sBot * BottomFlatLength * System.Math.Sin(alpha);

            //Inner
            double x1in = t;
            // The inner web face at x = t meets the inner arcs about p1 and p4, since cem - r
            // equals t.
            double y1in = -h / 2;

            double x2in = t;
            double y2in = h / 2;

            //Setting up the outside dimensions
            double x4 = (p4.X + sTop * cem * System.Math.Sin(alphaTop));
            // The top flange mirrors the bottom one: the perpendicular (sTop*sin alphaTop, cos
            // alphaTop) points up, and the flat run moves by -sTop*sin alphaTop in y.
            double y4 = (p4.Y + cem * System.Math.Cos(alphaTop));

            double x5 = x4 + TopFlatLength * System.Math.Cos(alphaTop);
            double y5 = y4 - sTop * TopFlatLength * System.Math.Sin(alphaTop);

            // The top lip mirrors the bottom lip and runs downward toward the bottom flange.
            double lx4 = (p6.X + cem * System.Math.Cos(alphaTop));
            double ly4 = (p6.Y - sTop * cem * System.Math.Sin(alphaTop));
            double lx5 = lx4 - sTop * Lip * System.Math.Sin(alphaTop);
            double ly5 = ly4 - Lip * System.Math.Cos(alphaTop);

            double i2x4 = (p6.X + r * System.Math.Cos(alphaTop));
            double i2y4 = (p6.Y - sTop * r * System.Math.Sin(alphaTop));
            double i2x5 = i2x4 - sTop * Lip * System.Math.Sin(alphaTop);
            double i2y5 = i2y4 - Lip * System.Math.Cos(alphaTop);

            // A parallel top lip runs straight down from the level of p6. Here the i2 points are
            // set first, and the outer face lx5 lies t to their right, at p6.X + cem.
            if (mIsLipParallelToWeb)
            {
                i2x4 = (p6.X + r);
                i2y4 = (p6.Y);
                i2x5 = i2x4;
                i2y5 = i2y4 - Lip;

                lx5 = i2x5 + t;
                ly5 = i2y5;

                lx4 = (p6.X + cem);
                ly4 = (p6.Y);
            }

            double oix4 = (p4.X + sTop * r * System.Math.Sin(alphaTop));
            double oiy4 = (p4.Y + r * System.Math.Cos(alphaTop));

            double oix5 = oix4 + TopFlatLength * System.Math.Cos(alphaTop);
            double oiy5 = oiy4 - sTop * TopFlatLength * System.Math.Sin(alphaTop);

            //Top and bottom wall
            double x2Top = 0;
            // The outer web face ends on x = 0, where the outer arcs about p4 and p1 end.
            double y2Top = h / 2;

            double x2Bot = 0;
            double y2Bot = -h / 2;

            // These named points are the arc ends passed to AddCurvedEdge; most straight edges
            // take raw coordinates.
            IXRARIX.Core.Geometry.Point3D oBotInt = new IXRARIX.Core.Geometry.Point3D(x1, y1);
            IXRARIX.Core.Geometry.Point3D oBotOut = new IXRARIX.Core.Geometry.Point3D(x2, y2);
            IXRARIX.Core.Geometry.Point3D IBotOut = new IXRARIX.Core.Geometry.Point3D(i2x1, i2y1);
            IXRARIX.Core.Geometry.Point3D IBotInt = new IXRARIX.Core.Geometry.Point3D(lx1, ly1);

            IXRARIX.Core.Geometry.Point3D IBotInt2 = new IXRARIX.Core.Geometry.Point3D(oix1, oiy1);
            IXRARIX.Core.Geometry.Point3D IBotOut2 = new IXRARIX.Core.Geometry.Point3D(x1in, y1in);
            IXRARIX.Core.Geometry.Point3D oBotOut2 = new IXRARIX.Core.Geometry.Point3D(oix2, oiy2);

            IXRARIX.Core.Geometry.Point3D oTopInt = new IXRARIX.Core.Geometry.Point3D(x4, y4);
            IXRARIX.Core.Geometry.Point3D oTopOut = new IXRARIX.Core.Geometry.Point3D(x5, y5);

            IXRARIX.Core.Geometry.Point3D ITopOut = new IXRARIX.Core.Geometry.Point3D(i2x4, i2y4);
            IXRARIX.Core.Geometry.Point3D ITopInt = new IXRARIX.Core.Geometry.Point3D(lx4, ly4);

            IXRARIX.Core.Geometry.Point3D ITopInt2 = new IXRARIX.Core.Geometry.Point3D(oix4, oiy4);
            IXRARIX.Core.Geometry.Point3D oTopOut2 = new IXRARIX.Core.Geometry.Point3D(oix5, oiy5);

            IXRARIX.Core.Geometry.Point3D g2TopWeb = new IXRARIX.Core.Geometry.Point3D(x2Top, y2Top);
            IXRARIX.Core.Geometry.Point3D b2TopWeb = new IXRARIX.Core.Geometry.Point3D(x2in, y2in);

            IXRARIX.Core.Geometry.Point3D f2BotWeb = new IXRARIX.Core.Geometry.Point3D(x2Bot, y2Bot);

            // Outline order: the bottom flange's outer face, then the outer tip bend about p2 and
            // up the lip's outer face. Next come the lip end, the lip's inner face and the inner
            // tip bend, then the flange's inner face and the inner bend about p1 up to the web's
            // inner face. The path then goes round the top flange and lip the same way and returns
            // down the outer web face. Each edge starts where the previous one ends, so changing
            // an endpoint opens the loop.
            BaseParametricShape.AddStraightEdge(oBotInt.X, oBotInt.Y, oBotOut.X, oBotOut.Y, mOutline);
            BaseParametricShape.AddCurvedEdge(oBotOut, IBotInt, p2, IXRARIX.Core.Geometry.Sweep.CounterClockwise, mOutline);
            BaseParametricShape.AddStraightEdge(lx1, ly1, lx2, ly2, mOutline);

            BaseParametricShape.AddStraightEdge(lx2, ly2, i2x2, i2y2, mOutline);
            BaseParametricShape.AddStraightEdge(i2x2, i2y2, i2x1, i2y1, mOutline);
            // Inner bends are swept clockwise and outer bends counterclockwise, matching the
            // direction of travel around the loop at each bend.
            BaseParametricShape.AddCurvedEdge(IBotOut, oBotOut2, p2, IXRARIX.Core.Geometry.Sweep.Clockwise, mOutline, true);
            BaseParametricShape.AddStraightEdge(oBotOut2.X, oBotOut2.Y, IBotInt2.X, IBotInt2.Y, mOutline);

            BaseParametricShape.AddCurvedEdge(IBotInt2, IBotOut2, p1, IXRARIX.Core.Geometry.Sweep.Clockwise, mOutline, true);
            BaseParametricShape.AddStraightEdge(IBotOut2.X, IBotOut2.Y, b2TopWeb.X, b2TopWeb.Y, mOutline);
            BaseParametricShape.AddCurvedEdge(b2TopWeb, ITopInt2, p4, IXRARIX.Core.Geometry.Sweep.Clockwise, mOutline, true);
            BaseParametricShape.AddStraightEdge(ITopInt2.X, ITopInt2.Y, oTopOut2.X, oTopOut2.Y, mOutline);

            BaseParametricShape.AddCurvedEdge(oTopOut2, ITopOut, p6, IXRARIX.Core.Geometry.Sweep.Clockwise, mOutline, true);
            BaseParametricShape.AddStraightEdge(i2x4, i2y4, i2x5, i2y5, mOutline);
            BaseParametricShape.AddStraightEdge(i2x5, i2y5, lx5, ly5, mOutline);
            BaseParametricShape.AddStraightEdge(lx5, ly5, lx4, ly4, mOutline);

            BaseParametricShape.AddCurvedEdge(ITopInt, oTopOut, p6, IXRARIX.Core.Geometry.Sweep.CounterClockwise, mOutline);
            BaseParametricShape.AddStraightEdge(oTopOut.X, oTopOut.Y, oTopInt.X, oTopInt.Y, mOutline);
            BaseParametricShape.AddCurvedEdge(oTopInt, g2TopWeb, p4, IXRARIX.Core.Geometry.Sweep.CounterClockwise, mOutline);

            // The outer web face runs down from (0, h/2) to (0, -h/2).
            BaseParametricShape.AddStraightEdge(g2TopWeb.X, g2TopWeb.Y, f2BotWeb.X, f2BotWeb.Y, mOutline);//Web

            // Closes the loop at oBotInt, where the first edge started.
            BaseParametricShape.AddCurvedEdge(f2BotWeb, oBotInt, p1, IXRARIX.Core.Geometry.Sweep.CounterClockwise, mOutline);
        }

        /// <summary>
        /// Section properties come from the base class's shape calculator, not from closed-form
        /// formulas in this class.
        /// </summary>
        protected override void CalculateProperties()
        {
            CalculatePropertiesUsingShapeCalculator();
        }

        #region File versioning
        /// <summary>
        /// Format marker written at both ends of this shape's record.
        /// </summary>
        private const int stVERSION = 20210205;

        /// <summary>
        /// Writes the marker, the base data, the nine fields in declaration order and the marker
        /// again. Read must consume them in exactly this order.
        /// </summary>
        public override void Write (System.IO.BinaryWriter stream)
        {
            stream.Write(stVERSION);
            base.Write(stream);
            stream.Write(mDepth);
            stream.Write(mTopWidth);
            stream.Write(mBottomWidth);
            stream.Write(mThickness);
            stream.Write(mInsideRadius);
            stream.Write(mLip);
            stream.Write(mTopFlangeAngle);
            stream.Write(mBottomFlangeAngle);
            stream.Write(mIsLipParallelToWeb);
            stream.Write(stVERSION);
        }

        public override void Read (System.IO.BinaryReader stream)
        {
            // The version returned here is passed to DoubleCheckVersion after the fields, where it
            // is checked against the trailing marker that Write emits.
            int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "Bent Eave Strut", stVERSION);
            base.Read(stream);
            mDepth = stream.ReadDouble();
            mTopWidth = stream.ReadDouble();
            mBottomWidth = stream.ReadDouble();
            mThickness = stream.ReadDouble();
            mInsideRadius = stream.ReadDouble();
            mLip = stream.ReadDouble();
            mTopFlangeAngle = stream.ReadDouble();
            mBottomFlangeAngle = stream.ReadDouble();
            mIsLipParallelToWeb = stream.ReadBoolean();
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
            // Fields are assigned directly, bypassing the property setters, so the geometry is
            // rebuilt once here after all of them are loaded.
            SetupShape(true);
        }

        /// <summary>
        /// The base comparison runs first. The shape must then be this type, every dimension must
        /// match through DoubleUtility.Equals, and the lip mode must match exactly.
        /// </summary>
        public override bool IsSameShape(IXRARIX.Data.Shapes.Parametric.BaseParametricShape shape)
        {
            if (!base.IsSameShape(shape))
                return false;

            Data.Shapes.Parametric.BentEaveStrutShape other = shape as Data.Shapes.Parametric.BentEaveStrutShape;

            if (other == null)
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mDepth, other.mDepth))
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mTopWidth, other.mTopWidth))
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mBottomWidth, other.mBottomWidth))
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mThickness, other.mThickness))
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mInsideRadius, other.mInsideRadius))
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mLip, other.mLip))
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mTopFlangeAngle, other.mTopFlangeAngle))
                return false;

            if (!IXRARIX.Core.Utility.DoubleUtility.Equals(mBottomFlangeAngle, other.mBottomFlangeAngle))
                return false;

            if (mIsLipParallelToWeb != other.mIsLipParallelToWeb)
                return false;

            return true;
        }
        /// <summary>
        /// Vertical room a flange takes from the end of the flat web. A square or acute flange
        /// takes just cem; an obtuse flange adds its inner horizontal span times tan(angle - PI/2).
        /// Example: width 3, cem 0.5 and angle 135 degrees give 0.5 + 2 * 1 = 2.5.
        /// </summary>
        private double FlangeVerticalOffset(double flangeAngle, bool isTopFlange)
        {
            if (flangeAngle >= System.Math.PI / 2)
                return mThickness + mInsideRadius + ((isTopFlange ? mTopWidth : mBottomWidth) - 2 * (mThickness + mInsideRadius)) * System.Math.Tan(flangeAngle - System.Math.PI / 2);
            else
                return mThickness + mInsideRadius;
        }
        #endregion
    }
}
