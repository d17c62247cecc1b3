using System;
using System.Collections.Generic;
using IXRARIX.Core.ShapeCalculator;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// A solid round bar of diameter d, as cables and rods use. Its properties follow from the
    /// diameter: the data file gives only the sizes.
    /// </summary>
    public class DB_Circle : DB_Base
    {
        /// <summary>
        /// The weight of steel, in pounds per cubic foot, for the nominal weight.
        /// </summary>
        private const double SteelDensity = 490;

        public DB_Circle(string name, string family, string source, IReadOnlyDictionary<string, double> values)
            : base(name, family, source, Complete(values))
        {
        }

        public override string DB_ShapeCategory => "Solid Round";

        public double Diameter => Value("d");

        public override double Width => Diameter;

        protected override IReadOnlyList<ShapeEdge> MakeOutline() => Circle(Diameter / 2, false);

        /// <summary>
        /// Adds the properties of a solid circle that the values leave out.
        /// </summary>
        private static IReadOnlyDictionary<string, double> Complete(IReadOnlyDictionary<string, double> values)
        {
            double d = values["d"];
            double area = Math.PI * d * d / 4;
            double i = Math.PI * Math.Pow(d, 4) / 64;
            var all = new Dictionary<string, double>
            {
                ["d"] = d,
                ["A"] = area,
                ["W"] = area / 144 * SteelDensity,
                ["Ix"] = i,
                ["Iy"] = i,
                ["Sx"] = i / (d / 2),
                ["Sy"] = i / (d / 2),
                ["Zx"] = Math.Pow(d, 3) / 6,
                ["Zy"] = Math.Pow(d, 3) / 6,
                ["rx"] = d / 4,
                ["ry"] = d / 4,
                ["J"] = 2 * i,
            };
            foreach (var kv in values)
                all[kv.Key] = kv.Value;
            return all;
        }
    }
}
