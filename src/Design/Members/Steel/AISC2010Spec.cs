using System;
using IXRARIX.Core.Units;
using IXRARIX.Design.Basic.Model;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// The AISC 360-10 (LRFD) checks CISC2014Spec hands on: the bending of single angles (F10),
    /// of tees and double angles (F9 in the plane of symmetry; about the axis of symmetry as the
    /// minor axis of F6), and torsion (H3; for open sections with the stresses of AISC Design
    /// Guide 9). A positive moment puts the positive side of the section (+y for Mz, +x for My)
    /// in tension: a tee's flange, or the toe of an angle's vertical leg, is at +y, and the toe
    /// of an angle's horizontal leg at +x. Axial force has no part in these bending checks.
    /// </summary>
    public class AISC2010Spec
    {
        public static readonly AISC2010Spec LRFD = new AISC2010Spec();

        /// <summary>
        /// Resistance factors for flexure (F1) and torsion (H3).
        /// </summary>
        private const double PhiB = 0.9;
        private const double PhiT = 0.9;

        private AISC2010Spec()
        {
        }

        /// <summary>
        /// Bending about the section's x axis of an angle (F10), or of a tee or double angle (F9).
        /// </summary>
        public CheckUnity CheckStrongBending(SteelShape shape, double Mz, double Fx, double Lb, double Cb)
        {
            SpecCapacity capacity = shape.IsAngle ? AngleBending(shape, Mz < 0.0, false, Lb, Cb) : TeeBending(shape, Mz > 0.0, Lb);
            return new CheckUnity(Mz, PhiB, capacity);
        }

        /// <summary>
        /// Bending about the section's y axis of an angle (F10), or of a tee or double angle about
        /// its axis of symmetry (F6).
        /// </summary>
        public CheckUnity CheckWeakBending(SteelShape shape, double My, double Fx, double Lb)
        {
            SpecCapacity capacity = shape.IsAngle ? AngleBending(shape, My < 0.0, true, Lb, 1.0) : TeeMinorBending(shape);
            return new CheckUnity(My, PhiB, capacity);
        }

        /// <summary>
        /// Shear stress from torsion. Round and rectangular HSS: Tn = Fcr·C (H3-1). Other shapes:
        /// τ = G·t·φ' + E·Sw·φ'''/tf (Design Guide 9, 4.1 and 4.2a) against 0.6Fy (H3-8), with
        /// φ' = Tx/(G·J) and no warping where the derivatives are not given.
        /// </summary>
        public CheckUnity CheckTorsionShear(SteelShape shape, double Tx, double? phi1, double? phi3, double L)
        {
            if (shape.IsRectTube || shape.IsPipe)
            {
                return new CheckUnity(Tx, PhiT, HSSTorsion(shape, L));
            }
            double twist = phi1 ?? Tx / (shape.G * shape.J);
            double statical = WarpingStatical(shape);
            double stress = shape.G * TorsionThickness(shape) * Math.Abs(twist) + (statical > 0.0 ? shape.E * statical * Math.Abs(phi3 ?? 0.0) / shape.Tf : 0.0);
            return new CheckUnity(stress, PhiT, new SpecCapacity(0.6 * shape.Fy, ETUnit.STRESS_UNIT, "AISC 360-10 H3-8"));
        }

        /// <summary>
        /// Warping normal stress σw = E·Wn·φ'' (Design Guide 9, 4.3a) against Fy (H3-7). Only
        /// I-shapes and channels warp enough to count.
        /// </summary>
        public CheckUnity CheckTorsionNormal(SteelShape shape, double phi2)
        {
            double stress = shape.E * NormalizedWarping(shape) * Math.Abs(phi2);
            return new CheckUnity(stress, PhiT, new SpecCapacity(shape.Fy, ETUnit.STRESS_UNIT, "AISC 360-10 H3-7"));
        }

        /// <summary>
        /// HSS: (Pr/Pc + Mr/Mc) + (Vr/Vc + Tr/Tc)² (H3-6), used also where Tr is at most 0.2Tc,
        /// which H3.2 lets be checked by H1 alone. Open sections (H3.3): the normal stress ratios
        /// add the warping stress, and the larger shear ratio adds the torsional shear.
        /// </summary>
        public CheckUnity CheckCombinedTorsion(SteelShape shape, double unityP, double unityMz, double unityMy, double unityVz, double unityVy, double Tx, double? phi1, double? phi2, double? phi3, double L)
        {
            double shear = Math.Max(unityVz, unityVy);
            double torsion = CheckTorsionShear(shape, Tx, phi1, phi3, L).Ratio;
            if (shape.IsRectTube || shape.IsPipe)
            {
                return new CheckUnity(unityP + unityMz + unityMy + Math.Pow(shear + torsion, 2.0), "AISC 360-10 H3-6").WithDetail("Tr/Tc", torsion, ETUnit.UNITLESS_UNIT);
            }
            double warping = CheckTorsionNormal(shape, phi2 ?? 0.0).Ratio;
            CheckUnity normal = new CheckUnity(unityP + unityMz + unityMy + warping, "AISC 360-10 H3.3 (normal stress)").WithDetail("fw/Fy", warping, ETUnit.UNITLESS_UNIT);
            CheckUnity shearing = new CheckUnity(shear + torsion, "AISC 360-10 H3.3 (shear stress)").WithDetail("fv/Fv (torsion)", torsion, ETUnit.UNITLESS_UNIT);
            return CheckUnityComparer.Worst(normal, shearing);
        }

        /// <summary>
        /// F10: yielding, 1.5My (F10-1); lateral-torsional buckling where Lb is not zero (F10-2,
        /// F10-3) with Me of an angle bent about a geometric axis (F10-6a toe in compression, F10-6b
        /// toe in tension; b the shorter leg, Cb at most 1.5), and then My and Sc are 0.8 of their
        /// geometric values; local buckling of the compressed leg (F10-7, F10-8). The compressed
        /// leg is the one whose toe is compressed, else the other, compressed along its length.
        /// </summary>
        private static SpecCapacity AngleBending(SteelShape shape, bool toeInCompression, bool isWeak, double Lb, double Cb)
        {
            double factor = Lb > 0.0 ? 0.8 : 1.0;
            double yieldMoment = factor * shape.Fy * (isWeak ? shape.SyMinimum : shape.SzMinimum);
            SpecCapacity yielding = new SpecCapacity(1.5 * yieldMoment, ETUnit.MOMENT_UNIT, "AISC 360-10 F10-1");
            SpecCapacity buckling = null;
            if (Lb > 0.0)
            {
                double b = Math.Min(shape.Depth, shape.Width);
                double t = shape.Tf;
                double root = Math.Sqrt(1.0 + 0.78 * Math.Pow(Lb * t / (b * b), 2.0));
                double elastic = 0.66 * shape.E * Math.Pow(b, 4.0) * t * Math.Min(Cb, 1.5) / (Lb * Lb) * (toeInCompression ? root - 1.0 : root + 1.0);
                buckling = elastic <= yieldMoment
                    ? new SpecCapacity((0.92 - 0.17 * elastic / yieldMoment) * elastic, ETUnit.MOMENT_UNIT, "AISC 360-10 F10-2")
                    : new SpecCapacity(Math.Min((1.92 - 1.17 * Math.Sqrt(yieldMoment / elastic)) * yieldMoment, 1.5 * yieldMoment), ETUnit.MOMENT_UNIT, "AISC 360-10 F10-3");
                buckling = buckling.WithDetail("Me", ETUnit.MOMENT_UNIT, elastic);
            }
            // The vertical leg's toe is at +y and the horizontal leg's at +x.
            bool verticalLeg = toeInCompression != isWeak;
            double leg = verticalLeg ? shape.Depth : shape.Width;
            double Sc = factor * (isWeak ? (toeInCompression ? shape.Properties.SyPlus : shape.Properties.SyMinus)
                                         : (toeInCompression ? shape.Properties.SxPlus : shape.Properties.SxMinus));
            return SpecCapacityComparer.Controlling(yielding, buckling, LegLocalBuckling(shape, leg / (verticalLeg ? shape.Tw : shape.Tf), Sc));
        }

        /// <summary>
        /// Leg local buckling (F10.3), with λp = 0.54√(E/Fy) and λr = 0.91√(E/Fy) (Table B4.1b);
        /// null for a compact leg.
        /// </summary>
        private static SpecCapacity LegLocalBuckling(SteelShape shape, double ratio, double Sc)
        {
            double root = Math.Sqrt(shape.E / shape.Fy);
            if (ratio <= 0.54 * root)
            {
                return null;
            }
            if (ratio <= 0.91 * root)
            {
                return new SpecCapacity(shape.Fy * Sc * (2.43 - 1.72 * ratio / root), ETUnit.MOMENT_UNIT, "AISC 360-10 F10-7");
            }
            return new SpecCapacity(0.71 * shape.E / (ratio * ratio) * Sc, ETUnit.MOMENT_UNIT, "AISC 360-10 F10-8");
        }

        /// <summary>
        /// F9 for tees and double angles (flange or outstanding legs at +y): yielding, Mp =
        /// Fy·Zx at most 1.6My with the stem in tension (F9-2), My with it in compression (F9-3);
        /// lateral-torsional buckling where Lb is not zero (F9-4, F9-5); local buckling of the
        /// compressed flange (F9-6 to F9-8) or stem (F9-9 to F9-12).
        /// </summary>
        private static SpecCapacity TeeBending(SteelShape shape, bool stemInCompression, double Lb)
        {
            double root = Math.Sqrt(shape.E / shape.Fy);
            double yieldMoment = shape.Fy * shape.SzMinimum;
            SpecCapacity yielding = stemInCompression
                ? new SpecCapacity(Math.Min(shape.Fy * shape.ZSecX, yieldMoment), ETUnit.MOMENT_UNIT, "AISC 360-10 F9-3")
                : new SpecCapacity(Math.Min(shape.Fy * shape.ZSecX, 1.6 * yieldMoment), ETUnit.MOMENT_UNIT, "AISC 360-10 F9-2");
            SpecCapacity buckling = null;
            if (Lb > 0.0)
            {
                double B = (stemInCompression ? -2.3 : 2.3) * shape.Depth / Lb * Math.Sqrt(shape.IyGeo / shape.J);
                double critical = Math.PI * Math.Sqrt(shape.E * shape.IyGeo * shape.G * shape.J) / Lb * (B + Math.Sqrt(1.0 + B * B));
                buckling = new SpecCapacity(critical, ETUnit.MOMENT_UNIT, "AISC 360-10 F9-4");
            }
            SpecCapacity local;
            if (stemInCompression)
            {
                double ratio = shape.h_tw;
                double stress = ratio <= 0.84 * root ? shape.Fy : ratio <= 1.03 * root ? (2.55 - 1.84 * ratio / root) * shape.Fy : 0.69 * shape.E / (ratio * ratio);
                string equation = ratio <= 0.84 * root ? "AISC 360-10 F9-10" : ratio <= 1.03 * root ? "AISC 360-10 F9-11" : "AISC 360-10 F9-12";
                local = new SpecCapacity(stress * shape.Properties.SxMinus, ETUnit.MOMENT_UNIT, equation);
            }
            else
            {
                double ratio = shape.b_t;
                local = ratio <= 0.38 * root ? null
                      : ratio <= root ? new SpecCapacity(shape.Fy * (1.19 - 0.50 * ratio / root) * shape.Properties.SxPlus, ETUnit.MOMENT_UNIT, "AISC 360-10 F9-7")
                      : new SpecCapacity(0.69 * shape.E / (ratio * ratio) * shape.Properties.SxPlus, ETUnit.MOMENT_UNIT, "AISC 360-10 F9-8");
            }
            return SpecCapacityComparer.Controlling(yielding, buckling, local);
        }

        /// <summary>
        /// A tee or double angle bent about its axis of symmetry, as F6 gives for I-shapes: Mp =
        /// Fy·Zy at most 1.6Fy·Sy (F6-1), and flange local buckling (F6-2, F6-3 with F6-4).
        /// </summary>
        private static SpecCapacity TeeMinorBending(SteelShape shape)
        {
            double root = Math.Sqrt(shape.E / shape.Fy);
            double plastic = Math.Min(shape.Fy * shape.ZSecY, 1.6 * shape.Fy * shape.SyMinimum);
            double ratio = shape.b_t;
            if (ratio <= 0.38 * root)
            {
                return new SpecCapacity(plastic, ETUnit.MOMENT_UNIT, "AISC 360-10 F6-1");
            }
            if (ratio <= root)
            {
                double moment = plastic - (plastic - 0.7 * shape.Fy * shape.SyMinimum) * (ratio - 0.38 * root) / (root - 0.38 * root);
                return new SpecCapacity(moment, ETUnit.MOMENT_UNIT, "AISC 360-10 F6-2");
            }
            return new SpecCapacity(0.69 * shape.E / (ratio * ratio) * shape.SyMinimum, ETUnit.MOMENT_UNIT, "AISC 360-10 F6-3");
        }

        /// <summary>
        /// Tn = Fcr·C (H3-1). Round: C = π(D - t)²t/2, Fcr the larger of H3-2a (with the length) and
        /// H3-2b, at most 0.6Fy. Rectangular: C = 2(B - t)(H - t)t - 4.5(4 - π)t³, Fcr by the larger
        /// wall's h/t (H3-3 to H3-5).
        /// </summary>
        private static SpecCapacity HSSTorsion(SteelShape shape, double L)
        {
            double t = shape.Tw;
            double C, stress;
            if (shape.IsPipe)
            {
                double D = shape.Depth;
                C = Math.PI * Math.Pow(D - t, 2.0) * t / 2.0;
                double buckling = Math.Max(1.23 * shape.E / (Math.Sqrt(L / D) * Math.Pow(D / t, 1.25)), 0.60 * shape.E / Math.Pow(D / t, 1.5));
                stress = Math.Min(buckling, 0.6 * shape.Fy);
            }
            else
            {
                C = 2.0 * (shape.Width - t) * (shape.Depth - t) * t - 4.5 * (4.0 - Math.PI) * Math.Pow(t, 3.0);
                double ratio = Math.Max(shape.b_t, shape.h_tw);
                double limit = 2.45 * Math.Sqrt(shape.E / shape.Fy);
                stress = ratio <= limit ? 0.6 * shape.Fy
                       : ratio <= 3.07 * Math.Sqrt(shape.E / shape.Fy) ? 0.6 * shape.Fy * limit / ratio
                       : 0.458 * Math.PI * Math.PI * shape.E / (ratio * ratio);
            }
            return new SpecCapacity(stress * C, ETUnit.MOMENT_UNIT, "AISC 360-10 H3-1").WithDetail("C", ETUnit.SECTION_MODULUS_UNIT, C).WithDetail("Fcr", ETUnit.STRESS_UNIT, stress);
        }

        /// <summary>
        /// The thickness of the element with the largest St. Venant shear stress, τ = G·t·φ':
        /// the thicker of flange and web; the thinner side of a bar; a round bar's radius.
        /// </summary>
        private static double TorsionThickness(SteelShape shape)
        {
            if (shape.IsRectangle)
            {
                return Math.Min(shape.Depth, shape.Width);
            }
            return shape.IsRound ? shape.Depth / 2.0 : Math.Max(shape.Tf, shape.Tw);
        }

        /// <summary>
        /// The largest normalized warping function Wn (at the flange tips) of an I-shape,
        /// h0·bf/4, and of a channel, (b' - e0)·h0/2, with b' = bf - tw/2 and e0 the shear centre's
        /// distance from the web's centreline; zero for other shapes.
        /// </summary>
        private static double NormalizedWarping(SteelShape shape)
        {
            double h0 = shape.Depth - shape.Tf;
            if (shape.IsIShape)
            {
                return h0 * shape.Width / 4.0;
            }
            return shape.IsChannel ? (ChannelFlange(shape) - ChannelShearCenter(shape)) * h0 / 2.0 : 0.0;
        }

        /// <summary>
        /// The largest warping statical moment Sw in the flange: h0·bf²·tf/16 for an I-shape and
        /// h0·tf·(b' - e0)²/4 for a channel; zero for other shapes.
        /// </summary>
        private static double WarpingStatical(SteelShape shape)
        {
            double h0 = shape.Depth - shape.Tf;
            if (shape.IsIShape)
            {
                return h0 * shape.Width * shape.Width * shape.Tf / 16.0;
            }
            return shape.IsChannel ? h0 * shape.Tf * Math.Pow(ChannelFlange(shape) - ChannelShearCenter(shape), 2.0) / 4.0 : 0.0;
        }

        private static double ChannelFlange(SteelShape shape) => shape.Width - shape.Tw / 2.0;

        /// <summary>
        /// e0 = 3b'²tf/(6b'tf + h0·tw), of the thin-walled channel.
        /// </summary>
        private static double ChannelShearCenter(SteelShape shape)
        {
            double b = ChannelFlange(shape);
            return 3.0 * b * b * shape.Tf / (6.0 * b * shape.Tf + (shape.Depth - shape.Tf) * shape.Tw);
        }
    }
}
