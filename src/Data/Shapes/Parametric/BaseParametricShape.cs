using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// The base of the cross sections made from a few dimensions. Each shape traces its outline
    /// from its dimensions (SetupShapeOutline) and then works out its properties
    /// (CalculateProperties), most of them from that outline (CalculatePropertiesUsingShapeCalculator).
    /// Lengths are in inches and angles in radians.
    /// </summary>
    public abstract class BaseParametricShape : UIObject
    {
        /// <summary>
        /// Dimensions no larger than this count as zero.
        /// </summary>
        protected const double minDimension = 1.0e-6;

        private string mName;

        /// <summary>
        /// The outline, walked counterclockwise as one closed loop of edges. mOutline2 is a second
        /// outline and mHole a hole, walked clockwise; a shape sets them to null when it has none.
        /// </summary>
        protected List<ShapeEdge> mOutline = new List<ShapeEdge>();
        protected List<ShapeEdge> mOutline2;
        protected List<ShapeEdge> mHole;

        private SimpleProperties mProperties;
        /// <summary>
        /// The centroid's distances from the left and the bottom extreme fibres, as section tables
        /// give them (from the back of a channel's web, from an angle's heel).
        /// </summary>
        protected double mCentroidX;
        protected double mCentroidY;
        protected double mIx;
        /// <summary>
        /// The shear centre, measured from the centroid.
        /// </summary>
        protected double mShearCenterX;
        protected double mShearCenterY;
        private double? mJ;
        protected double? mCw;

        protected BaseParametricShape(string name)
        {
            mName = name;
        }

        protected BaseParametricShape(BaseParametricShape toCopy)
        {
            mName = toCopy.mName;
        }

        public string Name => mName;

        public abstract string DetailedName { get; }

        public abstract double Depth { get; set; }

        public abstract double Width { get; set; }

        public abstract BaseParametricShape Clone();

        /// <summary>
        /// Null when the dimensions make a shape, otherwise why they do not.
        /// </summary>
        public abstract string ValidateDimensions();

        public bool HasValidDimensions => ValidateDimensions() == null;

        /// <summary>
        /// The properties worked out from the outline; null while the dimensions are not valid.
        /// </summary>
        public SimpleProperties Properties => mProperties;

        /// <summary>
        /// Torsion and warping constants, null where the shape does not work them out.
        /// </summary>
        public double? J => mJ;

        public double? Cw => mCw;

        public double ShearCenterX => mShearCenterX;

        public double ShearCenterY => mShearCenterY;

        /// <summary>
        /// Why J, Cw or the shear centre may be inaccurate for these dimensions, or null.
        /// </summary>
        public string PropertyWarning => HasValidDimensions ? JWarning() : null;

        public double S1Plus => mProperties?.S1Plus ?? double.NaN;

        public double S1Minus => mProperties?.S1Minus ?? double.NaN;

        public double S2Plus => mProperties?.S2Plus ?? double.NaN;

        public double S2Minus => mProperties?.S2Minus ?? double.NaN;

        /// <summary>
        /// Builds a shape, or gives the reason it cannot be built instead of throwing it.
        /// </summary>
        protected static Return<T> TryConstruct<T>(Func<T> construct) where T : BaseParametricShape
        {
            try
            {
                return construct();
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Rebuilds the outline and the properties from the dimensions. valueChanged is true when
        /// all the dimensions have just been given (built, copied or read): bad ones then throw with
        /// the text of ValidateDimensions. A single dimension set through its property may pass
        /// through bad combinations on the way to the next one, so then bad dimensions only clear
        /// the properties, and HasValidDimensions tells.
        /// </summary>
        protected void SetupShape(bool valueChanged = false)
        {
            mOutline.Clear();
            mProperties = null;
            mJ = null;
            mCw = null;
            mShearCenterX = 0;
            mShearCenterY = 0;

            string error = ValidateDimensions();
            if (error != null)
            {
                if (valueChanged)
                    throw new IXRARIXException(error);
                return;
            }
            SetupShapeOutline();
            CalculateProperties();
        }

        protected abstract void SetupShapeOutline();

        protected abstract void CalculateProperties();

        /// <summary>
        /// Works out the properties of the region the outline, second outline and hole bound.
        /// </summary>
        protected void CalculatePropertiesUsingShapeCalculator()
        {
            var edges = mOutline.Concat(mOutline2 ?? Enumerable.Empty<ShapeEdge>()).Concat(mHole ?? Enumerable.Empty<ShapeEdge>()).ToList();
            mProperties = SectionCalculator.Calculate(edges);
            mCentroidX = mProperties.CentroidX + edges.Max(e => e.Extent(-1, 0));
            mCentroidY = mProperties.CentroidY + edges.Max(e => e.Extent(0, -1));
            mIx = mProperties.Ix;
        }

        protected void SetCalculatedJ(double j)
        {
            mJ = j;
        }

        /// <summary>
        /// See PropertyWarning.
        /// </summary>
        protected virtual string JWarning()
        {
            return null;
        }

        /// <summary>
        /// Adds the straight edge from (x1, y1) to (x2, y2) to the outline. The flag is that of
        /// AddCurvedEdge; a straight edge does not turn, so it changes nothing.
        /// </summary>
        public static void AddStraightEdge(double x1, double y1, double x2, double y2, List<ShapeEdge> outline, bool reversed = false)
        {
            outline.Add(new ShapeEdge(new Point3D(x1, y1), new Point3D(x2, y2)));
        }

        public static void AddStraightEdge(Point3D start, Point3D end, List<ShapeEdge> outline, bool reversed = false)
        {
            AddStraightEdge(start.X, start.Y, end.X, end.Y, outline, reversed);
        }

        /// <summary>
        /// Adds the arc from start to end about center, turning as sweep says. The inside of a bend
        /// passes reversed: it is walked clockwise, against the run of the outline. The sweep
        /// already says so, so the flag only names it.
        /// </summary>
        public static void AddCurvedEdge(Point3D start, Point3D end, Point3D center, Sweep sweep, List<ShapeEdge> outline, bool reversed = false)
        {
            outline.Add(new ShapeEdge(start, end, center, sweep));
        }

        /// <summary>
        /// Writes the name in a block of its own; each shape writes its dimensions after it.
        /// </summary>
        public virtual void Write(BinaryWriter stream)
        {
            stream.Write(20140923);
            stream.Write(mName);
            stream.Write(20140923);
        }

        public virtual void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "Parametric Shape", 20140923);
            mName = stream.ReadString();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// True when the other shape has this one's name; each shape then compares its dimensions.
        /// </summary>
        public virtual bool IsSameShape(BaseParametricShape shape)
        {
            return shape != null && shape.Name == mName;
        }
    }
}
