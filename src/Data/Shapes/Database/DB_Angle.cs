using System;
using System.Collections.Generic;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// A single angle (L): vertical leg d, horizontal leg b, thickness t; x and y are the
    /// centroid's distances from the heel, rz the radius of gyration about the minor principal
    /// axis.
    /// </summary>
    public class DB_Angle : DB_Base, IAngle
    {
        public DB_Angle(string name, string family, string source, IReadOnlyDictionary<string, double> values)
            : base(name, family, source, values)
        {
        }

        public override string DB_ShapeCategory => "Single Angle";

        public override double Width => Value("b");

        public double Thickness => Value("t");

        public double rz => Value("rz");

        protected override double CentroidX => Value("x");

        protected override double CentroidY => Value("y");

        /// <summary>
        /// The minor principal moment of inertia, A rz^2; the major one follows from the sum of
        /// the moments of inertia, which does not change with the axes.
        /// </summary>
        protected override double I2 => Area * rz * rz;

        protected override double I1 => Ix + Iy - I2;

        /// <summary>
        /// The product of inertia about the centroidal x and y axes. It follows from the principal
        /// values: Ixy^2 = Ix Iy - I1 I2. With the legs along +x and +y from the heel, their far
        /// parts lie at (+x, -y) and (-x, +y) from the centroid, so it is negative.
        /// </summary>
        protected override double ProductOfInertia => -Math.Sqrt(Math.Max(0, Ix * Iy - I1 * I2));

        /// <summary>
        /// The major principal axis from x: tan 2a = -2 Ixy / (Ix - Iy); 45 degrees for equal
        /// legs.
        /// </summary>
        public override double PrincipalAngle => 0.5 * Math.Atan2(-2 * ProductOfInertia, Ix - Iy);

        /// <summary>
        /// The heel at the bottom left, the legs along the left and the bottom.
        /// </summary>
        protected override IReadOnlyList<ShapeEdge> MakeOutline()
        {
            double d = Depth, b = Width, t = Thickness;
            return Polygon(0, 0, b, 0, b, t, t, t, t, d, 0, d);
        }
    }
}
