using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Design.Basic.Model;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Steel;
using Xunit;
using static IXRARIX.Design.Basic.Model.SteelShape;

namespace VisualAnalysis.Tests.Design.Steel
{
    public class SteelSpecTests
    {
        // Section values of the section axes; the principal values are taken as those (true of the W).
        private static SimpleProperties Properties(double A, double I, double Iy, double SxPlus, double SxMinus, double SyPlus, double SyMinus, double Zx, double Zy)
        {
            var builder = new SimpleProperties.Builder();
            builder[Prop.Area] = A;
            builder[Prop.Ix] = builder[Prop.I1] = I;
            builder[Prop.Iy] = builder[Prop.I2] = Iy;
            builder[Prop.SxPlus] = SxPlus;
            builder[Prop.SxMinus] = SxMinus;
            builder[Prop.SyPlus] = SyPlus;
            builder[Prop.SyMinus] = SyMinus;
            builder[PlasticProp.Zx] = Zx;
            builder[PlasticProp.Zy] = Zy;
            return builder.ToImmutable();
        }

        [Fact]
        public void WShapeChecksOfCsaS16()
        {
            // W12x50 (AISC tables), Fy 50, E 29000, G 11200 ksi.
            var w = new SteelShape(ShapeType.IShape, null, 12.2, 8.08, 0.64, 0.37, null, Properties(14.6, 391, 56.3, 64.2, 64.2, 13.9, 13.9, 71.9, 21.3), 1.71, 1880, 0, 0, 50, 29000, 11200);
            var spec = CISC2014Spec.LRFD;

            // Tension: 0.9 Fy A = 0.9 x 50 x 14.6 = 657.
            Assert.Equal(0.5, spec.CheckTension(w, 328.5).Ratio, 9);

            // Compression, KL = 144: ry = 1.9637, Fe = pi²E/(144/ry)² = 53.227; lambda = sqrt(50/53.227) = 0.96923;
            // Cr = 0.9 A Fy (1 + lambda^2.68)^(-1/1.34) = 0.9 x 730 x 0.61467 = 403.84 (Fez = 100.8 does not govern).
            Assert.Equal(200 / 403.8414, spec.CheckCompression(w, -200, 144, 144, 144, false).Ratio, 5);

            // Bending, Lb = 240, Cb = 1 (compact): Mu = (pi/L) sqrt(E Iy G J + (pi E/L)² Iy Cw) = 2823.4 > 0.67 Mp = 2408.7,
            // so Mr = 1.15 Mp (1 - 0.28 Mp/Mu) = 2660.29 (Mp = 3595); 0.9 Mr = 2394.26.
            Assert.Equal(1200 / 2394.2594, spec.CheckStrongBending(w, 1200, 0, 240, 1.0).Ratio, 5);

            // Shear: h/w = 29.5 <= 1014/sqrt(344.8 MPa) = 54.6, so Vr = 0.9 d w 0.66 Fy = 0.9 x 4.514 x 33 = 134.07.
            Assert.Equal(67 / 134.0658, spec.CheckShear(w, 67, false).Ratio, 6);

            // Combined (compact I-shape): 200/403.84 + 0.85 (1200/2394.26 + 100/(0.9 x 21.3 x 50)) = 0.49524 + 0.85 x 0.60553 = 1.00994.
            var bracing = new BracingLengths(240, 240, 240, 144, 144, 144);
            Assert.Equal(1.00994, spec.CheckCombined(w, -200, 1200, 100, bracing, 1.0, false).Ratio, 4);

            // Torsion without warping: tau = T tf/J = 10 x 0.64/1.71 = 3.743 against 0.9 x 0.6 Fy = 27.
            Assert.Equal(3.7427 / 27, spec.CheckTorsionShear(w, 10, null, null, 240).Ratio, 4);
        }

        [Fact]
        public void HollowSectionsAndTensionWithBendingOfCsaS16()
        {
            var spec = CISC2014Spec.LRFD;
            // Pipe 6.625 x 0.28, Fy 35: D/t = 23.7 is within the class 2 limit 18000/Fy = 514, so
            // Mr = 0.9 Z Fy = 0.9 x 11.3 x 35.
            var pipe = new SteelShape(ShapeType.Pipe, null, 6.625, 6.625, 0.28, 0.28, null, Properties(5.58, 28.1, 28.1, 8.5, 8.5, 8.5, 8.5, 11.3, 11.3), 56.2, 0, 0, 0, 35, 29000, 11200);
            Assert.Equal(100 / (0.9 * 35 * 11.3), spec.CheckStrongBending(pipe, 100, 0, 0, 1.0).Ratio, 6);
            // Tube 8 x 4 x 0.233, Fy 46: both walls carry the shear, Aw = 2 (8 - 3 t) t.
            var tube = new SteelShape(ShapeType.RectangularTube, null, 8, 4, 0.233, 0.233, null, Properties(5.24, 42.5, 14.4, 10.6, 10.6, 7.21, 7.21, 13.6, 8.36), 36.5, 0, 0, 0, 46, 29000, 11200);
            Assert.Equal(50 / (0.9 * 2 * (8 - 3 * 0.233) * 0.233 * 0.66 * 46), spec.CheckShear(tube, 50, false).Ratio, 6);
            // W12x50 in tension with a negative moment: 200/657 + 1200/3595 (the moment's magnitude).
            var w = new SteelShape(ShapeType.IShape, null, 12.2, 8.08, 0.64, 0.37, null, Properties(14.6, 391, 56.3, 64.2, 64.2, 13.9, 13.9, 71.9, 21.3), 1.71, 1880, 0, 0, 50, 29000, 11200);
            var bracing = new BracingLengths(240, 240, 240, 144, 144, 144);
            Assert.Equal(200 / 657.0 + 1200 / 3595.0, spec.CheckCombined(w, 200, -1200, 0, bracing, 1.0, false).Ratio, 4);
        }

        [Fact]
        public void AngleBendingGoesToAisc360()
        {
            // L4x4x1/4, sharp corners: A = 1.9375, heel to centroid 1.09274, I = 3.03933, S toe = 1.04543, S heel = 2.78137;
            // Fy 36. Bent about x with Lb = 72, Cb = 1 (no lateral-torsional restraint): My = 0.8 Fy S = 30.108.
            var angle = new SteelShape(ShapeType.Angle, null, 4, 4, 0.25, 0.25, null, Properties(1.9375, 3.03933, 3.03933, 1.04543, 2.78137, 1.04543, 2.78137, 1.85, 1.85), 0.0404, 0.0017, 0, 0, 36, 29000, 11200);

            // Toe in compression (negative Mz): Me = 0.66 E b^4 t/Lb² (sqrt(1 + 0.78 (Lb t/b²)²) - 1) = 96.805 > My, so
            // Mn = (1.92 - 1.17 sqrt(My/Me)) My = 38.162, below leg buckling (b/t = 16: 43.97) and 1.5 My = 45.16.
            var toe = CISC2014Spec.LRFD.CheckStrongBending(angle, -17, 0, 72, 1.0);
            Assert.Equal(17 / (0.9 * 38.1623), toe.Ratio, 4);
            Assert.Equal("AISC 360-10 F10-3", toe.Group);

            // Toe in tension: Me = 569.4 gives more than 1.5 My, so yielding governs: 0.9 x 45.162 = 40.646.
            var heel = CISC2014Spec.LRFD.CheckStrongBending(angle, 17, 0, 72, 1.0);
            Assert.Equal(17 / 40.6462, heel.Ratio, 4);
            Assert.Equal("AISC 360-10 F10-1", heel.Group);
        }
    }
}
