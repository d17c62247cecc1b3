using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.ShapeCalculator
{
    /// <summary>
    /// Works out the section properties of a region bounded by straight and circular edges. Each
    /// area integral is turned into an integral along the boundary (Green's theorem), which is
    /// summed edge by edge with Gauss-Legendre quadrature: exact on straight edges, and to round-off
    /// on arcs, which are cut into pieces of at most 5 degrees.
    /// </summary>
    public static class SectionCalculator
    {
        private static readonly double[] mNodes =
        {
            0, Math.Sqrt(5 - 2 * Math.Sqrt(10.0 / 7)) / 3, -Math.Sqrt(5 - 2 * Math.Sqrt(10.0 / 7)) / 3,
            Math.Sqrt(5 + 2 * Math.Sqrt(10.0 / 7)) / 3, -Math.Sqrt(5 + 2 * Math.Sqrt(10.0 / 7)) / 3
        };
        private static readonly double[] mWeights =
        {
            128.0 / 225, (322 + 13 * Math.Sqrt(70)) / 900, (322 + 13 * Math.Sqrt(70)) / 900,
            (322 - 13 * Math.Sqrt(70)) / 900, (322 - 13 * Math.Sqrt(70)) / 900
        };
        private const double mArcPiece = Math.PI / 36;

        /// <summary>
        /// The properties of the region the edges bound. The x and y axes are those of the edges'
        /// points; the principal angle is counterclockwise from x, in radians. Plastic moduli are
        /// about the axes that split the area in two equal halves.
        /// </summary>
        public static SimpleProperties Calculate(IReadOnlyCollection<ShapeEdge> edges)
        {
            // Area integrals as integrals along the boundary of f dy, where df/dx is the integrand.
            double area = Integral(edges, (x, y) => x, false);
            double xc = Integral(edges, (x, y) => x * x / 2, false) / area;
            double yc = Integral(edges, (x, y) => x * y, false) / area;
            double ix = Integral(edges, (x, y) => x * y * y, false) - area * yc * yc;
            double iy = Integral(edges, (x, y) => x * x * x / 3, false) - area * xc * xc;
            double ixy = Integral(edges, (x, y) => x * x * y / 2, false) - area * xc * yc;

            double mean = (ix + iy) / 2;
            double radius = Math.Sqrt(Math.Pow((ix - iy) / 2, 2) + ixy * ixy);
            double alpha = 0.5 * Math.Atan2(-2 * ixy, ix - iy);
            double i1 = mean + radius;
            double i2 = mean - radius;
            double cos = Math.Cos(alpha);
            double sin = Math.Sin(alpha);

            var props = new SimpleProperties.Builder();
            props[Prop.Area] = area;
            props[Prop.CentroidX] = xc;
            props[Prop.CentroidY] = yc;
            props[Prop.Ix] = ix;
            props[Prop.Iy] = iy;
            props[Prop.Ixy] = ixy;
            props[Prop.Depth] = Reach(edges, 0, 1, 0, 0) + Reach(edges, 0, -1, 0, 0);
            props[Prop.Width] = Reach(edges, 1, 0, 0, 0) + Reach(edges, -1, 0, 0, 0);
            props[Prop.Perimeter] = edges.Sum(e => e.Length);
            props[Prop.rx] = Math.Sqrt(ix / area);
            props[Prop.ry] = Math.Sqrt(iy / area);
            props[Prop.SxPlus] = ix / Reach(edges, 0, 1, xc, yc);
            props[Prop.SxMinus] = ix / Reach(edges, 0, -1, xc, yc);
            props[Prop.SyPlus] = iy / Reach(edges, 1, 0, xc, yc);
            props[Prop.SyMinus] = iy / Reach(edges, -1, 0, xc, yc);
            props[Prop.I1] = i1;
            props[Prop.I2] = i2;
            props[Prop.PrincipalAngle] = alpha;
            props[Prop.r1] = Math.Sqrt(i1 / area);
            props[Prop.r2] = Math.Sqrt(i2 / area);
            // About the major axis the fibres lie along the minor direction (-sin, cos), and the
            // other way round.
            props[Prop.S1Plus] = i1 / Reach(edges, -sin, cos, xc, yc);
            props[Prop.S1Minus] = i1 / Reach(edges, sin, -cos, xc, yc);
            props[Prop.S2Plus] = i2 / Reach(edges, cos, sin, xc, yc);
            props[Prop.S2Minus] = i2 / Reach(edges, -cos, -sin, xc, yc);
            props[Prop.Ip] = ix + iy;
            props[Prop.rp] = Math.Sqrt((ix + iy) / area);

            // The area above y = c, and right of x = c, come from the same integrals taken only
            // along the parts of the boundary beyond the cut, as the cut itself adds no dy (dx).
            double ypna = Halve(c => Integral(edges, (x, y) => x, false, c), yc - Reach(edges, 0, -1, xc, yc), yc + Reach(edges, 0, 1, xc, yc), area);
            double xpna = Halve(c => -Integral(edges, (x, y) => y, true, c), xc - Reach(edges, -1, 0, xc, yc), xc + Reach(edges, 1, 0, xc, yc), area);
            double above = Integral(edges, (x, y) => x * (y - ypna), false, ypna);
            double right = -Integral(edges, (x, y) => y * (x - xpna), true, xpna);
            // |d| summed over the area is twice the moment of the far side, less the whole moment.
            props[PlasticProp.Zx] = 2 * above - area * (yc - ypna);
            props[PlasticProp.Zy] = 2 * right - area * (xc - xpna);
            props[PlasticProp.Ypna] = ypna;
            props[PlasticProp.Xpna] = xpna;
            return props.ToImmutable();
        }

        /// <summary>
        /// How far the region reaches from the point (x0, y0) in the unit direction (dirX, dirY).
        /// </summary>
        private static double Reach(IEnumerable<ShapeEdge> edges, double dirX, double dirY, double x0, double y0)
        {
            return edges.Max(e => e.Extent(dirX, dirY)) - (x0 * dirX + y0 * dirY);
        }

        /// <summary>
        /// The cut between low and high at which the area beyond it is half the whole, found by
        /// bisection, since the area beyond falls as the cut moves out.
        /// </summary>
        private static double Halve(Func<double, double> areaBeyond, double low, double high, double area)
        {
            for (int i = 0; i < 64; i++)
            {
                double mid = (low + high) / 2;
                if (areaBeyond(mid) > area / 2)
                    low = mid;
                else
                    high = mid;
            }
            return (low + high) / 2;
        }

        /// <summary>
        /// The sum along the edges of f(x, y) dy, or f(x, y) dx when byX, counting only the parts
        /// of the edges beyond the cut: where y &gt; cut, or x &gt; cut when byX.
        /// </summary>
        private static double Integral(IEnumerable<ShapeEdge> edges, Func<double, double, double> f, bool byX, double cut = double.NegativeInfinity)
        {
            double sum = 0;
            foreach (var edge in edges)
            {
                var breaks = new List<double> { 0, 1 };
                if (!double.IsInfinity(cut))
                    breaks.AddRange(edge.Crossings(byX, cut));
                breaks.Sort();
                for (int i = 0; i + 1 < breaks.Count; i++)
                {
                    double from = breaks[i];
                    double to = breaks[i + 1];
                    edge.At((from + to) / 2, out double xm, out double ym, out _, out _);
                    if (to > from && (byX ? xm : ym) > cut)
                        sum += Integral(edge, f, byX, from, to);
                }
            }
            return sum;
        }

        private static double Integral(ShapeEdge edge, Func<double, double, double> f, bool byX, double from, double to)
        {
            int pieces = Math.Max(1, (int)Math.Ceiling(edge.Turn * (to - from) / mArcPiece));
            double step = (to - from) / pieces;
            double sum = 0;
            for (int p = 0; p < pieces; p++)
            {
                double mid = from + (p + 0.5) * step;
                for (int n = 0; n < mNodes.Length; n++)
                {
                    edge.At(mid + mNodes[n] * step / 2, out double x, out double y, out double dx, out double dy);
                    sum += mWeights[n] * f(x, y) * (byX ? dx : dy) * step / 2;
                }
            }
            return sum;
        }
    }
}
