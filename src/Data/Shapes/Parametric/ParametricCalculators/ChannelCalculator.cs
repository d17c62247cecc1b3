using System;

namespace IXRARIX.Data.Shapes.Parametric.ParametricCalculators
{
    /// <summary>
    /// Thin-walled properties of a channel of depth d, flange width b and thicknesses tf and tw,
    /// with its web and flanges taken at their centre lines: h = d - tf between the flanges, and
    /// flanges b' = b - tw / 2 out from the web.
    /// </summary>
    public static class ChannelCalculator
    {
        /// <summary>
        /// The shear centre lies e0 = 3 tf b'^2 / (6 tf b' + tw h) behind the web centre line, away
        /// from the flanges. xc is the centroid's distance from the back of the web; the result is
        /// from the centroid.
        /// </summary>
        public static double ShearCenterX(double d, double b, double tf, double tw, double xc)
        {
            double h = d - tf;
            double flange = b - tw / 2;
            double e0 = 3 * tf * flange * flange / (6 * tf * flange + tw * h);
            return tw / 2 - e0 - xc;
        }

        /// <summary>
        /// Cw = tf b'^2 h^2 (2 b' - 3 e0) / 12, with the shear centre e0 = tf b'^2 h^2 / (4 Ix) from
        /// the web. With the centre-line Ix this is tf b'^3 h^2 / 12 (3 b' tf + 2 h tw) / (6 b' tf + h tw).
        /// </summary>
        public static double Cw(double d, double b, double tf, double tw, double ix)
        {
            double h = d - tf;
            double flange = b - tw / 2;
            double e0 = tf * flange * flange * h * h / (4 * ix);
            return tf * flange * flange * h * h * (2 * flange - 3 * e0) / 12;
        }

        /// <summary>
        /// The thin-walled formulas hold for a web and flanges long against their thickness.
        /// </summary>
        public static string DimensionWarning(double d, double b, double tf, double tw)
        {
            if (b < 10 * tf || d < 10 * tw)
                return "Property calculations (J, Cw, and Shear Center) assume thin walls, each at least 10 * thickness";
            return null;
        }
    }
}
