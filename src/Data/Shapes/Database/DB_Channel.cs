using System.Collections.Generic;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// A channel (C) shape: depth d, flange width bf and (average) thickness tf, web thickness tw;
    /// x is the centroid's distance from the back of the web.
    /// </summary>
    public class DB_Channel : DB_Base, IChannel
    {
        public DB_Channel(string name, string family, string source, IReadOnlyDictionary<string, double> values)
            : base(name, family, source, values)
        {
        }

        public override string DB_ShapeCategory => "Channel";

        public double FlangeThickness => Value("tf");

        public double WebThickness => Value("tw");

        protected override double CentroidX => Value("x");

        public double S1Plus => Properties.S1Plus;

        public double S1Minus => Properties.S1Minus;

        public double S2Plus => Properties.S2Plus;

        public double S2Minus => Properties.S2Minus;

        /// <summary>
        /// The web on the left, the flanges pointing right.
        /// </summary>
        protected override IReadOnlyList<ShapeEdge> MakeOutline()
        {
            double d = Depth, bf = Width, tf = FlangeThickness, tw = WebThickness;
            return Polygon(0, 0, bf, 0, bf, tf, tw, tf, tw, d - tf, bf, d - tf, bf, d, 0, d);
        }
    }
}
