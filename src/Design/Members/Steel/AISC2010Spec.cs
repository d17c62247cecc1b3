using System;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Design.Basic.Model;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// The AISC 360-10 member checks, LRFD (φ) or ASD (1/Ω): tension (D2 yielding), compression
    /// (E3 flexural buckling, E4 torsional buckling of doubly symmetric I-shapes, with the
    /// slender-element reduction Q of E7), flexure of I-shapes and channels (F2, F3, F6),
    /// rectangular HSS (F7), round HSS (F8), tees and double angles (F9), single angles (F10) and
    /// solid bars (F11 yielding), shear (G2, G4, G5, G6, G7), combined force (H1-1) and torsion
    /// (H3; for open sections with the stresses of AISC Design Guide 9). CISC2014Spec hands it
    /// the bending of angles and tees and torsion. A positive moment puts the positive side of
    /// the section (+y for Mz, +x for My) in tension: a tee's flange, or the toe of an angle's
    /// vertical leg, is at +y, and the toe of an angle's horizontal leg at +x. Units are kip and
    /// inch; negative axial force is compression.
    /// </summary>
    public class AISC2010Spec : ISteelSpec
    {
        public static readonly AISC2010Spec LRFD = new AISC2010Spec(false);

        public static readonly AISC2010Spec ASD = new AISC2010Spec(true);

        private readonly bool mIsASD;

        private AISC2010Spec(bool isASD)
        {
            mIsASD = isASD;
        }

        /// <summary>
        /// True for allowable strength design, whose capacities are divided by Ω.
        /// </summary>
        public bool IsASD => mIsASD;

        /// <summary>
        /// The factor on a nominal strength: φ in LRFD, 1/Ω in ASD.
        /// </summary>
        private double Factor(double phi, double omega) => mIsASD ? 1.0 / omega : phi;

        /// <summary>
        /// Flexure and torsion (F1, H3): φ = 0.90, Ω = 1.67.
        /// </summary>
        private double FactorB => Factor(0.9, 1.67);

        /// <summary>
        /// D2 yielding: φt = 0.90, Ω = 1.67. Rupture of the net section needs the connection's
        /// holes, which a member design does not know, so Ae is taken as Ag and yielding governs.
        /// </summary>
        public CheckUnity CheckTension(SteelShape shape, double tensionForce)
        {
            return new CheckUnity(tensionForce, Factor(0.9, 1.67), new SpecCapacity(shape.Fy * shape.Area, ETUnit.FORCE_UNIT, "AISC 360-10 D2-1"));
        }

        /// <summary>
        /// E3 to E7 with φc = 0.90, Ω = 1.67: Pn = Fcr·Ag with the elastic buckling stress of the
        /// larger slenderness (E3-4), or of torsional buckling for doubly symmetric I-shapes (E4-4)
        /// where that is lower, and the slender-element factor Q (E7).
        /// </summary>
        public CheckUnity CheckCompression(SteelShape shape, double compression, double KLz, double KLy, double KLtor, bool checkContrainedFTB)
        {
            return new CheckUnity(compression, Factor(0.9, 1.67), CompressionCapacity(shape, KLz, KLy, KLtor));
        }

        /// <summary>
        /// G2 to G7. Strong direction (shear along the section's y): the web of I-shapes and
        /// channels (G2, Aw = d·tw; rolled I-shape webs with h/tw ≤ 2.24√(E/Fy), h the clear height
        /// less the fillets, take φv = 1.0, Ω = 1.5), the two webs of a rectangular HSS (G5, h = d -
        /// 3t), round HSS (G6), solid bars.
        /// Weak direction: the flanges of I-shapes and channels (G7, kv = 1.2), the two flanges of
        /// a rectangular HSS (G5).
        /// </summary>
        public CheckUnity CheckShear(SteelShape shape, double shearForce, bool isWeak)
        {
            if (shape.IsAngle)
            {
                return CheckShearAngle(shape, shearForce, !isWeak);
            }
            double root = Math.Sqrt(shape.E / shape.Fy);
            switch (shape.Type)
            {
                case SteelShape.ShapeType.IShape:
                case SteelShape.ShapeType.Channel:
                    if (isWeak)
                    {
                        double flanges = 2.0 * shape.Width * shape.Tf;
                        double ratio = shape.IsIShape ? shape.Width / (2.0 * shape.Tf) : shape.Width / shape.Tf;
                        return new CheckUnity(shearForce, Factor(0.9, 1.67), WebShear(shape, flanges, ratio, 1.2, "AISC 360-10 G7"));
                    }
                    bool rolled = shape.IsIShape && shape.h_twAisc <= 2.24 * root;
                    SpecCapacity web = WebShear(shape, shape.Depth * shape.Tw, shape.h_twAisc, 5.0, "AISC 360-10 G2-1");
                    return new CheckUnity(shearForce, rolled ? Factor(1.0, 1.5) : Factor(0.9, 1.67), web);
                case SteelShape.ShapeType.RectangularTube:
                    double h = (isWeak ? shape.Width : shape.Depth) - 3.0 * shape.Tw;
                    return new CheckUnity(shearForce, Factor(0.9, 1.67), WebShear(shape, 2.0 * h * shape.Tw, h / shape.Tw, 5.0, "AISC 360-10 G5"));
                case SteelShape.ShapeType.Pipe:
                    // G6-2a needs the length from the largest to the zero shear, which a section
                    // check does not know; G6-2b alone is the lower bound of the two.
                    double Dt = shape.Depth / shape.Tw;
                    double stress = Math.Min(0.78 * shape.E / Math.Pow(Dt, 1.5), 0.6 * shape.Fy);
                    return new CheckUnity(shearForce, Factor(0.9, 1.67), new SpecCapacity(stress * shape.Area / 2.0, ETUnit.FORCE_UNIT, "AISC 360-10 G6-1").WithDetail("Fcr", ETUnit.STRESS_UNIT, stress));
                case SteelShape.ShapeType.Tee:
                case SteelShape.ShapeType.DoubleAngle:
                    // G4: the stem, or the legs, along the shear; kv = 1.2.
                    SpecCapacity part = isWeak
                        ? WebShear(shape, 2.0 * shape.Width * shape.Tf / (shape.IsDoubleAngle ? 2.0 : 1.0), shape.b_t, 1.2, "AISC 360-10 G4")
                        : WebShear(shape, shape.Depth * shape.Tw * (shape.IsDoubleAngle ? 2.0 : 1.0), shape.h_tw, 1.2, "AISC 360-10 G4");
                    return new CheckUnity(shearForce, Factor(0.9, 1.67), part);
                default:
                    // Solid bars do not buckle in shear: 0.6Fy on the area.
                    return new CheckUnity(shearForce, Factor(0.9, 1.67), new SpecCapacity(0.6 * shape.Fy * shape.Area, ETUnit.FORCE_UNIT, "AISC 360-10 G1"));
            }
        }

        /// <summary>
        /// G4 for a single angle: the leg along the shear, Aw = b·t, kv = 1.2. The geometric y
        /// direction is along the vertical leg.
        /// </summary>
        public CheckUnity CheckShearAngle(SteelShape angle, double shearForce, bool isGeoYDirection)
        {
            double b = isGeoYDirection ? angle.Depth : angle.Width;
            double t = isGeoYDirection ? angle.Tw : angle.Tf;
            return new CheckUnity(shearForce, Factor(0.9, 1.67), WebShear(angle, b * t, b / t, 1.2, "AISC 360-10 G4"));
        }

        /// <summary>
        /// Vn = 0.6·Fy·Aw·Cv (G2-1) with Cv of G2-3 to G2-5 for the slenderness and kv given.
        /// </summary>
        private static SpecCapacity WebShear(SteelShape shape, double Aw, double ratio, double kv, string equation)
        {
            double limit = Math.Sqrt(kv * shape.E / shape.Fy);
            double Cv = ratio <= 1.10 * limit ? 1.0
                      : ratio <= 1.37 * limit ? 1.10 * limit / ratio
                      : 1.51 * kv * shape.E / (ratio * ratio * shape.Fy);
            return new SpecCapacity(0.6 * shape.Fy * Aw * Cv, ETUnit.FORCE_UNIT, equation).WithDetail("Aw", ETUnit.AREA_SMALL_UNIT, Aw).WithDetail("Cv", ETUnit.UNITLESS_UNIT, Cv);
        }

        /// <summary>
        /// Cb = 12.5Mmax/(2.5Mmax + 3MA + 4MB + 3MC) (F1-1) from the absolute moments, Rm = 1.
        /// Uniform moment gives 1.0. Round HSS, solid round bars and a zero moment keep 1.0.
        /// </summary>
        public double CalculateCb(SteelShape shape, double Mmax, double MA, double MB, double MC, bool ignored)
        {
            if (shape.IsPipe || shape.IsRound)
            {
                return 1.0;
            }
            double max = Math.Abs(Mmax);
            double denominator = 2.5 * max + 3.0 * Math.Abs(MA) + 4.0 * Math.Abs(MB) + 3.0 * Math.Abs(MC);
            if (!(denominator > 0.0))
            {
                return 1.0;
            }
            return Math.Min(12.5 * max / denominator, 3.0);
        }

        /// <summary>
        /// H1-1a where Pr/Pc ≥ 0.2, else H1-1b, with Pc the compression or the tension strength
        /// as the axial force is, and the bending strengths at the unbraced lengths given.
        /// </summary>
        public CheckUnity CheckCombined(SteelShape shape, double Fx, double Mz, double My, BracingLengths bracing, double Cbz, bool checkContrainedFTB)
        {
            CheckUnity axial = Fx < 0.0 ? CheckCompression(shape, Fx, bracing.KLz, bracing.KLy, bracing.KLtor, checkContrainedFTB) : CheckTension(shape, Fx);
            CheckUnity strong = CheckStrongBending(shape, Mz, Fx, bracing.Lbz, Cbz);
            CheckUnity weak = CheckWeakBending(shape, My, Fx, bracing.Ly);
            double p = axial.Ratio, bending = strong.Ratio + weak.Ratio;
            CheckUnity unity = p >= 0.2
                ? new CheckUnity(p + 8.0 / 9.0 * bending, "AISC 360-10 H1-1a")
                : new CheckUnity(p / 2.0 + bending, "AISC 360-10 H1-1b");
            return unity.WithDetail("Pr/Pc", p, ETUnit.UNITLESS_UNIT).WithDetail("Mrx/Mcx", strong.Ratio, ETUnit.UNITLESS_UNIT).WithDetail("Mry/Mcy", weak.Ratio, ETUnit.UNITLESS_UNIT);
        }

        public CheckUnity CheckCompositeBending(SteelShape shape, CompositeBeamParameters compositeBeam, double Mz, double Lb, double L, int Nstuds)
        {
            return NotSupported(Mz, "Composite beams are not designed to AISC 360-10 here.");
        }

        public DeflectionScale CalcCompositeDeflectionScale(SteelShape shape, CompositeBeamParameters cb, double span, int Nstuds)
        {
            return DeflectionScale.One;
        }

        public CheckUnity CheckCompositeDetailing(SteelShape shape, CompositeBeamParameters cb)
        {
            return NotSupported(0.0, "Composite beams are not designed to AISC 360-10 here.");
        }

        private static CheckUnity NotSupported(double demand, string reason)
        {
            return new CheckUnity(demand, ETUnit.MOMENT_UNIT, reason, "AISC 360-10 I3");
        }

        /// <summary>
        /// The seismic provisions (AISC 341) are not part of these checks.
        /// </summary>
        public bool NeedsSeismicCheck(SteelParameters sp)
        {
            return false;
        }

        public CheckUnity CheckSeismicCompact(SteelShape shape, SteelParameters sp, bool hasFlexure, double Pu, Framing framing)
        {
            return null;
        }

        /// <summary>
        /// Bending about the section's x axis: I-shapes and channels (F2, F3), rectangular HSS (F7),
        /// round HSS (F8), tees and double angles (F9), angles (F10), solid bars (F11).
        /// </summary>
        public CheckUnity CheckStrongBending(SteelShape shape, double Mz, double Fx, double Lb, double Cb)
        {
            SpecCapacity capacity;
            switch (shape.Type)
            {
                case SteelShape.ShapeType.Angle: capacity = AngleBending(shape, Mz < 0.0, false, Lb, Cb); break;
                case SteelShape.ShapeType.Tee:
                case SteelShape.ShapeType.DoubleAngle: capacity = TeeBending(shape, Mz > 0.0, Lb); break;
                case SteelShape.ShapeType.IShape:
                case SteelShape.ShapeType.Channel: capacity = IShapeBending(shape, Lb, Cb); break;
                case SteelShape.ShapeType.RectangularTube: capacity = RectTubeBending(shape, false); break;
                case SteelShape.ShapeType.Pipe: capacity = PipeBending(shape); break;
                default: capacity = SolidBending(shape, false); break;
            }
            return new CheckUnity(Mz, FactorB, capacity);
        }

        /// <summary>
        /// Bending about the section's y axis: I-shapes and channels (F6), tees and double angles
        /// about their axis of symmetry (as F6), rectangular HSS (F7), round HSS (F8), angles
        /// (F10), solid bars (F11).
        /// </summary>
        public CheckUnity CheckWeakBending(SteelShape shape, double My, double Fx, double Lb)
        {
            SpecCapacity capacity;
            switch (shape.Type)
            {
                case SteelShape.ShapeType.Angle: capacity = AngleBending(shape, My < 0.0, true, Lb, 1.0); break;
                case SteelShape.ShapeType.RectangularTube: capacity = RectTubeBending(shape, true); break;
                case SteelShape.ShapeType.Pipe: capacity = PipeBending(shape); break;
                case SteelShape.ShapeType.Rectangle:
                case SteelShape.ShapeType.Circle: capacity = SolidBending(shape, true); break;
                default: capacity = TeeMinorBending(shape); break;
            }
            return new CheckUnity(My, FactorB, capacity);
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
                return new CheckUnity(Tx, FactorB, HSSTorsion(shape, L));
            }
            double twist = phi1 ?? Tx / (shape.G * shape.J);
            double statical = WarpingStatical(shape);
            double stress = shape.G * TorsionThickness(shape) * Math.Abs(twist) + (statical > 0.0 ? shape.E * statical * Math.Abs(phi3 ?? 0.0) / shape.Tf : 0.0);
            return new CheckUnity(stress, FactorB, new SpecCapacity(0.6 * shape.Fy, ETUnit.STRESS_UNIT, "AISC 360-10 H3-8"));
        }

        /// <summary>
        /// Warping normal stress σw = E·Wn·φ'' (Design Guide 9, 4.3a) against Fy (H3-7). Only
        /// I-shapes and channels warp enough to count.
        /// </summary>
        public CheckUnity CheckTorsionNormal(SteelShape shape, double phi2)
        {
            double stress = shape.E * NormalizedWarping(shape) * Math.Abs(phi2);
            return new CheckUnity(stress, FactorB, new SpecCapacity(shape.Fy, ETUnit.STRESS_UNIT, "AISC 360-10 H3-7"));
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
        /// Pn = Fcr·Ag (E3-1, E7-1). Fe is the least of the flexural buckling stresses about the
        /// strong and weak axes (E3-4) and, for doubly symmetric I-shapes, torsional buckling
        /// (E4-4); Fcr = Q·0.658^(QFy/Fe)·Fy where QFy/Fe ≤ 2.25, else 0.877Fe (E7-2, E7-3).
        /// Single angles, tees and double angles are not covered (E4 flexural-torsional
        /// buckling of singly symmetric members, E5) and give an error.
        /// </summary>
        private static SpecCapacity CompressionCapacity(SteelShape shape, double KLz, double KLy, double KLtor)
        {
            if (shape.IsAngle || shape.IsTee || shape.IsDoubleAngle)
            {
                return new SpecCapacity("The compression strength of angles, tees and double angles (AISC 360-10 E4, E5) is not worked out here.", ETUnit.FORCE_UNIT, "AISC 360-10 E4");
            }
            double Fez = KLz > 0.0 ? Math.PI * Math.PI * shape.E / Math.Pow(KLz / shape.Rz, 2.0) : double.PositiveInfinity;
            double Fey = KLy > 0.0 ? Math.PI * Math.PI * shape.E / Math.Pow(KLy / shape.Ry, 2.0) : double.PositiveInfinity;
            double Fe = Math.Min(Fez, Fey);
            string equation = "AISC 360-10 E3";
            if (shape.IsIShape && shape.Cw.HasValue && KLtor > 0.0)
            {
                double Fet = (Math.PI * Math.PI * shape.E * shape.Cw.Value / (KLtor * KLtor) + shape.G * shape.J) / (shape.IxGeo + shape.IyGeo);
                if (Fet < Fe)
                {
                    Fe = Fet;
                    equation = "AISC 360-10 E4";
                }
            }
            if (double.IsPositiveInfinity(Fe))
            {
                Fe = double.MaxValue;
            }
            double Fcr1 = CriticalStress(shape.Fy, Fe, 1.0);
            double Q = SlenderQ(shape, Fcr1);
            double Fcr = CriticalStress(shape.Fy, Fe, Q);
            if (Q < 1.0)
            {
                equation = equation.Replace("E3", "E7").Replace("E4", "E7");
            }
            return new SpecCapacity(Fcr * shape.Area, ETUnit.FORCE_UNIT, equation).WithDetail("Fe", ETUnit.STRESS_UNIT, Fe)
                .WithDetail("Q", ETUnit.UNITLESS_UNIT, Q).WithDetail("Fcr", ETUnit.STRESS_UNIT, Fcr);
        }

        private static double CriticalStress(double Fy, double Fe, double Q)
        {
            return Q * Fy / Fe <= 2.25 ? Q * Math.Pow(0.658, Q * Fy / Fe) * Fy : 0.877 * Fe;
        }

        /// <summary>
        /// Q = Qs·Qa (E7). I-shapes and channels: Qs of the flanges (E7-4 to E7-6 for rolled
        /// shapes) and Qa = Aeff/Ag of the web with be of E7-17; rectangular HSS: Qa of the four
        /// walls with be of E7-18; round HSS: Qa of E7-19. f is Fcr found with Q = 1.
        /// </summary>
        private static double SlenderQ(SteelShape shape, double f)
        {
            double root = Math.Sqrt(shape.E / shape.Fy);
            double rootF = Math.Sqrt(shape.E / f);
            switch (shape.Type)
            {
                case SteelShape.ShapeType.IShape:
                case SteelShape.ShapeType.Channel:
                    double bt = shape.b_t;
                    double Qs = bt <= 0.56 * root ? 1.0
                              : bt < 1.03 * root ? 1.415 - 0.74 * bt / root
                              : 0.69 * shape.E / (shape.Fy * bt * bt);
                    double ht = shape.h_twAisc;
                    double h = ht * shape.Tw;
                    double lost = 0.0;
                    if (ht >= 1.49 * rootF)
                    {
                        double be = Math.Min(1.92 * shape.Tw * rootF * (1.0 - 0.34 / ht * rootF), h);
                        lost = (h - be) * shape.Tw;
                    }
                    return Qs * (shape.Area - lost) / shape.Area;
                case SteelShape.ShapeType.RectangularTube:
                    double t = shape.Tw;
                    double removed = 2.0 * (WallLoss(shape.Width - 3.0 * t, t, rootF) + WallLoss(shape.Depth - 3.0 * t, t, rootF));
                    return (shape.Area - removed) / shape.Area;
                case SteelShape.ShapeType.Pipe:
                    double Dt = shape.Depth / shape.Tw;
                    return Dt <= 0.11 * shape.E / shape.Fy ? 1.0 : 0.038 * shape.E / (shape.Fy * Dt) + 2.0 / 3.0;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// The area of an HSS wall of flat width b that does not count, b - be with be of E7-18
        /// where b/t ≥ 1.40√(E/f).
        /// </summary>
        private static double WallLoss(double b, double t, double rootF)
        {
            double ratio = b / t;
            if (ratio < 1.40 * rootF)
            {
                return 0.0;
            }
            double be = Math.Min(1.92 * t * rootF * (1.0 - 0.38 / ratio * rootF), b);
            return (b - be) * t;
        }

        /// <summary>
        /// F2 and F3 for I-shapes and channels bent about the strong axis: yielding Mp = Fy·Zx
        /// (F2-1); lateral-torsional buckling over Lb (F2-2, F2-3 with F2-4 to F2-8; c = 1 for
        /// I-shapes, h0/2·√(Iy/Cw) for channels); flange local buckling of noncompact (F3-1) and
        /// slender (F3-2) flanges of I-shapes. Webs beyond the compact limit 3.76√(E/Fy) (F4, F5)
        /// are not covered and give an error.
        /// </summary>
        private static SpecCapacity IShapeBending(SteelShape shape, double Lb, double Cb)
        {
            double root = Math.Sqrt(shape.E / shape.Fy);
            if (shape.h_twAisc > 3.76 * root)
            {
                return new SpecCapacity("Members with noncompact or slender webs (AISC 360-10 F4, F5) are not designed here.", ETUnit.MOMENT_UNIT, "AISC 360-10 F4");
            }
            double Sx = shape.SzMinimum;
            double Mp = shape.Fy * shape.ZSecX;
            SpecCapacity yielding = new SpecCapacity(Mp, ETUnit.MOMENT_UNIT, "AISC 360-10 F2-1");
            SpecCapacity buckling = null;
            double ry = Math.Sqrt(shape.IyGeo / shape.Area);
            double Lp = 1.76 * ry * root;
            if (Lb > Lp && shape.Cw.HasValue && shape.Cw.Value > 0.0)
            {
                double h0 = shape.Depth - shape.Tf;
                double Cw = shape.Cw.Value;
                double rts = Math.Sqrt(Math.Sqrt(shape.IyGeo * Cw) / Sx);
                double c = shape.IsChannel ? h0 / 2.0 * Math.Sqrt(shape.IyGeo / Cw) : 1.0;
                double Jc = shape.J * c / (Sx * h0);
                double Lr = 1.95 * rts * shape.E / (0.7 * shape.Fy) * Math.Sqrt(Jc + Math.Sqrt(Jc * Jc + 6.76 * Math.Pow(0.7 * shape.Fy / shape.E, 2.0)));
                if (Lb <= Lr)
                {
                    double moment = Cb * (Mp - (Mp - 0.7 * shape.Fy * Sx) * (Lb - Lp) / (Lr - Lp));
                    buckling = new SpecCapacity(Math.Min(moment, Mp), ETUnit.MOMENT_UNIT, "AISC 360-10 F2-2");
                }
                else
                {
                    double slenderness = Lb / rts;
                    double Fcr = Cb * Math.PI * Math.PI * shape.E / (slenderness * slenderness) * Math.Sqrt(1.0 + 0.078 * Jc * slenderness * slenderness);
                    buckling = new SpecCapacity(Math.Min(Fcr * Sx, Mp), ETUnit.MOMENT_UNIT, "AISC 360-10 F2-3").WithDetail("Fcr", ETUnit.STRESS_UNIT, Fcr);
                }
                buckling = buckling.WithDetail("Lp", ETUnit.LENGTH_LARGE_UNIT, Lp).WithDetail("Lr", ETUnit.LENGTH_LARGE_UNIT, Lr).WithDetail("Cb", ETUnit.UNITLESS_UNIT, Cb);
            }
            SpecCapacity local = null;
            double ratio = shape.b_t;
            if (shape.IsIShape && ratio > 0.38 * root)
            {
                if (ratio <= root)
                {
                    local = new SpecCapacity(Mp - (Mp - 0.7 * shape.Fy * Sx) * (ratio - 0.38 * root) / (root - 0.38 * root), ETUnit.MOMENT_UNIT, "AISC 360-10 F3-1");
                }
                else
                {
                    double kc = Math.Min(Math.Max(4.0 / Math.Sqrt(shape.h_twAisc), 0.35), 0.76);
                    local = new SpecCapacity(0.9 * shape.E * kc * Sx / (ratio * ratio), ETUnit.MOMENT_UNIT, "AISC 360-10 F3-2");
                }
            }
            return SpecCapacityComparer.Controlling(yielding, buckling, local);
        }

        /// <summary>
        /// F7 for rectangular HSS about either axis: yielding Mp = Fy·Z (F7-1); flange local
        /// buckling of noncompact flanges (F7-2; λp = 1.12√(E/Fy), λr = 1.40√(E/Fy)); web local
        /// buckling of noncompact webs (F7-5; λp = 2.42√(E/Fy), λr = 5.70√(E/Fy)). The flanges are
        /// the walls across the bending axis, flat widths less three walls. Slender walls (F7-3,
        /// F7-6) are not covered and give an error.
        /// </summary>
        private static SpecCapacity RectTubeBending(SteelShape shape, bool isWeak)
        {
            double root = Math.Sqrt(shape.E / shape.Fy);
            double t = shape.Tw;
            double flange = ((isWeak ? shape.Depth : shape.Width) - 3.0 * t) / t;
            double web = ((isWeak ? shape.Width : shape.Depth) - 3.0 * t) / t;
            double S = isWeak ? shape.SyMinimum : shape.SzMinimum;
            double Mp = shape.Fy * (isWeak ? shape.ZSecY : shape.ZSecX);
            if (flange > 1.40 * root || web > 5.70 * root)
            {
                return new SpecCapacity("HSS with slender walls (AISC 360-10 F7-3, F7-6) are not designed here.", ETUnit.MOMENT_UNIT, "AISC 360-10 F7");
            }
            SpecCapacity yielding = new SpecCapacity(Mp, ETUnit.MOMENT_UNIT, "AISC 360-10 F7-1");
            SpecCapacity flangeBuckling = flange > 1.12 * root
                ? new SpecCapacity(Math.Min(Mp - (Mp - shape.Fy * S) * (3.57 * flange / root - 4.0), Mp), ETUnit.MOMENT_UNIT, "AISC 360-10 F7-2")
                : null;
            SpecCapacity webBuckling = web > 2.42 * root
                ? new SpecCapacity(Math.Min(Mp - (Mp - shape.Fy * S) * (0.305 * web / root - 0.738), Mp), ETUnit.MOMENT_UNIT, "AISC 360-10 F7-5")
                : null;
            return SpecCapacityComparer.Controlling(yielding, flangeBuckling, webBuckling);
        }

        /// <summary>
        /// F8 for round HSS (D/t ≤ 0.45E/Fy): yielding Mp = Fy·Z (F8-1); local buckling of
        /// noncompact (F8-2) and slender (F8-3, F8-4) walls.
        /// </summary>
        private static SpecCapacity PipeBending(SteelShape shape)
        {
            double Dt = shape.Depth / shape.Tw;
            double ratio = shape.E / shape.Fy;
            if (Dt > 0.45 * ratio)
            {
                return new SpecCapacity("Round HSS with D/t above 0.45E/Fy are outside AISC 360-10 F8.", ETUnit.MOMENT_UNIT, "AISC 360-10 F8");
            }
            double S = shape.SzMinimum;
            SpecCapacity yielding = new SpecCapacity(shape.Fy * shape.ZSecX, ETUnit.MOMENT_UNIT, "AISC 360-10 F8-1");
            SpecCapacity local = Dt <= 0.07 * ratio ? null
                : Dt <= 0.31 * ratio ? new SpecCapacity((0.021 * shape.E / Dt + shape.Fy) * S, ETUnit.MOMENT_UNIT, "AISC 360-10 F8-2")
                : new SpecCapacity(0.33 * shape.E / Dt * S, ETUnit.MOMENT_UNIT, "AISC 360-10 F8-3");
            return SpecCapacityComparer.Controlling(yielding, local);
        }

        /// <summary>
        /// F11 yielding of solid rectangular and round bars: Mp = Fy·Z at most 1.6My (F11-1).
        /// Lateral-torsional buckling of deep rectangular bars (F11-2, F11-3) is not covered.
        /// </summary>
        private static SpecCapacity SolidBending(SteelShape shape, bool isWeak)
        {
            double S = isWeak ? shape.SyMinimum : shape.SzMinimum;
            double Z = isWeak ? shape.ZSecY : shape.ZSecX;
            return new SpecCapacity(Math.Min(shape.Fy * Z, 1.6 * shape.Fy * S), ETUnit.MOMENT_UNIT, "AISC 360-10 F11-1");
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
