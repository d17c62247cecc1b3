using static System.Math;
using ShapeType = IXRARIX.Design.Members.Aluminum.AluminumShape.ShapeType;

namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The two element groups of the weighted average method for local buckling in flexure
    /// (ADM F.3.1), Mn = Ff·If/ccf + Fw·Iw/ccw: the flange group, whose elements are in uniform
    /// compression, and the web group, whose elements are in flexure, each with its moment of
    /// inertia about the neutral axis and the distance from that axis to its extreme fibre. The
    /// flange group is that of the cases ADM2015Eqns.MnLB weighs with a flange stress: both
    /// flanges of an I, channel, zee or tube in bending about its x axis, a tube's webs about its
    /// y axis, a channel's web when the bending compresses it, a tee's flange when the bending
    /// compresses it. Otherwise the whole section is the web group.
    /// </summary>
    public sealed class FlexureProperties
    {
        private readonly double mIf;
        private readonly double mCcf;
        private readonly double mIw;
        private readonly double mCcw;

        private FlexureProperties(double If, double ccf, double Iw, double ccw)
        {
            mIf = If;
            mCcf = ccf;
            mIw = Iw;
            mCcw = ccw;
        }

        public double If => mIf;

        public double Ccf => mCcf;

        public double Iw => mIw;

        public double Ccw => mCcw;

        /// <summary>
        /// The groups for bending about the weak (isWeak) or strong axis, with a positive or
        /// negative moment (see AluminumShape for which side each compresses).
        /// </summary>
        public static FlexureProperties Calc(AluminumShape a, bool isWeak, bool positiveM)
        {
            bool aboutX = isWeak == (a.Shape.Ix < a.Shape.Iy);
            bool plusCompressed = isWeak ? positiveM : !positiveM;
            double I = aboutX ? a.Shape.Ix : a.Shape.Iy;
            // From the neutral axis to the section's minus and plus extreme fibres.
            double minus = aboutX ? a.y : a.x;
            double plus = (aboutX ? a.Shape.Depth : a.Shape.Width) - minus;
            double h = a.Depth - 2 * a.Tf;

            switch (a.Type)
            {
                case ShapeType.IShape:
                case ShapeType.Channel:
                case ShapeType.Zee:
                case ShapeType.RectangularTube:
                    if (aboutX)
                    {
                        double webs = ShapeProperties.Aweb(a) * h * h / 12;
                        return new FlexureProperties(I - webs, Max(minus, plus), webs, h / 2);
                    }
                    if (a.IsRectangularTube)
                    {
                        double b = a.Width - 2 * a.Tw;
                        double flanges = 2 * a.Tf * b * b * b / 12;
                        return new FlexureProperties(I - flanges, Max(minus, plus), flanges, b / 2);
                    }
                    if (a.IsChannel && !plusCompressed)
                    {
                        // The web, from the back at the minus side, about the neutral axis.
                        double web = h * Pow(a.Tw, 3) / 12 + h * a.Tw * Pow(minus - a.Tw / 2, 2);
                        return new FlexureProperties(web, minus, I - web, Max(minus, plus));
                    }
                    break;
                case ShapeType.Tee:
                    if (aboutX && plusCompressed)
                    {
                        // The flange, at the plus side, about the neutral axis.
                        double flange = a.Width * Pow(a.Tf, 3) / 12 + a.Width * a.Tf * Pow(plus - a.Tf / 2, 2);
                        return new FlexureProperties(flange, plus, I - flange, Max(minus, plus - a.Tf));
                    }
                    break;
            }
            return new FlexureProperties(0, Max(minus, plus), I, Max(minus, plus));
        }
    }
}
