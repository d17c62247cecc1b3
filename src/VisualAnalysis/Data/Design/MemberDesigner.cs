using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Basic.Model;
using IXRARIX.Design.Members.Aluminum;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Results;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The strength checks of a design member: its section and material made into the shape its
    /// code checks, and the code's tension, compression, bending, shear, combined and torsion
    /// checks made at every result location of each strength case. The model has no bracing
    /// points along a member, so the unbraced and effective lengths are the member's length (K =
    /// 1). Steel members are checked to AISC 360-10 (for every AISC edition) or CSA S16-14,
    /// aluminum members to ADM 2015; the other design types have only their deflection limits.
    /// </summary>
    public static class MemberDesigner
    {
        /// <summary>
        /// Yield strengths (ksi) of the library's steels, by short name; A500 Gr. B is 46 ksi for
        /// rectangular and 42 ksi for round HSS.
        /// </summary>
        private static readonly Dictionary<string, double> mYieldStrengths = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "A36", 36 },
            { "A992", 50 },
            { "A572 Gr. 50", 50 },
            { "A53 Gr. B", 35 },
            { "A500 Gr. B", 46 }
        };

        /// <summary>
        /// The yield strength of a steel section: the design parameters' Fy when given, else the
        /// material's; null when neither is known.
        /// </summary>
        public static double? YieldStrength(Material material, ISection section, double? overrideFy)
        {
            if (overrideFy.HasValue && overrideFy.Value > 0)
                return overrideFy.Value;
            if (material == null || !mYieldStrengths.TryGetValue(material.ShortName, out double fy))
                return null;
            return section is DB_RoundTube && material.ShortName.Equals("A500 Gr. B", StringComparison.OrdinalIgnoreCase) ? 42 : fy;
        }

        /// <summary>
        /// The steel shape of a database section with the material's E and G and the yield
        /// strength given; null (with the reason) for a section the steel checks do not know.
        /// </summary>
        public static SteelShape SteelShapeOf(ISection section, Material material, double fy, out string error)
        {
            error = null;
            if (!(section is DB_Base shape) || double.IsNaN(shape.Area) || double.IsNaN(shape.Ix))
            {
                error = $"{section?.SectionName ?? "The section"} is not a database steel shape with published properties, which the steel checks need.";
                return null;
            }
            double E = material.E, G = material.G;
            double J = double.IsNaN(shape.J) ? 0 : shape.J;
            double? Cw = double.IsNaN(shape.Cw) ? (double?)null : shape.Cw;
            var properties = shape.Properties;
            switch (shape)
            {
                case DB_WideFlange w:
                    double kdes = w.Value("kdes");
                    return new SteelShape(SteelShape.ShapeType.IShape, null, w.Depth, w.Width, w.FlangeThickness, w.WebThickness, null, properties, J, Cw, 0, 0, fy, E, G,
                        double.IsNaN(kdes) ? (double?)null : kdes);
                case DB_Channel c:
                {
                    // The shear centre lies behind the web, e0 = 3b'²tf/(6b'tf + h0tw) from its
                    // centreline, on the side away from the centroid.
                    double b = c.Width - c.WebThickness / 2, h0 = c.Depth - c.FlangeThickness;
                    double e0 = 3 * b * b * c.FlangeThickness / (6 * b * c.FlangeThickness + h0 * c.WebThickness);
                    double x = properties.CentroidX;
                    return new SteelShape(SteelShape.ShapeType.Channel, null, c.Depth, c.Width, c.FlangeThickness, c.WebThickness, null, properties, J, Cw, -(x - c.WebThickness / 2 + e0), 0, fy, E, G);
                }
                case DB_Angle a:
                {
                    // The shear centre is where the legs meet.
                    double t = a.Thickness;
                    return new SteelShape(SteelShape.ShapeType.Angle, null, a.Depth, a.Width, t, t, null, properties, J, Cw,
                        -(properties.CentroidX - t / 2), -(properties.CentroidY - t / 2), fy, E, G);
                }
                case DB_RectangularTube r:
                    return new SteelShape(SteelShape.ShapeType.RectangularTube, null, r.Depth, r.Width, r.WallThickness, r.WallThickness, null, properties, J, Cw, 0, 0, fy, E, G);
                case DB_RoundTube p:
                    return new SteelShape(SteelShape.ShapeType.Pipe, null, p.Diameter, p.Diameter, p.WallThickness, p.WallThickness, null, properties, J, Cw, 0, 0, fy, E, G);
                default:
                    error = $"{shape.Name} ({shape.DB_ShapeCategory}) is not a shape the steel checks know.";
                    return null;
            }
        }

        /// <summary>
        /// The checks of a steel specification: AISC 360-10 for every AISC edition (ASD or LRFD as
        /// named), CSA S16-14.
        /// </summary>
        public static ISteelSpec SpecOf(SteelCodes.Specification code)
        {
            if (code == SteelCodes.Specification.CISC2014)
                return CISC2014Spec.LRFD;
            return SteelCodes.Name(code).EndsWith("ASD") ? AISC2010Spec.ASD : AISC2010Spec.LRFD;
        }

        /// <summary>
        /// True when the strength checks of the parameters use allowable-stress combinations.
        /// </summary>
        public static bool IsASD(ParametersBuilder parameters)
            => parameters is SteelParameters.Builder steel ? SpecOf(steel.CodeType) is AISC2010Spec aisc && aisc.IsASD
             : parameters is AluminumParameters.Builder aluminum && aluminum.CodeType == AluminumCodes.Specification.ADM2015_ASD;

        /// <summary>
        /// The aluminum shape of a database section with the material's E and the alloy of the
        /// parameters; null (with the reason) for a section the aluminum checks do not take here.
        /// </summary>
        public static AluminumShape AluminumShapeOf(ISection section, Material material, AluminumParameters.Builder parameters, out string error)
        {
            error = null;
            if (!(section is DB_Base shape) || double.IsNaN(shape.Area) || double.IsNaN(shape.Ix))
            {
                error = $"{section?.SectionName ?? "The section"} is not a database shape with published properties, which the aluminum checks need.";
                return null;
            }
            double J = double.IsNaN(shape.J) ? 0 : shape.J;
            double? Cw = double.IsNaN(shape.Cw) ? (double?)null : shape.Cw;
            bool welded = parameters.HeatAffectedZone.Type == HeatAffectedZone.ZoneType.FullLength;
            var alloy = parameters.MaterialOverrides;
            switch (shape)
            {
                case DB_WideFlange w:
                    return new AluminumShape(AluminumShape.ShapeType.IShape, w.Depth, w.Width, w.FlangeThickness, w.WebThickness, w.FlangeThickness, shape.Properties, J, Cw, 0, 0, 0, material.E, alloy, welded);
                case DB_RectangularTube r:
                    return new AluminumShape(AluminumShape.ShapeType.RectangularTube, r.Depth, r.Width, r.WallThickness, r.WallThickness, r.WallThickness, shape.Properties, J, Cw, 0, 0, 0, material.E, alloy, welded);
                case DB_RoundTube p:
                    return new AluminumShape(AluminumShape.ShapeType.Pipe, p.Diameter, p.Diameter, p.WallThickness, p.WallThickness, p.WallThickness, shape.Properties, J, Cw, 0, 0, 0, material.E, alloy, welded);
                default:
                    error = $"{shape.Name} ({shape.DB_ShapeCategory}) is not a shape the aluminum checks take here (I-shapes, rectangular and round tubes).";
                    return null;
            }
        }

        /// <summary>
        /// The ADM 2015 checks of an aluminum member along one result: tension or compression,
        /// bending about both axes, shear in both directions, torsion and the combined check, the
        /// worst of each kind.
        /// </summary>
        private static void AddAluminumChecks(List<CheckResult> checks, List<string> errors, DesignMember member, ISection section,
            AluminumParameters.Builder parameters, MemberResult result)
        {
            var shape = AluminumShapeOf(section, member.Material, parameters, out string error);
            if (shape == null)
            {
                AddOnce(errors, error);
                return;
            }
            var spec = parameters.CodeType == AluminumCodes.Specification.ADM2015_ASD ? ADM2015Spec.ASD : ADM2015Spec.LRFD;
            var sp = parameters.ToImmutable();
            double L = result.Length;
            var lengths = new BracingLengths(L, L, L, L, L, L);
            double Cb = parameters.Cb ?? ADM2015Spec.CalculateCb(shape, MaxAbs(result, MemberForce.Mz),
                result.ValueAtRatio(MemberForce.Mz, 0.25), result.ValueAtRatio(MemberForce.Mz, 0.5), result.ValueAtRatio(MemberForce.Mz, 0.75));
            var worst = new Dictionary<string, CheckResult>();
            for (int i = 0; i < result.Locations; i++)
            {
                double offset = result.Offset(i);
                double Fx = result.ValueAtOffset(MemberForce.Fx, offset);
                double Mx = result.ValueAtOffset(MemberForce.Mx, offset);
                double My = result.ValueAtOffset(MemberForce.My, offset);
                double Mz = result.ValueAtOffset(MemberForce.Mz, offset);
                var point = new CheckPoint(offset, result.Case);
                if (Fx >= 0)
                    Keep(worst, "Tension", point, spec.CheckTension(shape, sp, Fx));
                else
                    Keep(worst, "Compression", point, spec.CheckCompression(shape, sp, Fx, L, L));
                Keep(worst, "Strong Bending", point, spec.CheckStrongBending(shape, sp, Mz, L, Cb));
                Keep(worst, "Weak Bending", point, spec.CheckWeakBending(shape, sp, My, L));
                Keep(worst, "Strong Shear", point, spec.CheckShear(shape, sp, result.ValueAtOffset(MemberForce.Vy, offset), false, L));
                Keep(worst, "Weak Shear", point, spec.CheckShear(shape, sp, result.ValueAtOffset(MemberForce.Vz, offset), true, L));
                Keep(worst, "Combined", point, spec.CheckCombined(shape, sp, lengths, Cb, Fx, Mz, My));
                if (Math.Abs(Mx) > 0)
                    Keep(worst, "Torsion", point, spec.CheckTorsion(shape, sp, Mx, L));
            }
            Collect(checks, errors, member, section, worst);
        }

        private static void Collect(List<CheckResult> checks, List<string> errors, DesignMember member, ISection section, Dictionary<string, CheckResult> worst)
        {
            foreach (var check in worst.Values)
            {
                if (check.Unity.Error != null)
                    AddOnce(errors, $"{member.Name} ({section.SectionName}), {check.CheckTitle}: {check.Unity.Error}");
                checks.Add(check);
            }
        }

        /// <summary>
        /// Adds to <paramref name="checks"/> the strength checks of a member with the section
        /// given in one result case, the worst of each kind along the member; the reasons a check
        /// cannot be made go to <paramref name="errors"/> (once each), and design types without
        /// strength checks here to <paramref name="warnings"/>.
        /// </summary>
        public static void AddStrengthChecks(List<CheckResult> checks, List<string> warnings, List<string> errors,
            DesignMember member, ISection section, ParametersBuilder parameters, MemberResult result)
        {
            if (parameters is AluminumParameters.Builder aluminum)
            {
                AddAluminumChecks(checks, errors, member, section, aluminum, result);
                return;
            }
            if (!(parameters is SteelParameters.Builder steel))
            {
                string warning = $"The {parameters.DesignType.Name()} strength checks are not available in this design library; only the deflection limits were checked.";
                if (parameters.DesignType != MemberDesignType.Generic && !warnings.Contains(warning))
                    warnings.Add(warning);
                return;
            }
            double? fy = YieldStrength(member.Material, section, steel.Fy);
            if (fy == null)
            {
                AddOnce(errors, $"The yield strength of {member.Material?.ShortName ?? "the material"} of {member.Name} is not known; give Fy in the design parameters.");
                return;
            }
            var shape = SteelShapeOf(section, member.Material, fy.Value, out string error);
            if (shape == null)
            {
                AddOnce(errors, error);
                return;
            }
            var spec = SpecOf(steel.CodeType);
            double L = result.Length;
            var bracing = new BracingLengths(L, L, L, L, L, L);
            double Cb = steel.Cb ?? spec.CalculateCb(shape, MaxAbs(result, MemberForce.Mz),
                result.ValueAtRatio(MemberForce.Mz, 0.25), result.ValueAtRatio(MemberForce.Mz, 0.5), result.ValueAtRatio(MemberForce.Mz, 0.75), false);

            var worst = new Dictionary<string, CheckResult>();
            for (int i = 0; i < result.Locations; i++)
            {
                double offset = result.Offset(i);
                double Fx = result.ValueAtOffset(MemberForce.Fx, offset);
                double Vy = result.ValueAtOffset(MemberForce.Vy, offset);
                double Vz = result.ValueAtOffset(MemberForce.Vz, offset);
                double Mx = result.ValueAtOffset(MemberForce.Mx, offset);
                double My = result.ValueAtOffset(MemberForce.My, offset);
                double Mz = result.ValueAtOffset(MemberForce.Mz, offset);
                var point = new CheckPoint(offset, result.Case);

                if (Fx >= 0)
                    Keep(worst, "Tension", point, spec.CheckTension(shape, Fx));
                else
                    Keep(worst, "Compression", point, spec.CheckCompression(shape, Fx, bracing.KLz, bracing.KLy, bracing.KLtor, steel.CheckConstrainedFTB)
                        .WithDetail("KLz", bracing.KLz, IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT).WithDetail("KLy", bracing.KLy, IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT));
                Keep(worst, "Strong Bending", point, spec.CheckStrongBending(shape, Mz, Fx, bracing.Lbz, Cb));
                Keep(worst, "Weak Bending", point, spec.CheckWeakBending(shape, My, Fx, bracing.Ly));
                Keep(worst, "Strong Shear", point, spec.CheckShear(shape, Vy, false));
                Keep(worst, "Weak Shear", point, spec.CheckShear(shape, Vz, true));
                Keep(worst, "Combined", point, spec.CheckCombined(shape, Fx, Mz, My, bracing, Cb, steel.CheckConstrainedFTB));
                if (Math.Abs(Mx) > 0)
                    Keep(worst, "Torsion", point, spec.CheckTorsionShear(shape, Mx, null, null, L));
            }
            Collect(checks, errors, member, section, worst);
        }

        private static void AddOnce(List<string> messages, string message)
        {
            if (!messages.Contains(message))
                messages.Add(message);
        }

        private static double MaxAbs(MemberResult result, MemberForce force)
        {
            double max = 0;
            for (int i = 0; i < result.Locations; i++)
                max = Math.Max(max, Math.Abs(result.ValueAtOffset(force, result.Offset(i))));
            return max;
        }

        /// <summary>
        /// Keeps the worse of a check and the one of its kind already kept.
        /// </summary>
        private static void Keep(Dictionary<string, CheckResult> worst, string title, CheckPoint point, CheckUnity unity)
        {
            if (unity == null)
                return;
            if (worst.TryGetValue(title, out var kept) && CheckUnityComparer.Instance.Compare(unity, kept.Unity) <= 0)
                return;
            worst[title] = new CheckResult(new CheckType(title), point, unity);
        }
    }
}
