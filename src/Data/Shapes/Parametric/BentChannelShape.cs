namespace IXRARIX.Data.Shapes.Parametric;

using Core.Geometry;
using Core.Interfaces;
using Core.Utility.Reflection;
using Core.Utility;
using Core.Units;

using System;
using System.ComponentModel;
using System.IO;

using ParametricCalculators;



/// <summary>
/// Class for all bent Shapes.
/// </summary>
[Category("Bent Parametric")]
[ShapeImage("BentChannelShape.png", "BentChannelShape.png")]
[DisplayName("Bent Channel")]
public class BentChannelShape : BaseParametricShape, IChannel, ICrossSectionProperties, IAnalysisBlob
{
    #region Private Data
    /// <summary>
    /// Depth of the Shape.
    /// </summary>
    private double mDepth;
    /// <summary>
    /// Width of the Shape.
    /// </summary>
    private double mWidth;
    /// <summary>
    /// Thickness of the Shape.
    /// </summary>
    private double mThickness;
    /// <summary>
    /// Inside radius at edges.
    /// </summary>
    private double mInsideRadius;

    #endregion
    #region Public Methods
    /// <summary>
    /// The class constructor.
    /// </summary>
    /// <param name="depth">The depth of the Shape.</param>
    /// <param name="width">The width of the Shape.</param>
    /// <param name="thickness">The thickness of all sides.</param>
    /// <param name="insideRadius">The value of the radius.</param>
    public BentChannelShape(double depth, double width, double thickness, double insideRadius)
        : base("Bent Channel")
    {
        mDepth = depth;
        mWidth = width;
        mThickness = thickness;
        mInsideRadius = insideRadius;
        // Every field is assigned before SetupShape runs, since building the outline and
        // properties reads all four dimensions.
        SetupShape(true);
    }
    /// <summary>
    ///     The class copy constructor.
    /// </summary>
    public BentChannelShape(BentChannelShape toCopy)
        : base(toCopy)
    {
        mDepth = toCopy.mDepth;
        mWidth = toCopy.mWidth;
        mThickness = toCopy.mThickness;
        mInsideRadius = toCopy.mInsideRadius;
        SetupShape(true);
    }
    /// <summary>
    /// The class default constructor.
    /// </summary>
    public BentChannelShape()
        : base("Bent Channel")
    {
        mDepth = 5.0;
        mWidth = 3.0;
        mThickness = 0.5;
        mInsideRadius = 0.25;

        // These defaults pass ValidateDimensions: width 3 exceeds thickness + radius 0.75, and
        // depth 5 exceeds 1.5.
        SetupShape(true);
    }

    /// <summary>
    /// An alternate way to construct without exceptions.
    /// </summary>
    /// <param name="depth">The depth of the Shape.</param>
    /// <param name="width">The width of the Shape.</param>
    /// <param name="thickness">The thickness of all sides.</param>
    /// <param name="insideRadius">The value of the radius.</param>
    public static Return<BentChannelShape> TryConstruct(double depth, double width, double thickness, double insideRadius)
    {
        return TryConstruct(() => new BentChannelShape(depth, width, thickness, insideRadius));
    }

    /// <summary> Clone this object. </summary>
    public override BaseParametricShape Clone()
    { return new BentChannelShape(this); }

