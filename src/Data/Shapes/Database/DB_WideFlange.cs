/*
 * Represents a database wide flange shape whose sizes come from named values in the base's table.
 * It exposes the two thicknesses and passes through the section moduli from Properties. Its
 * outline is traced as a twelve-corner I-shaped polygon.
 */
using System.Collections.Generic;
using IXRARIX.Core.ShapeCalculator;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// A wide flange (W) shape: depth d, flange width bf and thickness tf, web thickness tw.
    /// </summary>
    public class DB_WideFlange : DB_Base, I_IShape
    {
        public DB_WideFlange(string name, string family, string source, IReadOnlyDictionary<string, double> values)
            : base(name, family, source, values)
        {
        }

        public override string DB_ShapeCategory => "Wide Flange";

        public double FlangeThickness => Value("tf");

        public double WebThickness => Value("tw");

        public double S1Plus => Properties.S1Plus;

        public double S1Minus => Properties.S1Minus;

        public double S2Plus => Properties.S2Plus;

        public double S2Minus => Properties.S2Minus;

        protected override IReadOnlyList<ShapeEdge> MakeOutline()
        {
            // The outline's origin is the bottom-left corner of the bottom flange, with x running
            // across the width and y up the depth.
            double d = Depth, bf = Width, tf = FlangeThickness, tw = WebThickness;
            // w1 and w2 are the web's left and right faces, centred on the width. For example, bf
            // = 8 and tw = 0.5 give 3.75 and 4.25.
            double w1 = (bf - tw) / 2, w2 = (bf + tw) / 2;
            // Taken as x, y pairs, the twelve corners go counterclockwise from (0, 0): along the
            // bottom flange, up the web's right face, around the top flange and down the web's
            // left face.
            return Polygon(0, 0, bf, 0, bf, tf, w2, tf, w2, d - tf, bf, d - tf, bf, d, 0, d, 0, d - tf, w1, d - tf, w1, tf, 0, tf);
        }
    }
}
