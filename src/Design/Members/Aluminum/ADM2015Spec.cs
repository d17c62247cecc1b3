/*
 * Checks aluminum members against the 2015 aluminum design equations, in either allowable-stress
 * (ASD) or load-and-resistance (LRFD) form, chosen by which of the two shared instances is used.
 * Each public check turns one force or moment into a CheckUnity that compares the demand with a
 * reduced capacity and records the factor it applied. Capacities come from ADM2015Eqns, and
 * several candidate checks are merged with CheckUnityComparer.Worst. The combined checks run the
 * single-action checks first and then add their unity values, either linearly or as squares.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Results;
using System;
using System.Linq;

namespace IXRARIX.Design.Members.Aluminum
{
    public partial class ADM2015Spec
    {
        /// <summary>
        /// Shared instances, one per design method; ASD is built with true and LRFD with false.
        /// </summary>
        public static readonly ADM2015Spec ASD = new ADM2015Spec(true);
        public static readonly ADM2015Spec LRFD = new ADM2015Spec(false);

        /// <summary>
        /// Selects, for every check, between a reciprocal safety factor (ASD) and a fixed
        /// resistance factor (LRFD).
        /// </summary>
        readonly bool isASD;

        /// <summary>
        /// Factor applied to yield-type and buckling-type capacities. Under ASD it is 1/1.65 ≈
        /// 0.606, or 1/1.85 ≈ 0.541 for bridge-type structures; under LRFD it is 0.90.
        /// </summary>
        double ReductionFactor(AluminumParameters sp) => isASD ? 1 / Safety(sp) : 0.90;
        /// <summary>
        /// Factor applied to fracture, rupture and torsion-rupture capacities. Under ASD it is
        /// 1/1.95 ≈ 0.513, or 1/2.20 ≈ 0.455 for bridge-type structures; under LRFD it is 0.75.
        /// </summary>
        double ReductionTorsion(AluminumParameters sp) => isASD ? 1 / ADM2015Eqns_omega(sp) : 0.75;
        static double Safety(AluminumParameters sp) => sp.IsBridgeTypeStructure ? 1.85 : 1.65;
        static double ADM2015Eqns_omega(AluminumParameters sp) => sp.IsBridgeTypeStructure ? 2.20 : 1.95;

        /// <summary>
        /// Tension is governed by whichever of gross-section yield and fracture is worse.
        /// </summary>
        public CheckUnity CheckTension(AluminumShape shape, AluminumParameters sp, double Fx)
        {
            return CheckUnityComparer.Worst(
                CheckTensionYield(shape, sp, Fx),
                CheckTensionFracture(shape, sp, Fx));
        }

        /// <summary>
        /// The capacity is factor × Fty × A; for example, with LRFD, Fty = 35 and A = 2 it is 0.90
        /// × 35 × 2 = 63. The detail records the safety factor under ASD and the reduction factor
        /// under LRFD.
        /// </summary>
        CheckUnity CheckTensionYield(AluminumShape shape, AluminumParameters sp, double Fx)
            => new CheckUnity(Fx, ReductionFactor(sp) * shape.Fty * shape.A, ETUnit.FORCE_UNIT, Strings.ADM2015_Tension_Compression)
                .WithDetail(Strings.Fty, shape.Fty, ETUnit.STRESS_UNIT)
                .WithDetail(Strings.A, shape.A, ETUnit.AREA_SMALL_UNIT)
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, Safety(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionFactor(sp), ETUnit.UNITLESS_UNIT));

        CheckUnity CheckTensionFracture(AluminumShape shape, AluminumParameters sp, double Fx)
        {
            // Fracture uses the rupture factor and divides by kt, so with LRFD, Ftu = 38, A = 2
            // and kt = 1 the capacity is 0.75 × 38 × 2 = 57.
            return new CheckUnity(Fx, ReductionTorsion(sp) * shape.Ftu * shape.A / shape.kt, ETUnit.FORCE_UNIT, Strings.ADM2015_Tension_Tension)
                .WithDetail(Strings.Ftu, shape.Ftu, ETUnit.STRESS_UNIT)
                .WithDetail(Strings.A, shape.A, ETUnit.AREA_SMALL_UNIT)
                .WithDetail(Strings.LambdaT, shape.kt, ETUnit.UNITLESS_UNIT)
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, ADM2015Eqns_omega(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionTorsion(sp), ETUnit.UNITLESS_UNIT));
        }

        /// <summary>
        /// KLz and KLy are effective lengths. Each is divided by its own radius of gyration, so KLz
        /// = 120 with rz = 2 gives a ratio of 60.
        /// </summary>
        public CheckUnity CheckCompression(AluminumShape shape, AluminumParameters sp, double Fx, double KLz, double KLy)
        {
            double Lratioz, Lratioy, Lratioa, maxL; SpecCapacity cap;
            Lratioz = KLz / shape.rz;
            Lratioy = KLy / shape.ry;
            maxL = Math.Max(KLz, KLy);

            // Only angles get a third slenderness ratio, built from the larger effective length
            // over Shape.r2. Other shapes pass 0.
            if (shape.IsAngle) Lratioa = maxL / shape.Shape.r2;
            else Lratioa = 0;

            cap = ADM2015Eqns.Pcr(shape, Lratioz, Lratioy, Lratioa, maxL);
            return new CheckUnity(Fx, ReductionFactor(sp), cap);
        }

        /// <summary>
        /// The sign of the moment sets isSTP (true only for Mz &gt; 0), which is handed to the
        /// capacity equations. Angles use their own single-angle equation. Other shapes take the
        /// worst of four strength checks, one of which is lateral-torsional buckling using Lb and
        /// Cb.
        /// </summary>
        public CheckUnity CheckStrongBending(AluminumShape shape, AluminumParameters sp, double Mz, double Lb, double Cb)
        {
            bool isSTP = Mz > 0;
            return shape.IsAngle
                ? CheckAngleBending(shape, sp, Mz, false, isSTP, Lb, Cb)
                : CheckUnityComparer.Worst(
                    CheckByBucklingMod(shape, sp, Mz, false, isSTP),
                    CheckByRupture(shape, sp, Mz, false),
                    CheckByPrimaryYield(shape, sp, Mz, false, isSTP),
                    CheckByLateralBuckling(shape, sp, Mz, isSTP, Lb, Cb));
        }

        /// <summary>
        /// This has the same structure as strong-axis bending but has no lateral-buckling check.
        /// Angles are passed Cb = 1.
        /// </summary>
        public CheckUnity CheckWeakBending(AluminumShape shape, AluminumParameters sp, double My, double Lb)
        {
            bool isSTP = My > 0;
            return shape.IsAngle
                ? CheckAngleBending(shape, sp, My, true, isSTP, Lb, 1)
                : CheckUnityComparer.Worst(
                    CheckByBucklingMod(shape, sp, My, true, isSTP),
                    CheckByRupture(shape, sp, My, true),
                    CheckByPrimaryYield(shape, sp, My, true, isSTP));
        }

        /// <summary>
        /// Capacity comes from ADM2015Eqns.MnYield with the yield-type factor.
        /// </summary>
        CheckUnity CheckByBucklingMod(AluminumShape shape, AluminumParameters sp, double M, bool isWeak, bool isSTP) =>
            new CheckUnity(M, ReductionFactor(sp), ADM2015Eqns.MnYield(shape, isWeak, isSTP))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, Safety(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionFactor(sp), ETUnit.UNITLESS_UNIT));

        /// <summary>
        /// Capacity comes from ADM2015Eqns.MnRupture with the rupture factor; the sign of the
        /// moment is not passed.
        /// </summary>
        CheckUnity CheckByRupture(AluminumShape shape, AluminumParameters sp, double M, bool isWeak) =>
            new CheckUnity(M, ReductionTorsion(sp), ADM2015Eqns.MnRupture(shape, isWeak))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, ADM2015Eqns_omega(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionTorsion(sp), ETUnit.UNITLESS_UNIT));

        /// <summary>
        /// Circles and rectangles get null instead of a check, so this candidate is absent from
        /// Worst for them. Other shapes use ADM2015Eqns.MnLB.
        /// </summary>
        CheckUnity CheckByPrimaryYield(AluminumShape shape, AluminumParameters sp, double M, bool isWeak, bool isSTP) =>
            shape.IsCircle || shape.IsRectangle ? null :
            new CheckUnity(M, ReductionFactor(sp), ADM2015Eqns.MnLB(shape, isWeak, isSTP))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, Safety(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionFactor(sp), ETUnit.UNITLESS_UNIT));

        CheckUnity CheckByLateralBuckling(AluminumShape shape, AluminumParameters sp, double M, bool isSTP, double Lb, double Cb)
        {
            // Shapes with equal I1 and I2, or members with a zero unbraced length, get no
            // lateral-buckling check and return null.
            if (DoubleUtility.Equals(shape.I1, shape.I2)) return null;
            if (Lb.IsZero()) return null;
            return new CheckUnity(M, ReductionFactor(sp), ADM2015Eqns.MnLTB(shape, isSTP, Lb, Cb))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, Safety(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionFactor(sp), ETUnit.UNITLESS_UNIT));
        }

        CheckUnity CheckAngleBending(AluminumShape shape, AluminumParameters sp, double M, bool isWeak, bool isSTP, double Lb, double Cb)
            => new CheckUnity(M, ReductionFactor(sp), ADM2015Eqns.MnSingleAngle(shape, isWeak, isSTP, Lb, Cb))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, Safety(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionFactor(sp), ETUnit.UNITLESS_UNIT));

        /// <summary>
        /// Cb is returned as 1 for shapes with equal Iy and Iz, for tees, angles, zees and
        /// rectangles, and for zero Mmax. Otherwise it is 12.5|Mmax| / (2.5|Mmax| + 3|MA| + 4|MB| +
        /// 3|MC|), capped at 3. For example, Mmax = 10, MA = 5, MB = 0 and MC = 5 give 125/55 ≈
        /// 2.27, while equal moments everywhere give 1.
        /// </summary>
        public static double CalculateCb(AluminumShape shape, double Mmax, double MA, double MB, double MC)
        {
            double Cb;
            double ratio;

            if (DoubleUtility.Equals(shape.Iy, shape.Iz))
                return 1;

            if (shape.IsTee || shape.IsAngle || shape.IsZee)
                return 1;

            if (shape.Type == AluminumShape.ShapeType.Rectangle)
                return 1;

            // For singly symmetric shapes, the ratio of the compression-flange Iyc to Iy decides:
            // at or below 0.1, or at or above 0.9, Cb is 1, and in between the formula is used.
            if (shape.IsSinglySymmetric)
            {
                ratio = Get_Iyc() / shape.Iy;
                if (ratio <= 0.1)
                    return 1;
                else if (ratio >= 0.9)
                    return 1;
            }

            if (Mmax.IsZero())
                return 1;

            Cb = Math.Min(12.5 * Math.Abs(Mmax) / (2.5 * Math.Abs(Mmax) + 3 * Math.Abs(MA) + 4 * Math.Abs(MB) + 3 * Math.Abs(MC)), 3);

            // A result this small is replaced by 1.
            if (Cb <= 0.001)
                return 1;

            return Cb;

            // Local function giving the flange's moment of inertia about its own axis plus a
            // parallel-axis term measured from shape.x. Shapes that are neither channel form fail
            // the debug check and return 0, which makes the ratio 0 and so Cb = 1.
            double Get_Iyc()
            {
                if (shape.IsTaperedChannel)
                {
                    double t1 = ShapeProperties.Tfmin(shape),
                        t2 = ShapeProperties.Tfmin(shape),
                        w = shape.Width;
                    // Centroid of a trapezoidal flange of width w with edge thicknesses t1 and t2.
                    double xc = w * (2 * t1 + t2) / (3 * (t1 + t2));
                    return Math.Pow(w, 3) * (t1 * t1 + 4 * t1 * t2 + t2 * t2) / (36 * (t1 + t2))
                        + ShapeProperties.Aflange(shape) / 2 * (w - xc - shape.x) * (w - xc - shape.x);
                }

                if (shape.IsChannel)
                {
                    double tf = shape.Tf,
                        w = shape.Width;
                    // Uniform channel flange: tf × w³ / 12 about its own centroid, plus half the
                    // flange area at a distance of w/2 − x.
                    return tf * Math.Pow(w, 3) / 12
                        + ShapeProperties.Aflange(shape) / 2 * (w / 2 - shape.x) * (w / 2 - shape.x);
                }

                Debugging.CheckCondition(false);
                return 0;
            }
        }

        /// <summary>
        /// Shear is governed by the worse of the rupture check and the buckling/yield check. isWeak
        /// selects the axis, and shearLength is passed only to the second check.
        /// </summary>
        public CheckUnity CheckShear(AluminumShape shape, AluminumParameters sp, double V, bool isWeak, double shearLength) 
            => CheckUnityComparer.Worst(
            CheckShearYield(shape, sp, V, isWeak), 
            CheckShearLB(shape, sp, V, isWeak, shearLength));

        /// <summary>
        /// The rupture capacity (VnRupture) is paired with the rupture factor, 0.75 or 1/Ω.
        /// </summary>
        CheckUnity CheckShearYield(AluminumShape shape, AluminumParameters sp, double V, bool isWeak)
            => new CheckUnity(V, ReductionTorsion(sp), ADM2015Eqns.VnRupture(shape, isWeak))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, ADM2015Eqns_omega(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionTorsion(sp), ETUnit.UNITLESS_UNIT));

        /// <summary>
        /// VnYield is the only shear capacity that depends on the length.
        /// </summary>
        CheckUnity CheckShearLB(AluminumShape shape, AluminumParameters sp, double V, bool isWeak, double shearLength)
            => new CheckUnity(V, ReductionFactor(sp), ADM2015Eqns.VnYield(shape, isWeak, shearLength))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, Safety(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionFactor(sp), ETUnit.UNITLESS_UNIT));

        /// <summary>
        /// Torsion takes the worse of rupture and the length-dependent check. A warning is attached
        /// for torsionally open shapes and rectangles.
        /// </summary>
        public CheckUnity CheckTorsion(AluminumShape shape, AluminumParameters sp, double T, double torsionLength) =>
        CheckUnityComparer.Worst(
            CheckByBucklingMod(shape, sp, T),
            CheckByPrimaryYield(shape, sp, T, torsionLength)
            ).MapIf(shape.IsTorsionallyOpen || shape.IsRectangle, u => u.WithWarning(Strings.Warning_EulerTorsionalBuckling));

        CheckUnity CheckByBucklingMod(AluminumShape shape, AluminumParameters sp, double T) =>
        new CheckUnity(T, ReductionTorsion(sp), ADM2015Eqns.TnRupture(shape))
            .Map(u => isASD
                ? u.WithDetail(Strings.SafetyFactor, ADM2015Eqns_omega(sp), ETUnit.UNITLESS_UNIT)
                : u.WithDetail(Strings.ReductionFactor, ReductionTorsion(sp), ETUnit.UNITLESS_UNIT));

        CheckUnity CheckByPrimaryYield(AluminumShape shape, AluminumParameters sp, double T, double torsionLength) =>
        new CheckUnity(T, ReductionFactor(sp), ADM2015Eqns.TnYield(shape, torsionLength))
                .Map(u => isASD
                    ? u.WithDetail(Strings.SafetyFactor, Safety(sp), ETUnit.UNITLESS_UNIT)
                    : u.WithDetail(Strings.ReductionFactor, ReductionFactor(sp), ETUnit.UNITLESS_UNIT));

        /// <summary>
        /// A negative Fx is treated as compression; zero or positive Fx goes to the tension check.
        /// The axial, strong-bending and weak-bending unity values are added linearly. For example,
        /// 0.4 + 0.3 + 0.2 gives a total of 0.9, and each part is kept as a detail.
        /// </summary>
        public CheckUnity CheckCombined(AluminumShape shape, AluminumParameters sp, BracingLengths lengths, 
            double Cbz, double Fx, double Mz, double My)
        {

            var cU = Fx < 0
                ? CheckCompression(shape, sp, Fx, lengths.KLz, lengths.KLy)
                : CheckTension(shape, sp, Fx);

            var bU = CheckStrongBending(shape, sp, Mz, lengths.Lbz, Cbz);
            var bV = CheckWeakBending(shape, sp, My, lengths.Ly);

            var total = (double)cU + (double)bU + (double)bV;
            return new CheckUnity(total, nameof(CheckCombined))
                .WithDetail(Strings.Fx, (double)cU, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.Mz, (double)bU, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.My, (double)bV, ETUnit.UNITLESS_UNIT);
        }

        /// <summary>
        /// Pipes and solid circles are combined with a resultant moment and shear. All other shapes
        /// are combined axis by axis.
        /// </summary>
        public CheckUnity CheckElementsCombined(AluminumShape shape, AluminumParameters sp, BracingLengths lengths, double Cbz, double Fx, double Mz, double My, double Vy, double Vz, double T)
        {
            return shape.IsPipe || shape.IsCircle
                ? CombinedForPipesRod(shape, sp, lengths, Cbz, Fx, Mz, My, Vy, Vz, T)
                : CombinedForOthers(shape, sp, lengths, Cbz, Fx, Mz, My, Vy, Vz, T);
        }

        CheckUnity CombinedForOthers(AluminumShape shape, AluminumParameters sp, BracingLengths lengths, double Cbz, double Fx, double Mz, double My, double Vy, double Vz, double T)
        {
            // Math.Min(Fx, 0) sends a zero force to the compression check when the member is in
            // tension, so tension adds nothing through this term. Every shear and torsion check
            // uses the full member length.
            var Force = CheckCompression(shape, sp, Math.Min(Fx, 0), lengths.KLz, lengths.KLy);
            var StrongBending = CheckStrongBending(shape, sp, Mz, lengths.Lbz, Cbz);
            var WeakBending = CheckWeakBending(shape, sp, My, lengths.Ly);
            var StrongShear = CheckShear(shape, sp, Vy, false, lengths.MemberLength);
            var WeakShear = CheckShear(shape, sp, Vz, true, lengths.MemberLength);
            var Torque = CheckTorsion(shape, sp, T, lengths.MemberLength);

            // Rectangular tubes square only the worse of the two shear unity values. Other shapes
            // add the square of each.
            var shearTotal = shape.IsRectangularTube
                ? Math.Pow((double)CheckUnityComparer.Worst(StrongShear, WeakShear), 2)
                : Math.Pow((double)StrongShear, 2) + Math.Pow((double)WeakShear, 2);
            var bendingStrong = Math.Pow((double)StrongBending, 2);
            var bendingWeak = Math.Pow((double)WeakBending, 2);
            var torsionTotal = Math.Pow((double)Torque, 2);

            // The axial term is added linearly and all the others as squares. For example, force
            // 0.3, strong bending 0.5, weak bending 0.2, shears 0.1 and 0.1, and torsion 0.1 give
            // 0.3 + 0.25 + 0.04 + 0.02 + 0.01 = 0.62.
            var total = (double)Force + bendingStrong + bendingWeak + shearTotal + torsionTotal;
            // The warning kept is the first non-null one, taken in the order listed.
            var warning = new[] {
                Force, StrongBending, WeakBending, StrongShear, WeakShear, Torque
            }.Enumerate().Select(u => u.Warning).FirstOrDefault(w => w != null);

            return new CheckUnity(total, isASD ? nameof(CombinedForPipesRod) : "PipeRodTHCombined")
                .WithDetail(Strings.Fx, (double)Force, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.Mz, bendingStrong, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.My, bendingWeak, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.Vyz, shearTotal, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.T, torsionTotal, ETUnit.UNITLESS_UNIT)
                .WithWarning(warning);
        }

        CheckUnity CombinedForPipesRod(AluminumShape shape, AluminumParameters sp, BracingLengths lengths, double Cbz, double Fx, double Mz, double My, double Vy, double Vz, double T)
        {
            double Mtotal, Vtotal;
            CheckUnity Force, Bending, Shear, Torque;
            string warning;

            // Moments and shears are combined into resultants, so My = 3 and Mz = 4 give Mtotal =
            // 5. Both resultants are then checked about the strong axis only.
            Mtotal = Math.Sqrt(My * My + Mz * Mz);
            Vtotal = Math.Sqrt(Vy * Vy + Vz * Vz);
            Force = CheckCompression(shape, sp, Math.Min(Fx, 0), lengths.KLz, lengths.KLy);
            Bending = CheckStrongBending(shape, sp, Mtotal, lengths.Lbz, Cbz);
            Shear = CheckShear(shape, sp, Vtotal, false, lengths.MemberLength);
            Torque = CheckTorsion(shape, sp, T, lengths.MemberLength);

            // Only shear and torsion are squared here; the axial and bending unity values enter
            // the total linearly.
            var shearTotal = Math.Pow((double)Shear, 2);
            var torqueTotal = Math.Pow((double)Torque, 2);

            warning = new[] { Force, Bending, Shear, Torque }.Enumerate().Select(u => u.Warning).FirstOrDefault();

            return new CheckUnity((double)Force + (double)Bending + shearTotal + torqueTotal, isASD ? nameof(CombinedForOthers) : "PipeRodTHCombined")
                .WithDetail(Strings.Fx, (double)Force, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.Mz, (double)Bending, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.Vyz, shearTotal, ETUnit.UNITLESS_UNIT)
                .WithDetail(Strings.T, torqueTotal, ETUnit.UNITLESS_UNIT)
                .WithWarning(warning);
        }
    }
}
