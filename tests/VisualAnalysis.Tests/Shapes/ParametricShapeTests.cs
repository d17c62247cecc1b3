using System;
using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Data.Shapes.Parametric.ParametricCalculators;
using Xunit;

namespace VisualAnalysis.Tests.Shapes
{
    public class ParametricShapeTests
    {
        [Fact]
        public void ChannelWithNoInsideRadiusHasThePropertiesOfItsFlatsAndRoundCorners()
        {
            // 6 x 2 x 0.5, r = 0: web flat 0.5 x 5 at x = -0.75; flanges 1.5 x 0.5 at x = 0.25,
            // y = +-2.75; each outer corner a quarter disc of radius t = 0.5 about (-0.5, +-2.5),
            // with area pi/16 and first moments R^3/3 = 0.125/3 and I about its centre pi R^4/16.
            var p = new BentChannelShape(6, 2, 0.5, 0).Properties;
            double area = 2.5 + 1.5 + 2 * Math.PI / 16; // 4.392699
            Assert.Equal(area, p.Area, 9);
            // (2.5 (-0.75) + 1.5 (0.25) + 2 (-0.5 pi/16 - 0.125/3)) / A = -0.405146
            Assert.Equal((-1.875 + 0.375 + 2 * (-0.5 * Math.PI / 16 - 0.125 / 3)) / area, p.CentroidX, 9);
            Assert.Equal(0, p.CentroidY, 9);
            // 0.5 5^3/12 + 2 (1.5 0.5^3/12 + 0.75 2.75^2) + 2 (2.5^2 pi/16 + 2 (2.5) 0.125/3 + pi 0.5^4/16) = 19.478913
            double ix = 0.5 * 125 / 12 + 2 * (0.015625 + 0.75 * 2.75 * 2.75) + 2 * (6.25 * Math.PI / 16 + 5 * 0.125 / 3 + Math.PI * 0.0625 / 16);
            Assert.Equal(ix, p.Ix, 9);
            Assert.Equal(0, p.Ixy, 9);
            Assert.Equal(ix / 3, p.SxPlus, 9);
            Assert.Equal(Math.Sqrt(ix / area), p.rx, 9);
            // Symmetric, so the plastic axis is y = 0 and Zx = 2 (first moment of the top half):
            // 2 (1.25 1.25 + 0.75 2.75 + 2.5 pi/16 + 0.125/3) = 8.315081
            Assert.Equal(0, p.Ypna.Value, 9);
            Assert.Equal(2 * (1.5625 + 2.0625 + 2.5 * Math.PI / 16 + 0.125 / 3), p.Zx.Value, 9);
        }

        [Fact]
        public void AngleWithABendRadiusHasThePropertiesOfItsFlatsAndBend()
        {
            // 4 x 4 x 0.5, r = 0.5: flats 0.5 x 3 at (-1.75, 0.5) and (0.5, -1.75); the bend a
            // quarter annulus (radii 0.5 to 1) about (-1, -1) to the lower left, with area 3 pi/16,
            // first moments -(1 - 0.125)/3 = -7/24, squares 15 pi/256 and product 15/128 about its centre.
            var p = new BentAngleShape(4, 4, 0.5, 0.5).Properties;
            double area = 3 + 3 * Math.PI / 16; // 3.589049
            double c = (1.5 * -1.75 + 1.5 * 0.5 - 3 * Math.PI / 16 - 7.0 / 24) / area; // -0.767812 for x and y
            // integral of y^2 = 1.5 (0.5^2 + 3^2/12) + 1.5 (1.75^2 + 0.5^2/12) + (3 pi/16 + 2 (7/24) + 15 pi/256)
            double ix = 1.5 + 1.5 * (3.0625 + 0.25 / 12) + 3 * Math.PI / 16 + 7.0 / 12 + 15 * Math.PI / 256 - area * c * c; // 5.365588
            // integral of xy = 2 (1.5 (-1.75) 0.5) + (3 pi/16 + 2 (7/24) + 15/128)
            double ixy = -2.625 + 3 * Math.PI / 16 + 7.0 / 12 + 15.0 / 128 - area * c * c; // -3.451302
            Assert.Equal(area, p.Area, 9);
            Assert.Equal(c, p.CentroidX, 9);
            Assert.Equal(c, p.CentroidY, 9);
            Assert.Equal(ix, p.Ix, 9);
            Assert.Equal(ix, p.Iy, 9);
            Assert.Equal(ixy, p.Ixy, 9);
            // Equal legs: the principal axes lie at 45 degrees, with I = Ix -+ Ixy.
            Assert.Equal(Math.PI / 4, p.PrincipalAngle, 9);
            Assert.Equal(ix - ixy, p.I1, 9);
            Assert.Equal(ix + ixy, p.I2, 9);
            // The fibre farthest behind along axis 1 is on the outer bend, at (-1, -1) - (1, 1)/sqrt 2:
            // u = (2 (-1 - 0.707107 - c)) / sqrt 2 = -1.328363.
            Assert.Equal((ix + ixy) / (2 * (1 + Math.Sqrt(0.5) + c) / Math.Sqrt(2)), p.S2Minus, 9);
        }

