using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Aluminum;
using IXRARIX.Design.Members.Model;
using Xunit;

namespace VisualAnalysis.Tests.Design.Aluminum
{
    /// <summary>
    /// ADM 2015 checks of a 6 x 4 I-shape, flanges 0.3 and web 0.2 thick (sharp corners), of
    /// 6061-T6 (Ftu 38, Fty = Fcy 35, Fsu = 0.6 Ftu = 22.8, Fsy = 21 ksi; E = 10100 ksi): A = 3.48,
    /// Ix = 22.1364, Iy = 3.2036, Sx = 7.3788, Sy = 1.6018, Zx = 8.298, Zy = 2.454, rx = 2.52211,
    /// ry = 0.95947, J = (2 4 0.3^3 + 5.7 0.2^3)/3 = 0.0872, Cw = Iy 5.7^2/4 = 26.0212. T6 is
    /// artificially aged (Table B.4.2): Bc = 39.3653, Dc = 0.245759, Cc = 65.6732; Bp = 45.0427,
    /// Dp = 0.300799; Bbr = 56.6905, Dbr = 0.424722, Cbr = 38.7083; Bs = 27.2298, Ds = 0.141386.
    /// </summary>
    public class ADM2015SpecTests
    {
        static AluminumShape Shape(bool heatAffected = false)
        {
            double[] x = { 0, 4, 4, 2.1, 2.1, 4, 4, 0, 0, 1.9, 1.9, 0 };
            double[] y = { 0, 0, 0.3, 0.3, 5.7, 5.7, 6, 6, 5.7, 5.7, 0.3, 0.3 };
            var edges = new List<ShapeEdge>();
            for (int i = 0; i < x.Length; i++)
                edges.Add(new ShapeEdge(new Point3D(x[i], y[i]), new Point3D(x[(i + 1) % x.Length], y[(i + 1) % x.Length])));
            return new AluminumShape(AluminumShape.ShapeType.IShape, 6, 4, 0.3, 0.2, 0.3, SectionCalculator.Calculate(edges),
                0.0872, 26.0212, 0, 0, 0, 10100, AluminumMaterialOverrides.Default, heatAffected);
        }

        static AluminumParameters Parameters(bool bridge = false)
            => new AluminumParameters.Builder(LoadCaseSummary.Default) { IsBridgeTypeStructure = bridge }.ToImmutable();

        [Fact]
        public void TensionIsTheLesserOfYieldAndRupture()
        {
            // ASD: rupture 38 (3.48)/1.95 = 67.8154 < yield 35 (3.48)/1.65 = 73.8182.
            var asd = ADM2015Spec.ASD.CheckTension(Shape(), Parameters(), 50);
            Assert.Equal(67.8154, asd.Capacity, 4);
            Assert.Equal("ADM D.2-2", asd.Group);
            // Bridge-type: 132.24/2.20 = 60.1091 < 121.8/1.85 = 65.8378.
            Assert.Equal(50 / 60.1091, (double)ADM2015Spec.ASD.CheckTension(Shape(), Parameters(true), 50), 4);
            // LRFD, welded (Ftuw 24, Ftyw 15): yield 0.9 (15) 3.48 = 46.98 < rupture 0.75 (24) 3.48 = 62.64.
            var welded = ADM2015Spec.LRFD.CheckTension(Shape(true), Parameters(), 50);
            Assert.Equal(46.98, welded.Capacity, 4);
            Assert.Equal("ADM D.2-1", welded.Group);
        }

