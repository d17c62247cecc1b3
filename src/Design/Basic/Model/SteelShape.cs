using System;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Data.Shapes;

namespace IXRARIX.Design.Basic.Model
{
    /// <summary>
    /// A member's steel section as the specifications check it: its kind, dimensions, section
    /// properties, torsion constants and material. x and y are the section's centroidal axes
    /// (y up, toward the flange of a tee, the vertical leg of an angle); the member's strong
    /// direction z is the section's x axis and its weak direction y the section's y axis. The
    /// Geo values are about the section axes; Iz, Iy, Rz and Ry are principal values, Iz about
    /// the principal axis nearer to x (they are the section values for every symmetric shape).
    /// </summary>
    public sealed class SteelShape
    {
        public enum ShapeType
        {
            IShape,
            Channel,
            Tee,
            Angle,
            DoubleAngle,
            RectangularTube,
            Pipe,
            Rectangle,
            Circle
        }

        private readonly ShapeType mType;
        private readonly IParametricBase mShape;
        private readonly double mDepth;
        private readonly double mWidth;
        private readonly double mTf;
        private readonly double mTw;
        private readonly double? mSpacing;
        private readonly SimpleProperties mProperties;
        private readonly double mJ;
        private readonly double? mCw;
        private readonly double mShearCenterX;
        private readonly double mShearCenterY;
        private readonly double mFy;
        private readonly double mE;
        private readonly double mG;
        private readonly double? mKdes;

        /// <summary>
        /// Depth and width are overall; tf and tw are the flange and web thicknesses (the leg
        /// thicknesses of an angle, horizontal and vertical; the wall of a tube or pipe); spacing
        /// is the gap between double angles (null for other shapes), whose width includes it.
        /// Cw is null where it is not known; the shear centre is measured from the centroid. kdes is
        /// the published distance from a flange's outer face to the toe of the web fillet of a
        /// rolled I-shape (null where it is not known).
        /// </summary>
        public SteelShape(ShapeType type, IParametricBase shape, double depth, double width, double tf, double tw, double? spacing,
                          SimpleProperties properties, double J, double? Cw, double shearCenterX, double shearCenterY, double Fy, double E, double G,
                          double? kdes = null)
        {
            mType = type;
            mShape = shape;
            mDepth = depth;
            mWidth = width;
            mTf = tf;
            mTw = tw;
            mSpacing = spacing;
            mProperties = properties;
            mJ = J;
            mCw = Cw;
            mShearCenterX = shearCenterX;
            mShearCenterY = shearCenterY;
            mFy = Fy;
            mE = E;
            mG = G;
            mKdes = kdes;
        }

        public ShapeType Type => mType;

        /// <summary>
        /// The section the shape was made from.
        /// </summary>
        public IParametricBase Shape => mShape;

        public SimpleProperties Properties => mProperties;

        public double Depth => mDepth;

        public double Width => mWidth;

        public double Tf => mTf;

        public double Tw => mTw;

        public double? Spacing => mSpacing;

        public double J => mJ;

        public double? Cw => mCw;

        public double Fy => mFy;

        public double E => mE;

        public double G => mG;

        public bool IsIShape => mType == ShapeType.IShape;

        public bool IsChannel => mType == ShapeType.Channel;

        public bool IsTee => mType == ShapeType.Tee;

        public bool IsAngle => mType == ShapeType.Angle;

        public bool IsDoubleAngle => mType == ShapeType.DoubleAngle;

        public bool IsRectTube => mType == ShapeType.RectangularTube;

        public bool IsPipe => mType == ShapeType.Pipe;

        public bool IsRectangle => mType == ShapeType.Rectangle;

        public bool IsRound => mType == ShapeType.Circle;

        public bool IsDoublySymmetric => IsIShape || IsRectTube || IsPipe || IsRectangle || IsRound;

        public bool IsOnlySinglySymmetric => IsChannel || IsTee || IsDoubleAngle;

        /// <summary>
        /// Thin-walled open sections, which can buckle in torsion; tubes, pipes and solid bars
        /// cannot.
        /// </summary>
        public bool IsTorsionallyOpen => IsIShape || IsChannel || IsTee || IsAngle || IsDoubleAngle;

