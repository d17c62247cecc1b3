using System;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Data.Shapes.Parametric.ParametricCalculators
{
    /// <summary>
    /// Thin-walled properties of an L angle of thickness t, with its legs taken at their centre
    /// lines, which meet at a corner.
    /// </summary>
    public static class AngleCalculator
    {
        /// <summary>
        /// J = t^3 / 3 times the centre-line length. d is the whole vertical leg and b the
        /// horizontal leg beyond it (width - t), so with a square corner (r = 0) the length is
        /// d + b. An inside radius r makes the corner a bend of centre-line radius r + t / 2, which
        /// takes (2 - pi / 2)(r + t / 2) off the length.
        /// </summary>
        public static double J(double d, double b, double t, double r)
        {
            double length = d + b;
            if (r > 0)
                length -= (2 - Math.PI / 2) * (r + t / 2);
            return length * Math.Pow(t, 3) / 3;
        }

        /// <summary>
        /// The shear centre lies where the leg centre lines meet, t / 2 from the back of each leg.
        /// xc and yc are the centroid's distances from the heel; the result is from the centroid.
        /// </summary>
        public static Point3D ShearCenter(double xc, double yc, double t)
        {
            return new Point3D(t / 2 - xc, t / 2 - yc);
        }

        /// <summary>
        /// Cw = t^3 / 36 (d'^3 + b'^3), from the warping of each leg through its thickness, with
        /// d' = d - t / 2 and b' = b - t / 2 the legs to the corner of the centre lines; d and b
        /// are the whole legs.
        /// </summary>
        public static double Cw(double d, double b, double t)
        {
            return Math.Pow(t, 3) / 36 * (Math.Pow(d - t / 2, 3) + Math.Pow(b - t / 2, 3));
        }

        /// <summary>
        /// The thin-walled formulas hold for legs long against their thickness.
        /// </summary>
        public static string DimensionWarning(double d, double b, double t)
        {
            if (d < 10 * t || b < 10 * t)
                return "Property calculations (J, Cw, and Shear Center) assume thin legs, each at least 10 * thickness";
            return null;
        }

        /// <summary>
        /// The asymmetry of the angle about its major principal axis 1: the integral of
        /// v (u^2 + v^2) dA / I1 - 2 v0, with u along axis 1 and v along axis 2 from the centroid,
        /// and v0 the shear centre's v. It is 0 for equal legs. Worked out on the leg centre lines.
        /// </summary>
        public static double CalcBeta1(this IAngle angle)
        {
            double t = angle.Thickness;
            double d = angle.Depth - t / 2;
            double b = angle.Width - t / 2;
            // From the corner of the centre lines: the vertical leg runs up to (0, d), the
            // horizontal one out to (b, 0).
            double area = t * (d + b);
            double xc = t * b * b / 2 / area;
            double yc = t * d * d / 2 / area;
            double ix = t * Math.Pow(d, 3) / 3 - area * yc * yc;
            double iy = t * Math.Pow(b, 3) / 3 - area * xc * xc;
            double ixy = -area * xc * yc;
            double alpha = 0.5 * Math.Atan2(-2 * ixy, ix - iy);
            double i1 = (ix + iy) / 2 + Math.Sqrt(Math.Pow((ix - iy) / 2, 2) + ixy * ixy);
            double cos = Math.Cos(alpha);
            double sin = Math.Sin(alpha);

            Func<double, double, double> f = (x, y) =>
            {
                double u = (x - xc) * cos + (y - yc) * sin;
                double v = -(x - xc) * sin + (y - yc) * cos;
                return v * (u * u + v * v);
            };
            // Simpson's rule is exact for the cubic along each straight leg.
            double integral = t * d * (f(0, 0) + 4 * f(0, d / 2) + f(0, d)) / 6
                              + t * b * (f(0, 0) + 4 * f(b / 2, 0) + f(b, 0)) / 6;
            double v0 = xc * sin - yc * cos;
            return integral / i1 - 2 * v0;
        }
    }
}