        [Fact]
        public void CompressionTakesTheGoverningSlendernessOnTheColumnCurve()
        {
            // KLz = KLy = 120: weak axis 120/0.95947 = 125.070 > Cc, so Fc = 0.85 pi^2 E/125.070^2 =
            // 5.41672 and Pn = 18.8502 (below the local buckling 118.612 and interaction 121.8).
            var flexural = ADM2015Spec.ASD.CheckCompression(Shape(), Parameters(), -10, 120, 120);
            Assert.Equal(18.8502 / 1.65, flexural.Capacity, 4);
            Assert.Equal("ADM E.3.1 (weak axis)", flexural.Group);
            // KLy = 40 (41.69): torsion over L = 120, ro^2 = (Ix + Iy)/A = 7.28161, G = E/2.66:
            // Fe = (3796.99 (0.0872) + pi^2 E Cw/120^2)/(A ro^2) = 20.1747, lambda = pi sqrt(E/Fe) =
            // 70.2921 > strong 47.579, Fc = 0.85 pi^2 E/70.2921^2 = 17.1485, Pn = 59.6769.
            var torsional = ADM2015Spec.LRFD.CheckCompression(Shape(), Parameters(), -10, 120, 40);
            Assert.Equal(0.9 * 59.6769, torsional.Capacity, 3);
            Assert.Equal("ADM E.3.2 (torsional)", torsional.Group);
        }

        [Fact]
        public void BendingTakesTheLeastOfYieldRuptureLocalAndLateralBuckling()
        {
            // Strong axis, Lb = 60, Cb = 1: Me = pi^2 E Iy/60^2 sqrt(0.038 J 60^2/Iy + Cw/Iy) = 305.313,
            // lambda = pi sqrt(E Sx/Me) = 49.083 < Cc: Mn = Mnp (1 - lambda/Cc) + pi^2 E lambda Sx/Cc^3
            // = 200.828 with Mnp = Zx Fcy = 290.43; ASD 121.714 (rupture 315.324/1.95 = 161.705).
            var ltb = ADM2015Spec.ASD.CheckStrongBending(Shape(), Parameters(), 50, 60, 1);
            Assert.Equal(200.828 / 1.65, ltb.Capacity, 3);
            Assert.Equal("ADM F.4 (λ < Cc)", ltb.Group);
            // Braced: rupture 0.75 (315.324) = 236.493 < local buckling 0.9 (275.498) = 247.948
            // (F.3.1: 35 (Ix - 0.2 5.4^3/12)/3 + (Bbr - 0.65 Dbr 27) 0.2 5.4^3/12/2.7) < yield 261.387.
            var braced = ADM2015Spec.LRFD.CheckStrongBending(Shape(), Parameters(), -50, 0, 1);
            Assert.Equal(236.493, braced.Capacity, 3);
            Assert.Equal("ADM F.2.2", braced.Group);
            // Weak axis: flange tips in flexure, b/t = 6.333 between (Bbr - 1.5 Fcy)/(3.5 Dbr) = 2.819 and
            // Cbr/3.5 = 11.06: Fb = Bbr - 3.5 Dbr 6.333 = 47.2758, Mn = Fb Iy/2 = 75.7264; ASD 45.8948
            // (rupture 93.252/1.95 = 47.822, yield 1.5 Sy Fty/1.65 = 50.966).
            var weak = ADM2015Spec.ASD.CheckWeakBending(Shape(), Parameters(), 10, 60);
            Assert.Equal(45.8948, weak.Capacity, 3);
            Assert.Equal("ADM F.3.1", weak.Group);
            // Cb = 12.5 (10)/(2.5 (10) + 3 (5) + 4 (10) + 3 (5)) = 1.3158.
            Assert.Equal(125.0 / 95, ADM2015Spec.CalculateCb(Shape(), 10, 5, 10, 5), 12);
        }