    /// <summary>
    /// Gets a name that can be displayed to the user.
    /// </summary>
    public override string DetailedName { get { return string.Format("{0} {1} x {2} x {3}", Name, Unit.show(ETUnit.LENGTH_SMALL_UNIT, mDepth, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT), Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWidth, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT), Unit.show(ETUnit.LENGTH_SMALL_UNIT, mThickness, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT)); } }
    /// <summary>
    /// Gets the depth of the legs.
    /// </summary>
    /// <value> The depth of the legs, in length units.</value>
    public override double Depth
    {
        get
        {
            return mDepth;
        }

        set
        {
            mDepth = value;
            // Each setter rebuilds the shape at once, so changing several dimensions in a row
            // rebuilds it once per change.
            SetupShape(false);
        }
    }
    /// <summary>
    /// Gets the width of the legs.
    /// </summary>
    /// <value> The width of the legs, in length units.</value>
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
    /// <summary>
    /// Gets the thickness of the legs.
    /// </summary>
    /// <value> The thickness of the legs, in length units.</value>
    [Description("Thickness of the legs, length units.")]
    [DisplayName("Thickness, t")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Dimensions")]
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

    [DisplayName("Flange Thickness, tf")]
    [Category("Derived Dimensions")]
    public double FlangeThickness => mThickness;

    [DisplayName("Web Thickness, tw")]
    [Category("Derived Dimensions")]
    public double WebThickness => mThickness;

    /// <summary>
    /// Gets the radius of the inside bend.
    /// </summary>
    /// <value> The radius of the inside bend, of type double, in length units.</value>
    [DisplayName("Inside Radius, r")]
    [Description("Radius of the inside bend, length units.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Category("Dimensions")]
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
    public double Kdes => mThickness + mInsideRadius;
    public double? Wno => null;
    public double? SwMax => null;



    /// <summary>
    /// Checks if the shape dimensions are valid.
    /// If the dimensions are valid, the check returns null;
    /// Otherwise the return value is a text description of the problem.
    /// </summary>
    public override string ValidateDimensions()
    {
        if (mDepth <= minDimension)
            return "Depth length must be positive.";
        if (mWidth <= minDimension)
            return "Width must be positive.";
        if (mThickness <= minDimension)
            return "Thickness must be positive.";
        if (mInsideRadius < 0)
            return "Radius must be positive.";
        // A channel without lips has only one bend across the width, so only one thickness plus
        // radius must fit.
        if (mWidth <= mThickness + mInsideRadius + minDimension)
            return "Width must be greater than thickness + radius.";
        // Both web bends must fit within the depth and leave a flat part of the web between them.
        if (mDepth <= 2.0 * mThickness + 2.0 * mInsideRadius + minDimension)
            return "Depth must be greater than 2 * thickness + 2 * radius.";
        return null;
    }

    #endregion
    #region Protected Methods

    /// <summary>
    /// Create the cross section of the shape from the shape's values.
    /// </summary>
    protected override void SetupShapeOutline()
    {
        mOutline2 = null;
        mHole = null;

        // The flange tips end square at X = width / 2, and the bends are only on the web side at
        // the left.
        var bottomStart = new Point3D(-mWidth / 2.0 + mThickness + mInsideRadius, -mDepth / 2.0);
        var bottomEnd = new Point3D(mWidth / 2.0, -mDepth / 2.0);
        var bottomTipInner = new Point3D(mWidth / 2.0, -mDepth / 2.0 + mThickness);
        var bottomInnerStart = new Point3D(bottomStart.X, bottomTipInner.Y);
        // The inner web face lies at -width / 2 + thickness, one inside radius left of the bend
        // center.
        var webInnerBottom = new Point3D(bottomStart.X - mInsideRadius, bottomTipInner.Y + mInsideRadius);
        var bottomCenter = new Point3D(bottomStart.X, webInnerBottom.Y);
        var webInnerTop = new Point3D(webInnerBottom.X, -webInnerBottom.Y);
        var topInnerStart = new Point3D(bottomStart.X, -bottomTipInner.Y);
        var topCenter = new Point3D(bottomStart.X, -webInnerBottom.Y);
        var topTipInner = new Point3D(mWidth / 2.0, topInnerStart.Y);
        var topEnd = new Point3D(mWidth / 2.0, -bottomStart.Y);
        var topStart = new Point3D(bottomStart.X, topEnd.Y);
        var leftTop = new Point3D(-mWidth / 2.0, webInnerTop.Y);
        var leftBottom = new Point3D(-mWidth / 2.0, webInnerBottom.Y);


        // The loop runs along the outer bottom flange, up its square tip, along the inside faces,
        // across the top tip, and back along the outer faces. Each edge must begin where the last
        // one ended.
        AddStraightEdge(bottomStart.X, bottomStart.Y, bottomEnd.X, bottomEnd.Y, mOutline);
        AddStraightEdge(bottomEnd.X, bottomEnd.Y, bottomTipInner.X, bottomTipInner.Y, mOutline);
        AddStraightEdge(bottomTipInner.X, bottomTipInner.Y, bottomInnerStart.X, bottomInnerStart.Y, mOutline);
        AddCurvedEdge(bottomInnerStart, webInnerBottom, bottomCenter, Sweep.Clockwise, mOutline, true);
        AddStraightEdge(webInnerBottom.X, webInnerBottom.Y, webInnerTop.X, webInnerTop.Y, mOutline);
        AddCurvedEdge(webInnerTop, topInnerStart, topCenter, Sweep.Clockwise, mOutline, true);
        AddStraightEdge(topInnerStart.X, topInnerStart.Y, topTipInner.X, topTipInner.Y, mOutline);
        AddStraightEdge(topTipInner.X, topTipInner.Y, topEnd.X, topEnd.Y, mOutline);
        AddStraightEdge(topEnd.X, topEnd.Y, topStart.X, topStart.Y, mOutline);
        AddCurvedEdge(topStart, leftTop, topCenter, Sweep.CounterClockwise, mOutline);
        AddStraightEdge(leftTop.X, leftTop.Y, leftBottom.X, leftBottom.Y, mOutline);
        AddCurvedEdge(leftBottom, bottomStart, bottomCenter, Sweep.CounterClockwise, mOutline);
    }

    /// <summary>
    /// Calculate the shape properties of the shape.
    /// </summary>
    protected override void CalculateProperties()
    {
        CalculatePropertiesUsingShapeCalculator();

        mShearCenterY = 0;
        // The shear center sits on the line of symmetry Y = 0; its X position is computed from
        // mCentroidX, so it must follow CalculatePropertiesUsingShapeCalculator.
        mShearCenterX = ChannelCalculator.ShearCenterX(mDepth, mWidth, mThickness, mThickness, mCentroidX);

        // Thin-walled torsion constant built from thickness alone, ignoring the bends. The flange
        // and web thickness arguments are both mThickness; with the defaults tempJ1 = 2.5 * 1 *
        // 0.5 / 6 ≈ 0.2083.
        double tempJ1 = (mWidth - mThickness) * (mThickness + mThickness)
            * (Math.Pow(mThickness, 2) + Math.Pow(mThickness, 2)) / 6;
        // With the defaults the web term is (5 - 1) * 0.125 / 3 ≈ 0.1667, so J ≈ 0.375.
        double tempJ2 = (mDepth - 2 * mThickness) * Math.Pow(mThickness, 3) / 3;
        double tempJ = tempJ1 + tempJ2;

        SetCalculatedJ(tempJ);
        // Cw uses mIx, so it too must come after the shape calculator has set mIx.
        mCw = ChannelCalculator.Cw(mDepth, mWidth, mThickness, mThickness, mIx);
    }

    protected override string JWarning()
    {
        // J, Cw and the shear center ignore the bends, so a radius larger than the thickness
        // raises a warning first.
        if (mInsideRadius > mThickness)
            return "Property calculations (J, Cw, and Shear Center) assume fillet < thickness";

        return ChannelCalculator.DimensionWarning(mDepth, mWidth, mThickness, mThickness);
    }

    #endregion
    #region File Stream
    /// <summary>
    /// This writes the current state of the class to a stream.
    /// </summary>
    public override void Write(BinaryWriter stream)
    {
        stream.Write(20140923);
        base.Write(stream);

        stream.Write(mDepth);
        stream.Write(mWidth);
        stream.Write(mThickness);
        stream.Write(mInsideRadius);
        // The order of these values is the file format and must match Read exactly; there is no
        // lip value in this shape.
        stream.Write(20140923);
    }

    /// <summary>
    /// This reads from the stream the state of the class.
    /// </summary>
    public override void Read(BinaryReader stream)
    {
        var version = stream.CheckVersion("BentChannel", 20140923);
        base.Read(stream);

        mDepth = stream.ReadDouble();
        mWidth = stream.ReadDouble();
        mThickness = stream.ReadDouble();
        mInsideRadius = stream.ReadDouble();

        stream.DoubleCheckVersion(version);
        // After loading, the outline and properties are rebuilt from the loaded dimensions.
        SetupShape(true);
    }
    #endregion
    #region Other Methods
    /// <summary>
    /// Determines if one shape has the same values as this class.
    /// This function does not compare orientation, height, length, or user Parameters.
    /// </summary>
    /// <param name="shape">Shape to be  compared.</param>
    /// <returns>True if the shapes are the same, otherwise it returns false .</returns>
    public override bool IsSameShape(BaseParametricShape shape)
    {
        if (!base.IsSameShape(shape))
            return false;

        // We can now cast.
        var other = shape as BentChannelShape;
        if (other == null)
            return false;

        // Dimensions are compared with DoubleUtility.Equals instead of ==, so tiny rounding
        // differences still count as the same shape.
        if (!DoubleUtility.Equals(mDepth, other.mDepth))
            return false;
        if (!DoubleUtility.Equals(mWidth, other.mWidth))
            return false;
        if (!DoubleUtility.Equals(mThickness, other.mThickness))
            return false;
        if (!DoubleUtility.Equals(mInsideRadius, other.mInsideRadius))
            return false;
        return true;
    }
    #endregion
}