        [Fact]
        public void EachBentShapeHasTheAreaOfItsCentreLineTimesItsThickness()
        {
            // Flats and concentric bends of one thickness t: area = t x centre-line length, where a
            // 90 degree bend of inside radius r adds pi/2 (r + t/2) to the length.
            double bend25 = Math.PI / 2 * 0.375;   // r = 0.25, t = 0.25
            double bend125 = Math.PI / 2 * 0.25;   // r = 0.125, t = 0.25
            // Angle 4.5 x 4.5: legs 4.5 - 0.5 = 4 each, one bend.
            Assert.Equal(0.25 * (8 + bend25), new BentAngleShape().Properties.Area, 9);
            // Angle with 1.25 lips: legs 3.5 each, lips 1.25 - 0.5 = 0.75 each, three bends.
            Assert.Equal(0.25 * (7 + 1.5 + 3 * bend25), new BentAngleLipsShape().Properties.Area, 9);
            // Channel 5 x 3 x 0.5, r = 0.25: web 5 - 1.5 = 3.5, flanges 3 - 0.75 = 2.25, two bends of pi/2 0.5.
            Assert.Equal(0.5 * (3.5 + 4.5 + Math.PI / 2), new BentChannelShape().Properties.Area, 9);
            // Channel 4.5 x 4.5 with 0.75 lips: web and flanges 3.5, lips 0.25, four bends.
            Assert.Equal(0.25 * (10.5 + 0.5 + 4 * bend25), new BentChannelLipsShape().Properties.Area, 9);
            // Zee 3 x 5, lips 0.75 at 0 degrees: web 3 - 0.75 = 2.25, flanges 1.875, four bends.
            Assert.Equal(0.25 * (2.25 + 3.75 + 1.5 + 4 * bend125), new BentZeeLipsShape().Properties.Area, 9);
            // A zee whose flange width is set afterwards is rebuilt as one made with that width.
            var zee = new BentZeeLipsShape { FlangeWidth = 3 };
            Assert.Equal(new BentZeeLipsShape(3, 5.75, 0.25, 0.125, 0.75, 0).Properties.Area, zee.Properties.Area, 9);
            // Hat 5 x 2, opening 2: lips 2.5 - 1 - 0.375 = 1.125, flanges 1.25, web 1.75, four bends.
            Assert.Equal(0.25 * (2.25 + 2.5 + 1.75 + 4 * bend125), new BentHatShape().Properties.Area, 9);
            // Eave strut 5 x 3 x 3, square flanges, lips 0.75 parallel to the web: web 4, flanges 2, four bends.
            Assert.Equal(0.25 * (4 + 4 + 1.5 + 4 * bend25), new BentEaveStrutShape().Properties.Area, 9);
        }

