/*
 * Supplies the choices for each drop-down of the result filter, and the text and unit shown for a
 * chosen result. The list properties read an enum's values through values<T>, so a member added to
 * one of those enums becomes a choice with no change here; only the plate list filters anything
 * out. Each DisplayName overload, picked by the enum type passed in, maps one value back to its
 * label, LongDisplayName builds on ShortDisplayName, and PlateResultUnit gives the matching unit.
 * Nothing is stored between calls: each list is a fresh lazy sequence and each method a pure
 * switch, so calls may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The choices the result filter offers for its drop-downs, in the order shown, and the names and units shown for
    /// each result kind. Lower-case plate results (dz, Mx, …) are in the plate's local axes, upper-case ones (MX, …)
    /// in the global axes.
    /// </summary>
    public static class VAFilterUtility
    {
        /// <summary>
        /// The plate results a user can pick to colour or plot; Total (all results at once, which the
        /// plate's hover text can list) is not one of them.
        /// </summary>
        public static IEnumerable<VAResultFilter.PlateResultType> PlateResultTypes =>
            values<VAResultFilter.PlateResultType>().Where(t => t != VAResultFilter.PlateResultType.Total);

        /// <summary>
        /// Unlike PlateResultTypes, these lists hide nothing: every value of the enum becomes a
        /// choice, in the order values&lt;T&gt; yields them.
        /// </summary>
        public static IEnumerable<VAResultFilter.PlateResultPlaneType> PlatePlaneLocations => values<VAResultFilter.PlateResultPlaneType>();

        public static IEnumerable<VAResultFilter.MemberResultType> MemberResultTypes => values<VAResultFilter.MemberResultType>();

        public static IEnumerable<VAResultFilter.MemberResultDisplayType> MemberResultDisplayTypes => values<VAResultFilter.MemberResultDisplayType>();

        public static IEnumerable<VAResultFilter.AreaSideResultType> AreaSideResultTypes => values<VAResultFilter.AreaSideResultType>();

        public static IEnumerable<VAResultFilter.AreaSideResultSubType> AreaSideResultSubTypes => values<VAResultFilter.AreaSideResultSubType>();

        public static IEnumerable<VAResultFilter.CableResultType> CableResultTypes => values<VAResultFilter.CableResultType>();

        public static IEnumerable<VAResultFilter.DispAmplificationType> DisplacementAmplificationTypes => values<VAResultFilter.DispAmplificationType>();

        /// <summary>
        /// Enum.GetValues sorts the values by their underlying numbers, not by declaration order,
        /// so the drop-down order follows the enum's numbering, and two names sharing one number
        /// would put that value in twice. The sequence is lazy and rebuilt on every property read,
        /// so enumerating it twice walks the enum twice.
        /// </summary>
        private static IEnumerable<T> values<T>() where T : struct, Enum => Enum.GetValues(typeof(T)).Cast<T>();

        #region Plate results

        /// <summary>
        /// The short name of a plate result, e.g. "Mx (local)" or "Sigma X (global)".
        /// </summary>
        public static string ShortDisplayName(VAResultFilter.PlateResultType type)
        {
            // The principal stresses and Von Mises get no axis tag, as their values do not depend
            // on the axes chosen; Bearing gets none either.
            switch (type)
            {
                case VAResultFilter.PlateResultType.None: return "None";
                case VAResultFilter.PlateResultType.dz: return "dz (local)";
                case VAResultFilter.PlateResultType.Mx: return "Mx (local)";
                case VAResultFilter.PlateResultType.My: return "My (local)";
                case VAResultFilter.PlateResultType.Mxy: return "Mxy (local)";
                case VAResultFilter.PlateResultType.Vx: return "Vx (local)";
                case VAResultFilter.PlateResultType.Vy: return "Vy (local)";
                case VAResultFilter.PlateResultType.Sigmax: return "Sigma x (local)";
                case VAResultFilter.PlateResultType.Sigmay: return "Sigma y (local)";
                case VAResultFilter.PlateResultType.Tauxy: return "Tau xy (local)";
                case VAResultFilter.PlateResultType.Sigmamax: return "Sigma max";
                case VAResultFilter.PlateResultType.Sigmamin: return "Sigma min";
                case VAResultFilter.PlateResultType.Taumax: return "Tau max";
                case VAResultFilter.PlateResultType.MX: return "MX (global)";
                case VAResultFilter.PlateResultType.MY: return "MY (global)";
                case VAResultFilter.PlateResultType.MZ: return "MZ (global)";
                case VAResultFilter.PlateResultType.MXY: return "MXY (global)";
                case VAResultFilter.PlateResultType.VX: return "VX (global)";
                case VAResultFilter.PlateResultType.VY: return "VY (global)";
                case VAResultFilter.PlateResultType.VZ: return "VZ (global)";
                case VAResultFilter.PlateResultType.SigmaX: return "Sigma X (global)";
                case VAResultFilter.PlateResultType.SigmaY: return "Sigma Y (global)";
                case VAResultFilter.PlateResultType.SigmaZ: return "Sigma Z (global)";
                case VAResultFilter.PlateResultType.TauXY: return "Tau XY (global)";
                case VAResultFilter.PlateResultType.TauYZ: return "Tau YZ (global)";
                case VAResultFilter.PlateResultType.TauZX: return "Tau ZX (global)";
                case VAResultFilter.PlateResultType.Bearing: return "Bearing";
                case VAResultFilter.PlateResultType.VonMises: return "Von Mises";
                // Any value without a case, such as Total, is shown by its enum identifier, so a
                // new enum member still gets a label, only an unpolished one.
                default: return type.ToString();
            }
        }

        /// <summary>
        /// The name of a plate result with what it is, for plot titles, e.g. "Mx (local), bending moment per unit width".
        /// </summary>
        public static string LongDisplayName(VAResultFilter.PlateResultType type)
        {
            // Every case that breaks out of the switch assigns what before the final return; the
            // default returns early instead, so it never reads what.
            string what;
            switch (type)
            {
                case VAResultFilter.PlateResultType.dz: what = "out-of-plane displacement"; break;
                // Local and global components share one description; the axis shows only through
                // the short name in front of it.
                case VAResultFilter.PlateResultType.Mx:
                case VAResultFilter.PlateResultType.My:
                case VAResultFilter.PlateResultType.MX:
                case VAResultFilter.PlateResultType.MY:
                case VAResultFilter.PlateResultType.MZ: what = "bending moment per unit width"; break;
                case VAResultFilter.PlateResultType.Mxy:
                case VAResultFilter.PlateResultType.MXY: what = "twisting moment per unit width"; break;
                case VAResultFilter.PlateResultType.Vx:
                case VAResultFilter.PlateResultType.Vy:
                case VAResultFilter.PlateResultType.VX:
                case VAResultFilter.PlateResultType.VY:
                case VAResultFilter.PlateResultType.VZ: what = "shear per unit width"; break;
                case VAResultFilter.PlateResultType.Sigmax:
                case VAResultFilter.PlateResultType.Sigmay:
                case VAResultFilter.PlateResultType.SigmaX:
                case VAResultFilter.PlateResultType.SigmaY:
                case VAResultFilter.PlateResultType.SigmaZ: what = "normal stress"; break;
                case VAResultFilter.PlateResultType.Tauxy:
                case VAResultFilter.PlateResultType.TauXY:
                case VAResultFilter.PlateResultType.TauYZ:
                case VAResultFilter.PlateResultType.TauZX: what = "shear stress"; break;
                case VAResultFilter.PlateResultType.Sigmamax: what = "maximum principal stress"; break;
                case VAResultFilter.PlateResultType.Sigmamin: what = "minimum principal stress"; break;
                case VAResultFilter.PlateResultType.Taumax: what = "maximum shear stress"; break;
                case VAResultFilter.PlateResultType.Bearing: what = "soil bearing pressure"; break;
                case VAResultFilter.PlateResultType.VonMises: what = "Von Mises stress"; break;
                // None, Total and any other uncovered value get no description, so the result is
                // the short name alone, e.g. "None".
                default: return ShortDisplayName(type);
            }
            // E.g. Tauxy gives "Tau xy (local)" + ", " + "shear stress" = "Tau xy (local), shear
            // stress".
            return ShortDisplayName(type) + ", " + what;
        }

        /// <summary>
        /// The unit a plate result is shown in.
        /// </summary>
        public static ETUnit PlateResultUnit(VAResultFilter.PlateResultType type)
        {
            // These cases must stay in step with LongDisplayName: a displacement, moment or force
            // type left out here falls to the default and is shown in stress units.
            switch (type)
            {
                case VAResultFilter.PlateResultType.dz: return ETUnit.LENGTH_SMALL_UNIT;
                case VAResultFilter.PlateResultType.Mx:
                case VAResultFilter.PlateResultType.My:
                case VAResultFilter.PlateResultType.Mxy:
                case VAResultFilter.PlateResultType.MX:
                case VAResultFilter.PlateResultType.MY:
                case VAResultFilter.PlateResultType.MZ:
                case VAResultFilter.PlateResultType.MXY: return ETUnit.LINEAR_MOMENT_UNIT;
                case VAResultFilter.PlateResultType.Vx:
                case VAResultFilter.PlateResultType.Vy:
                case VAResultFilter.PlateResultType.VX:
                case VAResultFilter.PlateResultType.VY:
                case VAResultFilter.PlateResultType.VZ: return ETUnit.LINEAR_FORCE_UNIT;
                // Bearing is kept apart from the stresses, which reach STRESS_UNIT only through
                // the default.
                case VAResultFilter.PlateResultType.Bearing: return ETUnit.PRESSURE_UNIT;
                case VAResultFilter.PlateResultType.None: return ETUnit.UNITLESS_UNIT;
                // Reached by every Sigma and Tau result and Von Mises, but also by Total and by
                // any value added later, so those come out in stress units too.
                default: return ETUnit.STRESS_UNIT;
            }
        }

        /// <summary>
        /// Same text as ShortDisplayName, so code that calls DisplayName on any of the filter's
        /// enums also gets the plate label.
        /// </summary>
        public static string DisplayName(VAResultFilter.PlateResultType type) => ShortDisplayName(type);

        public static string DisplayName(VAResultFilter.PlateResultPlaneType type)
        {
            switch (type)
            {
                case VAResultFilter.PlateResultPlaneType.TopPlane: return "Top (+z)";
                case VAResultFilter.PlateResultPlaneType.BottomPlane: return "Bottom (-z)";
                // Any value other than top or bottom, whatever its name, is labelled Mid-plane.
                default: return "Mid-plane";
            }
        }

        #endregion

        #region Member, side and cable results

        /// <summary>
        /// The name of a member result: displacements and forces in the local axes (lower-case x), global
        /// displacements DX..DZ, and the stresses (f) at the section's extreme fibres (+y/-y, +z/-z).
        /// </summary>
        public static string DisplayName(VAResultFilter.MemberResultType type)
        {
            // Dx and DX differ only in case, so here too the case decides local against global;
            // forces and moments are named by their action (axial, shear, torsion) rather than by
            // axis.
            switch (type)
            {
                case VAResultFilter.MemberResultType.None: return "None";
                case VAResultFilter.MemberResultType.Dx: return "Dx (local)";
                case VAResultFilter.MemberResultType.Dy: return "Dy (local)";
                case VAResultFilter.MemberResultType.Dz: return "Dz (local)";
                case VAResultFilter.MemberResultType.Fx: return "Fx (axial)";
                case VAResultFilter.MemberResultType.Vy: return "Vy (shear)";
                case VAResultFilter.MemberResultType.Vz: return "Vz (shear)";
                case VAResultFilter.MemberResultType.Mx: return "Mx (torsion)";
                case VAResultFilter.MemberResultType.My: return "My (moment)";
                case VAResultFilter.MemberResultType.Mz: return "Mz (moment)";
                case VAResultFilter.MemberResultType.fa: return "fa (axial stress)";
                case VAResultFilter.MemberResultType.fbypz: return "fby at +z";
                case VAResultFilter.MemberResultType.fbymz: return "fby at -z";
                case VAResultFilter.MemberResultType.fbzpy: return "fbz at +y";
                case VAResultFilter.MemberResultType.fbzmy: return "fbz at -y";
                case VAResultFilter.MemberResultType.fcpypz: return "fc at +y +z";
                case VAResultFilter.MemberResultType.fcmypz: return "fc at -y +z";
                case VAResultFilter.MemberResultType.fcpymz: return "fc at +y -z";
                case VAResultFilter.MemberResultType.fcmymz: return "fc at -y -z";
                case VAResultFilter.MemberResultType.fcmax: return "fc max";
                case VAResultFilter.MemberResultType.fcmin: return "fc min";
                case VAResultFilter.MemberResultType.fn: return "fn (net axial)";
                case VAResultFilter.MemberResultType.DX: return "DX (global)";
                case VAResultFilter.MemberResultType.DY: return "DY (global)";
                case VAResultFilter.MemberResultType.DZ: return "DZ (global)";
                // Uncovered values show as their enum identifier, as for plates.
                default: return type.ToString();
            }
        }

        /// <summary>
        /// Only Diagram is tested; every other value, whatever its name, is labelled Colors.
        /// </summary>
        public static string DisplayName(VAResultFilter.MemberResultDisplayType type) =>
            type == VAResultFilter.MemberResultDisplayType.Diagram ? "Diagram" : "Colors";

        public static string DisplayName(VAResultFilter.AreaSideResultType type)
        {
            switch (type)
            {
                case VAResultFilter.AreaSideResultType.InPlaneShear: return "In-plane Shear";
                case VAResultFilter.AreaSideResultType.InPlaneAxial: return "In-plane Axial";
                case VAResultFilter.AreaSideResultType.FlexuralShear: return "Flexural Shear";
                case VAResultFilter.AreaSideResultType.FlexuralMoment: return "Flexural Moment";
                case VAResultFilter.AreaSideResultType.OverturningMoment: return "Overturning Moment";
                // Unlike the plate and member names, an uncovered value here is labelled None
                // rather than by its identifier, so a new side-result kind shows as None until a
                // case is added.
                default: return "None";
            }
        }

        public static string DisplayName(VAResultFilter.AreaSideResultSubType type)
        {
            switch (type)
            {
                case VAResultFilter.AreaSideResultSubType.AverageResults: return "Average";
                case VAResultFilter.AreaSideResultSubType.ResultantResults: return "Resultant";
                // Any value other than Average and Resultant, whatever its name, shows as
                // Detailed.
                default: return "Detailed";
            }
        }

        /// <summary>
        /// Only this overload is an extension method, so it can also be called as
        /// type.DisplayName(). Cable displacements are labelled global, unlike the local Dx..Dz of
        /// members, and any uncovered value shows as None.
        /// </summary>
        public static string DisplayName(this VAResultFilter.CableResultType type)
        {
            switch (type)
            {
                case VAResultFilter.CableResultType.Dx: return "Dx (global)";
                case VAResultFilter.CableResultType.Dy: return "Dy (global)";
                case VAResultFilter.CableResultType.Dz: return "Dz (global)";
                case VAResultFilter.CableResultType.fa: return "fa (axial stress)";
                case VAResultFilter.CableResultType.Fx: return "Fx (tension)";
                default: return "None";
            }
        }

        /// <summary>
        /// Only AbsoluteAmplification is tested; every other value shows as Model Size Based.
        /// </summary>
        public static string DisplayName(VAResultFilter.DispAmplificationType type) =>
            type == VAResultFilter.DispAmplificationType.AbsoluteAmplification ? "Absolute" : "Model Size Based";

        #endregion
    }
}
