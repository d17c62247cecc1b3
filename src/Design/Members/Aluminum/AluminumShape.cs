using IXRARIX.Core.Geometry;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Core.Utility;
using System;

namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// An aluminum member's section and material as the ADM 2015 checks read them. The checks'
    /// z axis is the strong one and y the weak one: when the section's Ix is less than its Iy (a
    /// rotated section) the strong axis is the section's y axis. A positive Mz compresses the
    /// minus side of the strong axis and a positive My the plus side of the weak axis. Depth and
    /// width are those of section tables (a zee's width is one flange's); thicknesses are uniform
    /// except a flange that tapers from tf at the web to tfTip at its tip. In a heat-affected zone
    /// the welded strengths apply.
    /// </summary>
    public class AluminumShape
    {
        public enum ShapeType
        {
            IShape,
            Channel,
            Tee,
            Angle,
            Zee,
            RectangularTube,
            Pipe,
            Rectangle,
            Circle
        }

        /// <summary>
        /// How an element's edges are supported (ADM B.5.4).
        /// </summary>
        public enum ElementSupportType
        {
            OneEdge,
            BothEdges,
            BothEdges_Curved
        }

        /// <summary>
        /// The stresses the buckling constants of ADM Tables B.4.1 and B.4.2 are given for.
        /// </summary>
        public enum MemberAndStressType
        {
            /// <summary>Bc, Dc, Cc: columns and beam flanges.</summary>
            BeamColumnFlange_Compression,
            /// <summary>Bp, Dp, Cp: flat elements in uniform compression.</summary>
            AxialFlat_Compression,
            /// <summary>Bt, Dt, Ct: round tubes in uniform compression.</summary>
            AxialCurved_Compression,
            /// <summary>Bbr, Dbr, Cbr: flat elements in flexure.</summary>
            BendingFlat_Compression,
            /// <summary>Btb, Dtb, Ctb: round tubes in flexure.</summary>
            BendingCurved_Compression,
            /// <summary>Bs, Ds, Cs: flat elements in shear.</summary>
            ShearFlat
        }

        private readonly ShapeType mType;
        private readonly double mDepth;
        private readonly double mWidth;
        private readonly double mTfRoot;
        private readonly double mTfTip;
        private readonly double mTw;
        private readonly SimpleProperties mShape;
        private readonly double mJ;
        private readonly double? mCw;
        private readonly double mXo;
        private readonly double mYo;
        private readonly double mB1;
        private readonly double mE;
        private readonly AluminumMaterialOverrides mMaterial;
        private readonly bool mIsHeatAffected;

        /// <summary>
        /// From the section: its type and dimensions, its properties, its torsion and warping
        /// constants (Cw null where not worked out), its shear centre measured from the centroid
        /// along the section's x and y, and its asymmetry parameter B1 (a tee's monosymmetry
        /// parameter, an angle's beta about axis 1, 0 for other shapes); the modulus of elasticity
        /// of the member's material, the alloy's properties and whether the section is in a
        /// heat-affected zone.
        /// </summary>
        public AluminumShape(ShapeType type, double depth, double width, double tf, double tw, double tfTip, SimpleProperties properties,
            double J, double? Cw, double xo, double yo, double B1, double E, AluminumMaterialOverrides material, bool isHeatAffected)
        {
            Debugging.AssertObject(properties, "properties sent to AluminumShape");
            Debugging.AssertObject(material, "material sent to AluminumShape");

            mType = type;
            mDepth = depth;
            mWidth = width;
            mTfRoot = tf;
            mTfTip = tfTip;
            mTw = tw;
            mShape = properties;
            mJ = J;
            mCw = Cw;
            mXo = xo;
            mYo = yo;
            mB1 = B1;
            mE = E;
            mMaterial = material;
            mIsHeatAffected = isHeatAffected;
        }

        public ShapeType Type => mType;

        /// <summary>
        /// The section's properties, about its own x and y axes.
        /// </summary>
        public SimpleProperties Shape => mShape;

        public double Depth => mDepth;

        public double Width => mWidth;

        /// <summary>
        /// The flange thickness; the average of a tapered flange.
        /// </summary>
        public double Tf => (mTfRoot + mTfTip) / 2;

        public double Tw => mTw;

        internal double TfRoot => mTfRoot;

        internal double TfTip => mTfTip;

        /// <summary>
        /// From the centroid to the extreme fibres on the minus x side (a channel's web back) and
        /// on the minus y side (a tee's stem tip).
        /// </summary>
        public double x => mShape.Iy / mShape.SyMinus;

        public double y => mShape.Ix / mShape.SxMinus;

        public bool IsIShape => mType == ShapeType.IShape;
        public bool IsChannel => mType == ShapeType.Channel;
        public bool IsTee => mType == ShapeType.Tee;
        public bool IsAngle => mType == ShapeType.Angle;
        public bool IsZee => mType == ShapeType.Zee;
        public bool IsRectangularTube => mType == ShapeType.RectangularTube;
        public bool IsPipe => mType == ShapeType.Pipe;
        public bool IsRectangle => mType == ShapeType.Rectangle;
        public bool IsCircle => mType == ShapeType.Circle;

        public bool IsTaperedChannel => IsChannel && !DoubleUtility.Equals(mTfRoot, mTfTip);

        public bool IsDoublySymmetric => IsIShape || IsRectangularTube || IsPipe || IsRectangle || IsCircle;

        /// <summary>
        /// Symmetric about one axis only. A zee (point symmetric) and an angle count as neither.
        /// </summary>
        public bool IsSinglySymmetric => IsChannel || IsTee;

        public bool IsTorsionallyOpen => IsIShape || IsChannel || IsTee || IsAngle || IsZee;

        /// <summary>
        /// Flange width over thickness: an outstand of an I or a tee, a channel's, zee's or
        /// angle's flange, a tube's flange between its webs; a pipe's mean radius over its wall.
        /// Solid sections have no elements (0).
        /// </summary>
        public double b_t
        {
            get
            {
                switch (mType)
                {
                    case ShapeType.IShape:
                    case ShapeType.Tee:
                        return (mWidth - mTw) / 2 / Tf;
                    case ShapeType.Channel:
                    case ShapeType.Zee:
                    case ShapeType.Angle:
                        return (mWidth - mTw) / Tf;
                    case ShapeType.RectangularTube:
                        return (mWidth - 2 * mTw) / Tf;
                    case ShapeType.Pipe:
                        return (mDepth - mTw) / 2 / mTw;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Web height over thickness, between the flanges (from the flange of a tee or an angle);
        /// a pipe's mean radius over its wall.
        /// </summary>
        public double h_tw
        {
            get
            {
                switch (mType)
                {
                    case ShapeType.IShape:
                    case ShapeType.Channel:
                    case ShapeType.Zee:
                    case ShapeType.RectangularTube:
                        return (mDepth - 2 * Tf) / mTw;
                    case ShapeType.Tee:
                    case ShapeType.Angle:
                        return (mDepth - Tf) / mTw;
                    case ShapeType.Pipe:
                        return (mDepth - mTw) / 2 / mTw;
                    default:
                        return 0;
                }
            }
        }

        private bool IsRotated => mShape.Ix < mShape.Iy;

        public double A => mShape.Area;

        public double Iz => IsRotated ? mShape.Iy : mShape.Ix;

        public double Iy => IsRotated ? mShape.Ix : mShape.Iy;

        public double rz => IsRotated ? mShape.ry : mShape.rx;

        public double ry => IsRotated ? mShape.rx : mShape.ry;

        public double I1 => mShape.I1;

        public double I2 => mShape.I2;

        public double S1plus => mShape.S1Plus;

        public double S2plus => mShape.S2Plus;

        /// <summary>
        /// Plastic moduli about the section's x and y axes; 0 when they were not worked out.
        /// </summary>
        public double ZSecX => mShape.Zx ?? 0;

        public double ZSecY => mShape.Zy ?? 0;

        public double SzCompression(bool positiveM) => positiveM ? StrongMinus : StrongPlus;

        public double SzTension(bool positiveM) => positiveM ? StrongPlus : StrongMinus;

        public double SyCompression(bool positiveM) => positiveM ? WeakPlus : WeakMinus;

        public double SyTension(bool positiveM) => positiveM ? WeakMinus : WeakPlus;

        private double StrongPlus => IsRotated ? mShape.SyPlus : mShape.SxPlus;

        private double StrongMinus => IsRotated ? mShape.SyMinus : mShape.SxMinus;

        private double WeakPlus => IsRotated ? mShape.SxPlus : mShape.SyPlus;

        private double WeakMinus => IsRotated ? mShape.SxMinus : mShape.SyMinus;

        public double J => mJ;

        public double? Cw => mCw;

        public double B1 => mB1;

        /// <summary>
        /// Polar radius of gyration about the shear centre.
        /// </summary>
        public double ro => Math.Sqrt(mXo * mXo + mYo * mYo + (mShape.Ix + mShape.Iy) / A);

        /// <summary>
        /// The flexural constant 1 - (xo² + yo²)/ro².
        /// </summary>
        public double H => 1 - (mXo * mXo + mYo * mYo) / (ro * ro);

        /// <summary>
        /// The shear centre from the centroid along the principal axes 1 (X) and 2 (Y).
        /// </summary>
        public Point3D PrincipalShearCenter
        {
            get
            {
                double cos = Math.Cos(mShape.PrincipalAngle);
                double sin = Math.Sin(mShape.PrincipalAngle);
                return new Point3D(mXo * cos + mYo * sin, -mXo * sin + mYo * cos);
            }
        }

        public double E => mE;

        /// <summary>
        /// The shear modulus, from Poisson's ratio 0.33 (ADM A.3).
        /// </summary>
        public double G => mE / 2.66;

        public bool IsHeatAffected => mIsHeatAffected;

        /// <summary>
        /// An artificially aged temper (T5 to T9) out of a heat-affected zone, which takes the
        /// buckling constants of ADM Table B.4.2; all others take Table B.4.1.
        /// </summary>
        public bool IsArtificiallyAged => mMaterial.IsArtificiallyAged && !mIsHeatAffected;

        public double Ftu => mIsHeatAffected ? mMaterial.Ftuw : mMaterial.Ftu;

        public double Fty => mIsHeatAffected ? mMaterial.Ftyw : mMaterial.Fty;

        public double Fcy => mIsHeatAffected ? mMaterial.Fcyw : mMaterial.Fcy;

        /// <summary>
        /// The shear strengths, 0.6 of the tensile ones (ADM A.3.1).
        /// </summary>
        public double Fsu => 0.6 * Ftu;

        public double Fsy => 0.6 * Fty;

        public double kt => mMaterial.Kt;
    }
}