        [Fact]
        public void TorsionPropertiesFollowTheThinWalledFormulas()
        {
            // Channel 6 x 2 x 0.5 on its centre lines: h = 5.5, b' = 1.75, Ix = 0.5 5.5^3/12 +
            // 2 (1.75) 0.5 2.75^2 = 20.166667; e0 = b'^2 h^2 tf / (4 Ix) = 0.574219 behind the web centre line.
            double ix = 0.5 * Math.Pow(5.5, 3) / 12 + 1.75 * 2.75 * 2.75;
            Assert.Equal(0.25 - 0.57421875, ChannelCalculator.ShearCenterX(6, 2, 0.5, 0.5, 0), 9);
            // Cw = tf b'^3 h^2 / 12 (3 b' tf + 2 h tw) / (6 b' tf + h tw) = 6.860593
            Assert.Equal(0.5 * Math.Pow(1.75, 3) * 30.25 / 12 * (2.625 + 5.5) / (5.25 + 2.75), ChannelCalculator.Cw(6, 2, 0.5, 0.5, ix), 9);
            // Through the shape: J of the rectangles, 2 flanges of 1.5 and a web of 5, = 8 (0.5^3)/3.
            var channel = new BentChannelShape(6, 2, 0.5, 0);
            Assert.Equal(8 * 0.125 / 3, channel.J.Value, 12);
            // The shear centre from the centroid: back of the web at -1, centroid -0.405146 (first test).
            Assert.Equal(-1 + 0.25 - 0.57421875 - channel.Properties.CentroidX, channel.ShearCenterX, 9);

            // Angle, square corner: rectangles 4 x 0.5 and 3.5 x 0.5, J = 7.5 (0.5^3)/3 = 0.3125.
            Assert.Equal(0.3125, AngleCalculator.J(4, 3.5, 0.5, 0), 12);
            // r = 0.5: centre line 3 + 3 of flats and a bend pi/2 (0.75), J = 7.178097 (0.125)/3 = 0.299087.
            Assert.Equal((6 + Math.PI / 2 * 0.75) * 0.125 / 3, AngleCalculator.J(4, 3.5, 0.5, 0.5), 12);
            // Cw = t^3/36 (3.75^3 + 3.75^3) = 0.366211
            Assert.Equal(0.125 / 36 * 2 * Math.Pow(3.75, 3), AngleCalculator.Cw(4, 4, 0.5), 12);
            // The shear centre is the corner of the centre lines, (-1.75, -1.75), from the centroid.
            var angle = new BentAngleShape(4, 4, 0.5, 0.5);
            Assert.Equal(-1.75 - angle.Properties.CentroidX, angle.ShearCenterX, 9);
            Assert.Equal(-1.75 - angle.Properties.CentroidY, angle.ShearCenterY, 9);
            Assert.Equal(0, angle.Beta1, 9);
        }

        [Fact]
        public void BadDimensionsAreRefusedWithTheShapesMessage()
        {
            var refused = BentChannelShape.TryConstruct(5, 0.25, 0.5, 0);
            Assert.Null(refused.Item);
            Assert.Equal("Width must be greater than thickness + radius.", refused.Error);
            Assert.Equal("Radius cannot be negative", Assert.Throws<IXRARIXException>(() => new BentAngleShape(4, 4, 0.25, -1)).Message);
            Assert.Null(BentHatShape.TryConstruct(5, 2, 2, 0.25, 0.125).Error);

            // A property may pass through bad dimensions: the shape then only loses its properties.
            var zee = new BentZeeLipsShape();
            zee.LipAngle = Math.PI / 2;
            Assert.False(zee.HasValidDimensions);
            Assert.Equal("Lip angle must be acute.", zee.ValidateDimensions());
            Assert.Null(zee.Properties);
            zee.LipAngle = 0.5;
            Assert.True(zee.HasValidDimensions);
            Assert.NotNull(zee.Properties);
        }

        [Fact]
        public void AShapeWrittenAndReadBackIsTheSameShape()
        {
            var shapes = new BaseParametricShape[]
            {
                new BentAngleShape(4, 3, 0.25, 0.125), new BentAngleLipsShape(4, 3, 0.25, 0.125, 1),
                new BentChannelShape(6, 2, 0.5, 0), new BentChannelLipsShape(6, 2.5, 0.125, 0.125, 0.75),
                new BentZeeLipsShape(3, 5, 0.25, 0.125, 0.75, 0.5), new BentHatShape(6, 2.5, 3, 0.125, 0.125),
                new BentEaveStrutShape(5, 3, 3.5, 0.25, 0.25, 0.75, 2.0, 1.2, false)
            };
            foreach (var shape in shapes)
            {
                var stream = new MemoryStream();
                shape.Write(new BinaryWriter(stream));
                stream.Position = 0;
                var copy = (BaseParametricShape)Activator.CreateInstance(shape.GetType());
                Assert.False(copy.IsSameShape(shape));
                copy.Read(new BinaryReader(stream));
                Assert.Equal(stream.Length, stream.Position);
                Assert.True(copy.IsSameShape(shape));
                Assert.Equal(shape.Properties.Ix, copy.Properties.Ix);
            }
            Assert.False(new BentChannelShape().IsSameShape(new BentChannelLipsShape()));
        }
    }
}
