using System.Collections.Generic;
using IXRARIX.Core.ShapeCalculator;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// A round hollow section: a round HSS or a pipe, of outside diameter OD and design wall
    /// thickness t.
    /// </summary>
    public class DB_RoundTube : DB_Base
    {
        public DB_RoundTube(string name, string family, string source, IReadOnlyDictionary<string, double> values)
            : base(name, family, source, values)
        {
        }

        public override string DB_ShapeCategory => Family == "Pipe" ? "Pipe" : "Round HSS";

        public double Diameter => Value("OD");

        public override double Width => Diameter;

        public double WallThickness => Value("t");

        public override double Depth => Diameter;

        protected override IReadOnlyList<ShapeEdge> MakeOutline() => Circle(Diameter / 2, false);

        protected override IReadOnlyList<ShapeEdge> MakeHole() => Circle(Diameter / 2 - WallThickness, true);
    }
}