        /// <summary>
        /// The flange slenderness: half the flange of an I-shape or tee, a channel's flange, an
        /// angle's horizontal leg (one outstanding leg of double angles), a tube's flat width
        /// (less three walls), a pipe's D/t; the width over the depth of a solid bar.
        /// </summary>
        public double b_t
        {
            get
            {
                switch (mType)
                {
                    case ShapeType.IShape:
                    case ShapeType.Tee: return mWidth / (2.0 * mTf);
                    case ShapeType.Channel:
                    case ShapeType.Angle: return mWidth / mTf;
                    case ShapeType.DoubleAngle: return (mWidth - mSpacing.GetValueOrDefault()) / 2.0 / mTf;
                    case ShapeType.RectangularTube: return (mWidth - 3.0 * mTf) / mTf;
                    case ShapeType.Pipe: return mDepth / mTf;
                    default: return mWidth / mDepth;
                }
            }
        }

        /// <summary>
        /// The web slenderness: the clear web between the flanges, a tee's stem or an angle's
        /// vertical leg, a tube's flat depth (less three walls), a pipe's D/t; the depth over the
        /// width of a solid bar.
        /// </summary>
        public double h_tw
        {
            get
            {
                switch (mType)
                {
                    case ShapeType.IShape:
                    case ShapeType.Channel: return (mDepth - 2.0 * mTf) / mTw;
                    case ShapeType.Tee:
                    case ShapeType.Angle:
                    case ShapeType.DoubleAngle:
                    case ShapeType.Pipe: return mDepth / mTw;
                    case ShapeType.RectangularTube: return (mDepth - 3.0 * mTw) / mTw;
                    default: return mDepth / mWidth;
                }
            }
        }

        /// <summary>
        /// The web slenderness as AISC 360-10 takes it (B4.1, G2.1): for a rolled I-shape whose
        /// kdes is known, the clear height less the fillets, (d - 2kdes)/tw; otherwise h_tw.
        /// </summary>
        public double h_twAisc => IsIShape && mKdes.HasValue ? (mDepth - 2.0 * mKdes.Value) / mTw : h_tw;

        public double Area => mProperties.Area;

        public double IxGeo => mProperties.Ix;

        public double IyGeo => mProperties.Iy;

        public double Iz => IxGeo >= IyGeo ? mProperties.I1 : mProperties.I2;

        public double Iy => IxGeo >= IyGeo ? mProperties.I2 : mProperties.I1;

        public double Rz => Math.Sqrt(Iz / Area);

        public double Ry => Math.Sqrt(Iy / Area);

        /// <summary>
        /// The smaller elastic section modulus about the strong (x) and weak (y) axes.
        /// </summary>
        public double SzMinimum => Math.Min(mProperties.SxPlus, mProperties.SxMinus);

        public double SyMinimum => Math.Min(mProperties.SyPlus, mProperties.SyMinus);

        /// <summary>
        /// The plastic section moduli about the section axes; one not worked out counts as none.
        /// </summary>
        public double ZSecX => mProperties.Zx ?? 0.0;

        public double ZSecY => mProperties.Zy ?? 0.0;

        /// <summary>
        /// The shear centre from the centroid along the major (X) and minor (Y) principal axes.
        /// </summary>
        public (double X, double Y) PrincipalShearCenter
        {
            get
            {
                double angle = mProperties.PrincipalAngle;
                return (mShearCenterX * Math.Cos(angle) + mShearCenterY * Math.Sin(angle), mShearCenterY * Math.Cos(angle) - mShearCenterX * Math.Sin(angle));
            }
        }

        /// <summary>
        /// The polar radius of gyration about the shear centre, ro² = xo² + yo² + (Ix + Iy)/A
        /// (AISC 360-10 E4-11).
        /// </summary>
        public double ro => Math.Sqrt(mShearCenterX * mShearCenterX + mShearCenterY * mShearCenterY + (IxGeo + IyGeo) / Area);

        /// <summary>
        /// The flexural constant H = 1 - (xo² + yo²)/ro² (AISC 360-10 E4-10).
        /// </summary>
        public double H => 1.0 - (mShearCenterX * mShearCenterX + mShearCenterY * mShearCenterY) / (ro * ro);
    }
}