        [Fact]
        public void ShearAndTorsionOfAnOpenShape()
        {
            // Web 6 (0.2) = 1.2: rupture 22.8 (1.2) = 27.36 x 0.75 = 20.52 < yield 21 (1.2) 0.9 = 22.68
            // (h/tw = 27 < (Bs - Fsy)/(1.25 Ds) = 35.25).
            var strong = ADM2015Spec.LRFD.CheckShear(Shape(), Parameters(), 5, false, 120);
            Assert.Equal(20.52, strong.Capacity, 4);
            Assert.Equal("ADM G.2 (rupture, case 1)", strong.Group);
            // Flanges 2 (4) 0.3 = 2.4, elements supported on one edge: 22.8 (2.4)/1.95 = 28.0615.
            var weak = ADM2015Spec.ASD.CheckShear(Shape(), Parameters(), 5, true, 120);
            Assert.Equal(28.0615, weak.Capacity, 4);
            Assert.Equal("ADM G.3 (rupture, case 1)", weak.Group);
            // Fsu J/t = 22.8 (0.0872)/0.3 = 6.6272 x 0.75 = 4.9704 < yield 0.9 (21) 0.0872/0.3 = 5.4936.
            var torsion = ADM2015Spec.LRFD.CheckTorsion(Shape(), Parameters(), 1, 120);
            Assert.Equal(4.9704, torsion.Capacity, 4);
            Assert.Equal("ADM H.3 (open shapes, Fs·J/t)", torsion.Group);
            Assert.Equal(Strings.Warning_EulerTorsionalBuckling, torsion.Warning);
        }

        [Fact]
        public void EqualLegAngleBucklingAndTubeTorsionUseTheWallThickness()
        {
            // Angle 4 x 4 x 0.25: Me = 0.46 E b^2 t^2 Cb / Lb = 0.46 (10100) 16 (0.0625)/120 = 38.7167.
            double[] x = { 0, 4, 4, 0.25, 0.25, 0 };
            double[] y = { 0, 0, 0.25, 0.25, 4, 4 };
            var edges = new List<ShapeEdge>();
            for (int i = 0; i < x.Length; i++)
                edges.Add(new ShapeEdge(new Point3D(x[i], y[i]), new Point3D(x[(i + 1) % x.Length], y[(i + 1) % x.Length])));
            var angle = new AluminumShape(AluminumShape.ShapeType.Angle, 4, 4, 0.25, 0.25, 0.25, SectionCalculator.Calculate(edges),
                0.0404, null, 0, 0, 0, 10100, AluminumMaterialOverrides.Default, false);
            var me = ADM2015Eqns.MnSingleAngle(angle, false, true, 120, 1).Details.Single(d => d.Key.StartsWith(Equations.Me_Eqn));
            Assert.Equal(38.7167, me.Value, 4);
            // Tube 4 x 4 x 0.25 on its outer size: C = 2t(B - t)(H - t) - 4.5 t^3 (4 - pi) = 6.970893.
            var tube = new AluminumShape(AluminumShape.ShapeType.RectangularTube, 4, 4, 0.25, 0.25, 0.25, new SimpleProperties.Builder().ToImmutable(),
                10.7, null, 0, 0, 0, 10100, AluminumMaterialOverrides.Default, false);
            Assert.Equal(6.970893, ADM2015Eqns.TnRupture(tube).Details.Single(d => d.Key == Equations.Ct).Value, 6);
        }

        [Fact]
        public void CombinedChecksAddTheUnities()
        {
            // ASD, L = 120, Lbz = Ly = 60: compression 10/11.4244 = 0.87533, strong 50/121.714 =
            // 0.41080, weak 10/45.8948 = 0.21789; linear sum 1.50402.
            var lengths = new BracingLengths(120, 60, 60, 120, 120, 120);
            var combined = ADM2015Spec.ASD.CheckCombined(Shape(), Parameters(), lengths, 1, -10, 50, 10);
            Assert.Equal(1.50402, (double)combined, 4);
            Assert.Equal("CheckCombined", combined.Group);
            // With shear and torsion: 0.87533 + 0.41080^2 + 0.21789^2 + (5/14.0308)^2 + (2/28.0615)^2
            // + (1/3.39856)^2 = 1.31021; the torsion's warning is kept.
            var all = ADM2015Spec.ASD.CheckElementsCombined(Shape(), Parameters(), lengths, 1, -10, 50, 10, 5, 2, 1);
            Assert.Equal(1.31021, (double)all, 4);
            Assert.Equal(Strings.Warning_EulerTorsionalBuckling, all.Warning);
        }
    }
}
