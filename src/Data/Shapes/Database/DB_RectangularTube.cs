using System.Collections.Generic;
using IXRARIX.Core.ShapeCalculator;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// A rectangular or square hollow structural section (HSS): outside depth d, outside width b
    /// and design wall thickness t (the tables' tdes); corners are drawn square.
    /// </summary>
    public class DB_RectangularTube : DB_Base, IRectangularTube
    {
        public DB_RectangularTube(string name, string family, string source, IReadOnlyDictionary<string, double> values)
            : base(name, family, source, values)
        {
        }

        public override string DB_ShapeCategory => "Rectangular HSS";

        public override double Width => Value("b");

        public double WallThickness => Value("t");

        public double S1Plus => Properties.S1Plus;

        public double S1Minus => Properties.S1Minus;

        public double S2Plus => Properties.S2Plus;

        public double S2Minus => Properties.S2Minus;

        protected override IReadOnlyList<ShapeEdge> MakeOutline()
        {
            double d = Depth, b = Width;
            return Polygon(0, 0, b, 0, b, d, 0, d);
        }

        protected override IReadOnlyList<ShapeEdge> MakeHole()
        {
            double d = Depth, b = Width, t = WallThickness;
            return Polygon(t, t, t, d - t, b - t, d - t, b - t, t);
        }
    }
}
