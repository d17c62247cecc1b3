using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A linear spring from a node to the ground, acting along a global direction: a
    /// translational spring (force per length) or a rotational one (moment per radian).
    /// Its result is the force k·(u·d), positive when the node moves along the direction.
    /// </summary>
    public class FESpring : FEAData
    {
        public FESpring(string name, FENode node, IVector3D direction, double stiffness, bool isRotational = false)
        {
            Name = name;
            Node = node;
            Direction = direction;
            Stiffness = stiffness;
            IsRotational = isRotational;
        }

        public string Name { get; set; }

        public FENode Node { get; set; }

        /// <summary>The spring axis in global coordinates (need not be a unit vector).</summary>
        public IVector3D Direction { get; set; }

        public double Stiffness { get; set; }

        public bool IsRotational { get; set; }

        /// <summary>The position of the spring in FEModel.Springs.</summary>
        public int Index { get; internal set; } = -1;

        internal double[] UnitDirection()
        {
            double l = System.Math.Sqrt(Direction.X * Direction.X + Direction.Y * Direction.Y + Direction.Z * Direction.Z);
            return l > 0 ? new[] { Direction.X / l, Direction.Y / l, Direction.Z / l } : new double[3];
        }

        public override string ToString() => "Spring " + Name;
    }
}
