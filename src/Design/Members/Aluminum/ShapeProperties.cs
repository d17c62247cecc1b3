using System;
using static System.Math;
using MemberAndStressType = IXRARIX.Design.Members.Aluminum.AluminumShape.MemberAndStressType;
using ShapeType = IXRARIX.Design.Members.Aluminum.AluminumShape.ShapeType;

namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The buckling constants and post-buckling factors of the ADM 2015 Specification (Tables
    /// B.4.1 and B.4.2 by the temper, B.4.3 for k1 and k2) worked out from a shape's strengths,
    /// and the element areas and thicknesses the equations weigh.
    /// </summary>
    public static class ShapeProperties
    {
        /// <summary>
        /// The intercept B of a stress's buckling curve. Round tubes in flexure use the lesser of
        /// Fty and Fcy.
        /// </summary>
        public static double BucklingConstantB(AluminumShape a, MemberAndStressType type)
        {
            bool aged = a.IsArtificiallyAged;
            switch (type)
            {
                case MemberAndStressType.BeamColumnFlange_Compression:
                    return a.Fcy * (1 + Sqrt(a.Fcy / (aged ? 2250 : 1000)));
                case MemberAndStressType.AxialFlat_Compression:
                    return a.Fcy * (1 + Cbrt(a.Fcy) / (aged ? 11.4 : 7.6));
                case MemberAndStressType.AxialCurved_Compression:
                    return a.Fcy * (1 + Pow(a.Fcy, 0.2) / (aged ? 8.7 : 5.8));
                case MemberAndStressType.BendingFlat_Compression:
                    return 1.3 * a.Fcy * (1 + Cbrt(a.Fcy) / (aged ? 13.3 : 7));
                case MemberAndStressType.BendingCurved_Compression:
                    double Fy = Min(a.Fty, a.Fcy);
                    return 1.5 * Fy * (1 + Pow(Fy, 0.2) / (aged ? 8.7 : 5.8));
                case MemberAndStressType.ShearFlat:
                    return a.Fsy * (1 + Cbrt(a.Fsy) / (aged ? 9.3 : 6.2));
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// The slope D of a stress's buckling curve.
        /// </summary>
        public static double BucklingConstantD(AluminumShape a, MemberAndStressType type)
        {
            double B = BucklingConstantB(a, type);
            switch (type)
            {
                case MemberAndStressType.AxialCurved_Compression:
                    return B / (a.IsArtificiallyAged ? 4.5 : 3.7) * Cbrt(B / a.E);
                case MemberAndStressType.BendingCurved_Compression:
                    return B / 2.7 * Cbrt(B / a.E);
                default:
                    return a.IsArtificiallyAged ? B / 10 * Sqrt(B / a.E) : B / 20 * Sqrt(6 * B / a.E);
            }
        }

        /// <summary>
        /// The slenderness C where the inelastic buckling line meets the elastic curve.
        /// </summary>
        public static double BucklingConstantC(AluminumShape a, MemberAndStressType type)
        {
            double B = BucklingConstantB(a, type);
            double D = BucklingConstantD(a, type);
            switch (type)
            {
                case MemberAndStressType.AxialCurved_Compression:
                    return CurvedIntersection(B, D, a.E);
                case MemberAndStressType.BendingCurved_Compression:
                    const MemberAndStressType t = MemberAndStressType.AxialCurved_Compression;
                    return Pow((B - BucklingConstantB(a, t)) / (D - BucklingConstantD(a, t)), 2);
                case MemberAndStressType.BendingFlat_Compression:
                    return a.IsArtificiallyAged ? 0.29 * B / D : 2 * B / (3 * D);
                default:
                    return a.IsArtificiallyAged ? 0.41 * B / D : 2 * B / (3 * D);
            }
        }

        /// <summary>
        /// Ct, which the tables leave to be found where Bt - Dt·√λ meets the curved elastic
        /// stress: the first slenderness where the line is no longer below, bracketed in steps of
        /// 1 and then halved to 0.001. Past the line's zero there is no meeting and its zero is
        /// returned.
        /// </summary>
        static double CurvedIntersection(double B, double D, double E)
        {
            Func<double, double> gap = lambda => ADM2015Eqns.CurvedInelastic(B, D, lambda) - ADM2015Eqns.CurvedElastic(lambda, E);
            double end = Pow(B / D, 2);
            double high = 1;
            while (gap(high) < 0 && high < end)
                high++;
            if (high >= end)
                return end;

            double low = high - 1;
            while (high - low > 0.001)
            {
                double mid = (low + high) / 2;
                if (gap(mid) < 0)
                    low = mid;
                else
                    high = mid;
            }
            return (low + high) / 2;
        }

        /// <summary>
        /// k1 of Table B.4.3: 0.50 in flexure and for other tempers, 0.35 for artificially aged
        /// tempers in uniform compression.
        /// </summary>
        public static double PostBucklingK1(AluminumShape a, bool isFlexure) => !isFlexure && a.IsArtificiallyAged ? 0.35 : 0.50;

        /// <summary>
        /// k2 of Table B.4.3: 2.04 in flexure and for other tempers, 2.27 for artificially aged
        /// tempers in uniform compression.
        /// </summary>
        public static double PostBucklingK2(AluminumShape a, bool isFlexure) => !isFlexure && a.IsArtificiallyAged ? 2.27 : 2.04;

        /// <summary>
        /// The flanges' full area: both of an I, a channel, a zee or a tube; the one of a tee or
        /// the horizontal leg of an angle. Round and solid sections have none.
        /// </summary>
        public static double Aflange(AluminumShape a)
        {
            switch (a.Type)
            {
                case ShapeType.IShape:
                case ShapeType.Channel:
                case ShapeType.Zee:
                case ShapeType.RectangularTube:
                    return 2 * a.Width * a.Tf;
                case ShapeType.Tee:
                case ShapeType.Angle:
                    return a.Width * a.Tf;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The webs' area between the flanges (from the flange of a tee or an angle).
        /// </summary>
        public static double Aweb(AluminumShape a) => WebCount(a) * a.h_tw * a.Tw * a.Tw;

        /// <summary>
        /// The webs' area over the full depth, which carries strong-axis shear.
        /// </summary>
        public static double AwShear(AluminumShape a) => WebCount(a) * a.Depth * a.Tw;

        static int WebCount(AluminumShape a)
        {
            switch (a.Type)
            {
                case ShapeType.RectangularTube:
                    return 2;
                case ShapeType.Pipe:
                case ShapeType.Rectangle:
                case ShapeType.Circle:
                    return 0;
                default:
                    return 1;
            }
        }

        public static double Tfmax(AluminumShape a) => Max(a.TfRoot, a.TfTip);

        public static double Tfmin(AluminumShape a) => Min(a.TfRoot, a.TfTip);

        /// <summary>
        /// Webs are of uniform thickness.
        /// </summary>
        public static double Twmax(AluminumShape a) => a.Tw;

        public static double Twmin(AluminumShape a) => a.Tw;
    }
}
