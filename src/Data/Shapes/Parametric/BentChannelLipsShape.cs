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
/// Class for all bent, lipped channel shapes.
/// </summary>
[Category("Bent Parametric")]
[DisplayName("Bent Channel w/ Lips")]
[ShapeImage("BentChannelLipsShape.png", "BentChannelLipsShape.png")]
public class BentChannelLipsShape : BaseParametricShape, IChannel, ICrossSectionProperties, IAnalysisBlob
{
    #region Private Data

    /// <summary>
    /// Depth of the shape.
    /// </summary>
    private double mDepth;
    /// <summary>
    /// Width of the shape.
    /// </summary>
    private double mWidth;
    /// <summary>
    /// Thickness of the legs.
    /// </summary>
    private double mThickness;
    /// <summary>
    /// Inside radius at edges.
    /// </summary>
    private double mInsideRadius;
    /// <summary>
    /// Distance of the lip.
    /// </summary>
    private double mLip;

    #endregion
    #region Public Methods
    /// <summary>
    /// The class constructor.
    /// </summary>
    /// <param name="depth">The depth of the shape.</param>
    /// <param name="width">The width of the shape.</param>
    /// <param name="thickness">The thickness of all sides.</param>
    /// <param name="insideRadius">The value of the radius.</param>
    /// <param name="lip">The value of the lip.</param>
    public BentChannelLipsShape(double depth, double width, double thickness, double insideRadius, double lip)
        : base("Bent Channel w/ Lips")
    {
        mDepth = depth;
        mWidth = width;
        mThickness = thickness;
        mInsideRadius = insideRadius;
        mLip = lip;
        // Every field is assigned before SetupShape runs, since building the outline and
        // properties reads all five dimensions.
        SetupShape(true);
    }
    /// <summary>
    ///     The class copy constructor.
    /// </summary>
    public BentChannelLipsShape(BentChannelLipsShape toCopy)
        : base(toCopy)
    {
        mDepth = toCopy.mDepth;
        mWidth = toCopy.mWidth;
        mThickness = toCopy.mThickness;
        mInsideRadius = toCopy.mInsideRadius;
        mLip = toCopy.mLip;
        // The copy rebuilds its outline and properties from the copied dimensions instead of
        // sharing the source's geometry.
        SetupShape(true);
    }
    /// <summary>
    /// The class default constructor.
    /// </summary>
    public BentChannelLipsShape()
        : base("Bent Channel w/ Lips")
    {
        mDepth = 4.5;
        mWidth = 4.5;
        mThickness = 0.25;
        mInsideRadius = 0.25;
        mLip = 0.75;

        // These defaults pass ValidateDimensions: lip 0.75 exceeds radius + thickness 0.5, and
        // depth 4.5 exceeds 2 * lip 1.5.
        SetupShape(true);
    }

    /// <summary>
    /// An alternate way to construct without exceptions.
    /// </summary>
    /// <param name="depth">The depth of the shape.</param>
    /// <param name="width">The width of the shape.</param>
    /// <param name="thickness">The thickness of all sides.</param>
    /// <param name="insideRadius">The value of the radius.</param>
    /// <param name="lip">The value of the lip.</param>
    public static Return<BentChannelLipsShape> TryConstruct(double depth, double width, double thickness, double insideRadius, double lip)
    {
        // Any exception the constructor throws is left to the base TryConstruct helper instead of
        // reaching the caller.
        return TryConstruct(() => new BentChannelLipsShape(depth, width, thickness, insideRadius, lip));
    }
    /// <summary> Clone this object. </summary>
    public override BaseParametricShape Clone()
    { return new BentChannelLipsShape(this); }

