using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// A node of a generated mesh: its place in space, its number in the mesh, and whether it was
    /// fixed by the input (a boundary or constraint line point, or a given point) rather than
    /// placed freely by the mesher.
    /// </summary>
    public class MeshNode : IPoint3D
    {
        public MeshNode(double x, double y, double z, int index, bool isFixed)
        {
            X = x;
            Y = y;
            Z = z;
            Index = index;
            IsFixed = isFixed;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>
        /// The node's position in the mesh's node list.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// True for a node on a boundary, hole, region outline or line constraint, or at a given point.
        /// </summary>
        public bool IsFixed { get; }

        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}
