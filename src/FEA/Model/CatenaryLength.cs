using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// The elastic catenary: a cable of unstressed length L0, axial stiffness EA and weight w per
    /// unstressed length hanging between two end points. In the vertical plane of the chord, with
    /// s the unstressed length from end 1, H the (constant) horizontal tension and V the upward
    /// force of end 1's support on the cable (Irvine, y up):
    /// x(s) = H s/EA + (H/w)[asinh(V/H) − asinh((V − w s)/H)],
    /// y(s) = (w s²/2 − V s)/EA + (H/w)[√(1 + ((V − w s)/H)²) − √(1 + (V/H)²)].
    /// Solve finds H and V that put the cable's end at the chord's span and rise (Newton on the
    /// analytic flexibility); the vertical is global Y unless a direction is given.
    /// </summary>
    public static class CatenaryLength
    {
        /// <summary>
        /// A cable to solve: its end points, unstressed length, modulus, weight density and area.
        /// </summary>
        public class Input
        {
            public Input(Point3D start, Point3D end, double unstressedLength, double e, double gamma, double area)
                : this(start, end, unstressedLength, e * area, gamma * area, new Vector3D(0, 1, 0))
            {
            }

            /// <param name="axialStiffness">EA.</param>
            /// <param name="weight">Weight per unstressed length (0 for a weightless cable).</param>
            /// <param name="up">The upward vertical (any length).</param>
            public Input(IPoint3D start, IPoint3D end, double unstressedLength, double axialStiffness, double weight, IVector3D up)
            {
                Start = new Point3D(start.X, start.Y, start.Z);
                End = new Point3D(end.X, end.Y, end.Z);
                UnstressedLength = unstressedLength;
                AxialStiffness = axialStiffness;
                Weight = Math.Max(0, weight);
                double l = Math.Sqrt(up.X * up.X + up.Y * up.Y + up.Z * up.Z);
                Up = l > 0 ? new[] { up.X / l, up.Y / l, up.Z / l } : new[] { 0.0, 1.0, 0.0 };
            }

            public Point3D Start { get; }

            public Point3D End { get; }

            public double UnstressedLength { get; }

            /// <summary>EA.</summary>
            public double AxialStiffness { get; }

            /// <summary>Weight per unstressed length.</summary>
            public double Weight { get; }

            /// <summary>The unit upward vertical in global coordinates.</summary>
            public double[] Up { get; }
        }

        /// <summary>
        /// A solved cable: the horizontal tension, the vertical tension at end 1 (up on its
        /// support), the span and rise of the chord and the unit horizontal direction from end 1
        /// toward end 2.
        /// A slack weightless cable has zero tension.
        /// </summary>
        public class Results
        {
            internal Results(Input input, double h, double v, double span, double rise, double[] horizontal, bool isStraight)
            {
                Input = input;
                HorizontalTension = h;
                VerticalTension = v;
                Span = span;
                Rise = rise;
                Horizontal = horizontal;
                IsStraight = isStraight;
            }

            public Input Input { get; }

            /// <summary>H, the horizontal component of the tension (the same all along).</summary>
            public double HorizontalTension { get; }

            /// <summary>V, the vertical component of the tension at end 1 (the upward force of its support).</summary>
            public double VerticalTension { get; }

            public double Span { get; }

            public double Rise { get; }

            internal double[] Horizontal { get; }

            /// <summary>True for a weightless cable (straight: taut or slack).</summary>
            public bool IsStraight { get; }

            /// <summary>The tension at the unstressed length s from end 1.</summary>
            public double Tension(double s)
            {
                if (IsStraight)
                    return HorizontalTension;
                double v = VerticalTension - Input.Weight * s;
                return Math.Sqrt(HorizontalTension * HorizontalTension + v * v);
            }

            /// <summary>The force (global, 3) the cable puts on its end (1 or 2).</summary>
            public double[] EndForce(int end)
            {
                var f = new double[3];
                double[] up = Input.Up;
                if (IsStraight)
                {
                    double[] c = { Input.End.X - Input.Start.X, Input.End.Y - Input.Start.Y, Input.End.Z - Input.Start.Z };
                    double l = Math.Sqrt(c[0] * c[0] + c[1] * c[1] + c[2] * c[2]);
                    for (int i = 0; i < 3; i++)
                        f[i] = l > 0 ? (end == 1 ? 1 : -1) * HorizontalTension * c[i] / l : 0;
                    return f;
                }
                double vertical = end == 1 ? -VerticalTension : VerticalTension - Input.Weight * Input.UnstressedLength;
                double horizontal = end == 1 ? HorizontalTension : -HorizontalTension;
                for (int i = 0; i < 3; i++)
                    f[i] = horizontal * Horizontal[i] + vertical * up[i];
                return f;
            }

            /// <summary>
            /// The point at the unstressed length s from end 1, with the slope angle there (radians
            /// above the horizontal).
            /// </summary>
            public Point3D Location(double s, out double slope)
            {
                Input c = Input;
                double x, y;
                if (IsStraight)
                {
                    double t = c.UnstressedLength > 0 ? s / c.UnstressedLength : 0;
                    slope = Math.Atan2(Rise, Span);
                    return new Point3D(c.Start.X + t * (c.End.X - c.Start.X), c.Start.Y + t * (c.End.Y - c.Start.Y), c.Start.Z + t * (c.End.Z - c.Start.Z));
                }
                Shape(s, HorizontalTension, VerticalTension, c.Weight, c.AxialStiffness, out x, out y);
                slope = Math.Atan2(c.Weight * s - VerticalTension, HorizontalTension);
                double[] up = c.Up;
                return new Point3D(c.Start.X + x * Horizontal[0] + y * up[0], c.Start.Y + x * Horizontal[1] + y * up[1], c.Start.Z + x * Horizontal[2] + y * up[2]);
            }

            /// <summary>
            /// The largest distance of the cable below its chord, measured vertically.
            /// </summary>
            public double Sag()
            {
                if (IsStraight)
                    return 0;
                double sag = 0;
                const int steps = 200;
                for (int i = 0; i <= steps; i++)
                {
                    double s = Input.UnstressedLength * i / steps;
                    Shape(s, HorizontalTension, VerticalTension, Input.Weight, Input.AxialStiffness, out double x, out double y);
                    double chord = Span > 0 ? Rise * x / Span : 0;
                    sag = Math.Max(sag, chord - y);
                }
                return sag;
            }
        }

        /// <summary>
        /// The point of the cable at the ratio (0..1) of its unstressed length; slope is the angle
        /// above the horizontal there (radians) and length the unstressed length beyond the point.
        /// The first call solves the cable into <paramref name="results"/>; later calls reuse it.
        /// </summary>
        public static Point3D CatenaryLocation(Input input, double ratio, ref Results results, out double slope, out double length)
        {
            if (results == null || results.Input != input)
                results = Solve(input);
            double s = Math.Max(0, Math.Min(1, ratio)) * input.UnstressedLength;
            length = input.UnstressedLength - s;
            return results.Location(s, out slope);
        }

        /// <summary>
        /// Solves the cable between its end points. Throws InvalidOperationException when the
        /// equations do not converge.
        /// </summary>
        public static Results Solve(Input input)
        {
            double[] up = input.Up;
            double[] c = { input.End.X - input.Start.X, input.End.Y - input.Start.Y, input.End.Z - input.Start.Z };
            double rise = c[0] * up[0] + c[1] * up[1] + c[2] * up[2];
            double[] hz = { c[0] - rise * up[0], c[1] - rise * up[1], c[2] - rise * up[2] };
            double span = Math.Sqrt(hz[0] * hz[0] + hz[1] * hz[1] + hz[2] * hz[2]);
            double chord = Math.Sqrt(span * span + rise * rise);
            double l0 = input.UnstressedLength, ea = input.AxialStiffness, w = input.Weight;
            if (span > 0)
                for (int i = 0; i < 3; i++)
                    hz[i] /= span;
            else
                hz = Perpendicular(up);
            if (l0 <= 0 || ea <= 0)
                throw new InvalidOperationException("A cable needs a length and an axial stiffness.");

            // Weightless (or practically so): a straight bar that carries tension only.
            if (w * l0 <= 1e-12 * ea || span <= 1e-9 * l0)
            {
                double t = Math.Max(0, ea * (chord - l0) / l0);
                return new Results(input, t, 0, span, rise, hz, true);
            }

            // Start (Peyrot and Goulois): λ from the length, H = w·span/(2λ), V from the weight.
            double ratio = (l0 * l0 - rise * rise) / (span * span);
            double lambda = ratio > 1 ? Math.Sqrt(3 * (ratio - 1)) : 0.2;
            double h = Math.Max(Math.Abs(w * span / (2 * lambda)), ea * Math.Max(0, chord - l0) / l0 * span / chord);
            double v = w * l0 / 2 - h * rise / span;
            double scale = Math.Max(span, Math.Abs(rise)) + l0;
            for (int iteration = 0; iteration < 200; iteration++)
            {
                Shape(l0, h, v, w, ea, out double x, out double y);
                double ex = span - x, ey = rise - y;
                if (Math.Abs(ex) + Math.Abs(ey) <= 1e-12 * scale)
                    return new Results(input, h, v, span, rise, hz, false);
                Flexibility(l0, h, v, w, ea, out double fxh, out double fxv, out double fyh, out double fyv);
                double det = fxh * fyv - fxv * fyh;
                if (det == 0 || double.IsNaN(det))
                    break;
                double dh = (fyv * ex - fxv * ey) / det;
                double dv = (-fyh * ex + fxh * ey) / det;
                // Keep H positive: at most halve it in one step.
                double step = 1;
                if (h + dh <= 0)
                    step = 0.5 * h / -dh;
                h += step * dh;
                v += step * dv;
            }
            throw new InvalidOperationException("The cable's catenary equations did not converge.");
        }

        /// <summary>The position (x along the horizontal, y up) at the unstressed length s.</summary>
        internal static void Shape(double s, double h, double v, double w, double ea, out double x, out double y)
        {
            double vb = v - w * s;
            x = h * s / ea + h / w * (Asinh(v / h) - Asinh(vb / h));
            y = (w * s * s / 2 - v * s) / ea + h / w * (Math.Sqrt(1 + vb * vb / (h * h)) - Math.Sqrt(1 + v * v / (h * h)));
        }

        /// <summary>The derivatives of the end position (x, y) with respect to H and V.</summary>
        private static void Flexibility(double l0, double h, double v, double w, double ea, out double fxh, out double fxv, out double fyh, out double fyv)
        {
            double vb = v - w * l0;
            double ta = Math.Sqrt(h * h + v * v), tb = Math.Sqrt(h * h + vb * vb);
            fxh = l0 / ea + (Asinh(v / h) - Asinh(vb / h)) / w - (v / ta - vb / tb) / w;
            fxv = (h / ta - h / tb) / w;
            fyh = -fxv;
            fyv = -l0 / ea - (v / ta - vb / tb) / w;
        }

        private static double[] Perpendicular(double[] up)
        {
            double[] a = Math.Abs(up[0]) < 0.9 ? new[] { 1.0, 0, 0 } : new[] { 0, 0, 1.0 };
            double d = a[0] * up[0] + a[1] * up[1] + a[2] * up[2];
            double[] p = { a[0] - d * up[0], a[1] - d * up[1], a[2] - d * up[2] };
            double l = Math.Sqrt(p[0] * p[0] + p[1] * p[1] + p[2] * p[2]);
            return new[] { p[0] / l, p[1] / l, p[2] / l };
        }

        private static double Asinh(double v) => Math.Asinh(v);
    }
}