    /// <summary>
    /// Gets a name that can be displayed to the user.
    /// </summary>
    public override string DetailedName { get { return string.Format("{0} {1} x {2} x {3}", Name, Unit.show(ETUnit.LENGTH_SMALL_UNIT, mDepth, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT), Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWidth, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT), Unit.show(ETUnit.LENGTH_SMALL_UNIT, mThickness, ETUnitFormat.NICE_UNIT, ETShowUnit.NO_UNIT)); } }
    /// <summary>
    /// Gets the depth of the shape.
    /// </summary>
    /// <value> The depth of the shape, in length units.</value>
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
            // rebuilds it once per change and may pass through invalid combinations.
            SetupShape(false);
        }
    }
    /// <summary>
    /// Gets the width of the shape.
    /// </summary>
    /// <value> The width of the shape, in length units.</value>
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
    [DisplayName("Thickness, t")]
    [Category("Dimensions")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Description("Thickness of the web and flanges, length units.")]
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
    [DisplayName("Inside radius, r")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Description("Radius of the inside bend, length units.")]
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

    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Dimensions")]
    [DisplayName("Lip")]
    [Description("Distance from outside edge of flange to tip, length units.")]
    public double Lip
    {
        get { return mLip; }

        set { mLip = value; SetupShape(valueChanged: false); }
    }

    [Description("Vertical distance inside the two rounded edges, length units.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [DisplayName("Flat leg height, h")]
    [Category("Dimensions")]
    public double VerticalFlatLength
    {
        // The flat part of the web is the depth less one thickness plus one bend radius at each
        // end; with the defaults 4.5 - 2 * 0.5 = 3.5.
        get { return mDepth - (2.0 * (mThickness + mInsideRadius)); }
        // Setting the flat height keeps thickness and radius fixed and changes the overall depth
        // to match.
        set { mDepth = value + 2.0 * (mThickness + mInsideRadius); SetupShape(valueChanged: false); }
    }

    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Description("Horizontal distance inside the two rounded edges, length units.")]
    [Category("Dimensions")]
    [DisplayName("Flat leg width, w")]
    public double HorizontalFlatLength
    {
        get { return mWidth - (2.0 * (mThickness + mInsideRadius)); }
        // Setting the flat width keeps thickness and radius fixed and changes the overall width;
        // with the defaults a flat width of 3.5 gives a width of 4.5.
        set { mWidth = value + 2.0 * (mThickness + mInsideRadius); SetupShape(valueChanged: false); }
    }

    /// <summary>
    /// Kdes is the distance from the outer face to the end of the bend, thickness plus inside
    /// radius.
    /// </summary>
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
            return "Depth must be positive.";
        if (mWidth <= minDimension)
            return "Width must be positive.";
        if (mThickness <= minDimension)
            return "Thickness must be positive.";
        if (mInsideRadius < 0.0)
            return "Radius must be positive.";
        // The lip must reach past the bend, otherwise the lip's straight edge would start below
        // where the bend ends.
        if (mLip <= mInsideRadius + mThickness + minDimension)
            return "Lip must be greater than radius + thickness.";
        // The two lips must not meet or overlap across the open side of the channel.
        if (mDepth < 2.0 * mLip + minDimension)
            return "Depth must be greater than 2 * lip";
        // Both flange bends must fit within the width and leave a flat part between them.
        if (mWidth < 2.0 * mThickness + 2.0 * mInsideRadius + minDimension)
            return "Width must be greater than 2 * thickness + 2 * radius";
        return null;
    }

    #endregion
    #region Protected Methods

    /// <summary>
    /// Create the cross section of the shape from the shape's values.
    /// </summary>
    protected override void SetupShapeOutline()
    {
        // The shape is one closed outline with no second outline and no hole.
        mOutline2 = null;
        mHole = null;

        // Outer and inner corner points, bottom half first, then mirrored to the top.
        var bottomStart = new Point3D(-mWidth / 2.0 + mThickness + mInsideRadius, -mDepth / 2.0);
        // X runs across the web and flanges and Y along the depth, with the origin at the middle
        // of the bounding box.
        var bottomEnd = new Point3D(mWidth / 2.0 - mThickness - mInsideRadius, -mDepth / 2.0);
        var rightBottom = new Point3D(mWidth / 2.0, -mDepth / 2.0 + mThickness + mInsideRadius);
        var rightLipOuter = new Point3D(mWidth / 2.0, -mDepth / 2.0 + mLip);
        var rightLipInner = new Point3D(mWidth / 2.0 - mThickness, rightLipOuter.Y);
        var rightInnerBottom = new Point3D(rightLipInner.X, rightBottom.Y);
        var innerBottomEnd = new Point3D(bottomEnd.X, -(mDepth / 2.0) + mThickness);
        var innerBottomStart = new Point3D(bottomStart.X, innerBottomEnd.Y);
        var leftInnerBottom = new Point3D(-rightInnerBottom.X, rightInnerBottom.Y);
        // Each top point mirrors a bottom point about Y = 0, so the outline is symmetric top to
        // bottom.
        var leftInnerTop = new Point3D(leftInnerBottom.X, -leftInnerBottom.Y);
        var innerTopStart = new Point3D(innerBottomStart.X, -innerBottomStart.Y);
        var innerTopEnd = new Point3D(innerBottomEnd.X, -innerBottomEnd.Y);
        var rightInnerTop = new Point3D(rightInnerBottom.X, -rightInnerBottom.Y);
        var topLipInner = new Point3D(rightLipInner.X, -rightLipInner.Y);
        var topLipOuter = new Point3D(rightLipOuter.X, -rightLipOuter.Y);
        var rightTop = new Point3D(rightBottom.X, -rightBottom.Y);
        var topEnd = new Point3D(bottomEnd.X, -bottomEnd.Y);
        var topStart = new Point3D(bottomStart.X, -bottomStart.Y);
        var leftTop = new Point3D(-mWidth / 2.0, -rightBottom.Y);
        var leftBottom = new Point3D(-mWidth / 2.0, rightBottom.Y);

        // Centers of the bends.
        var bottomRightCenter = new Point3D(bottomEnd.X, rightBottom.Y);
        var bottomLeftCenter = new Point3D(bottomStart.X, rightBottom.Y);
        var topLeftCenter = new Point3D(bottomStart.X, -rightBottom.Y);
        var topRightCenter = new Point3D(bottomEnd.X, -rightBottom.Y);

        // The outline is one closed loop: outer bottom flange, right bend, lip, the inside faces
        // all the way round, then the top lip and the outer faces back to the start. Each edge
        // must begin where the last one ended.
        AddStraightEdge(bottomStart.X, bottomStart.Y, bottomEnd.X, bottomEnd.Y, mOutline);
        AddCurvedEdge(bottomEnd, rightBottom, bottomRightCenter, Sweep.CounterClockwise, mOutline);
        AddStraightEdge(rightBottom.X, rightBottom.Y, rightLipOuter.X, rightLipOuter.Y, mOutline);
        AddStraightEdge(rightLipOuter.X, rightLipOuter.Y, rightLipInner.X, rightLipInner.Y, mOutline);
        AddStraightEdge(rightLipInner.X, rightLipInner.Y, rightInnerBottom.X, rightInnerBottom.Y, mOutline);
        // Inner bends share their centers with the outer bends, and their radius is the inside
        // radius instead of radius + thickness.
        AddCurvedEdge(rightInnerBottom, innerBottomEnd, bottomRightCenter, Sweep.Clockwise, mOutline, true);
        AddStraightEdge(innerBottomEnd.X, innerBottomEnd.Y, innerBottomStart.X, innerBottomStart.Y, mOutline);
        AddCurvedEdge(innerBottomStart, leftInnerBottom, bottomLeftCenter, Sweep.Clockwise, mOutline, true);
        AddStraightEdge(leftInnerBottom.X, leftInnerBottom.Y, leftInnerTop.X, leftInnerTop.Y, mOutline);
        AddCurvedEdge(leftInnerTop, innerTopStart, topLeftCenter, Sweep.Clockwise, mOutline, true);
        AddStraightEdge(innerTopStart.X, innerTopStart.Y, innerTopEnd.X, innerTopEnd.Y, mOutline);
        AddCurvedEdge(innerTopEnd, rightInnerTop, topRightCenter, Sweep.Clockwise, mOutline, true);
        AddStraightEdge(rightInnerTop.X, rightInnerTop.Y, topLipInner.X, topLipInner.Y, mOutline);
        AddStraightEdge(topLipInner.X, topLipInner.Y, topLipOuter.X, topLipOuter.Y, mOutline);
        AddStraightEdge(topLipOuter.X, topLipOuter.Y, rightTop.X, rightTop.Y, mOutline);
        AddCurvedEdge(rightTop, topEnd, topRightCenter, Sweep.CounterClockwise, mOutline);
        AddStraightEdge(topEnd.X, topEnd.Y, topStart.X, topStart.Y, mOutline);
        AddCurvedEdge(topStart, leftTop, topLeftCenter, Sweep.CounterClockwise, mOutline);
        AddStraightEdge(leftTop.X, leftTop.Y, leftBottom.X, leftBottom.Y, mOutline);
        AddCurvedEdge(leftBottom, bottomStart, bottomLeftCenter, Sweep.CounterClockwise, mOutline);
    }

    /// <summary>
    /// Calculate the shape properties of the shape.
    /// </summary>
    protected override void CalculateProperties()
    {
        CalculatePropertiesUsingShapeCalculator();
    }
    #endregion
    #region Persistance
    /// <summary>
    /// This writes the current state of the class to a stream.
    /// </summary>
    public override void Write(BinaryWriter stream)
    {
        // The version number is written both first and last so that Read can detect a misaligned
        // stream at both ends.
        stream.Write(20140923);
        base.Write(stream);

        // The order of these values is the file format and must match Read exactly.
        stream.Write(mDepth);
        stream.Write(mWidth);
        stream.Write(mThickness);
        stream.Write(mInsideRadius);
        stream.Write(mLip);
        stream.Write(20140923);
    }

    /// <summary>
    /// This reads from the stream the state of the class.
    /// </summary>
    public override void Read(BinaryReader stream)
    {
        var version = stream.CheckVersion("BentChannelLips", 20140923);
        base.Read(stream);

        mDepth = stream.ReadDouble();
        mWidth = stream.ReadDouble();
        mThickness = stream.ReadDouble();
        mInsideRadius = stream.ReadDouble();
        mLip = stream.ReadDouble();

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
        // The base check runs first, and the cast below also rejects shapes of any other
        // parametric type.
        if (!base.IsSameShape(shape))
            return false;

        // We can now cast.
        var other = shape as BentChannelLipsShape;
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
        if (!DoubleUtility.Equals(mLip, other.mLip))
            return false;
        return true;
    }



    #endregion

}
