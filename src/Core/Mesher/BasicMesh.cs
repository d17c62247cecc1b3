using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// A triangle mesh for drawing: its nodes and, for each triangle, three indices into the nodes.
    /// </summary>
    public class BasicMesh
    {
        public BasicMesh(IEnumerable<IPoint3D> nodes, IEnumerable<int> triangleIndices)
        {
            Nodes = nodes.ToList();
            Elements = triangleIndices.ToList();
        }

        public IReadOnlyList<IPoint3D> Nodes { get; }

        public int NodeCount => Nodes.Count;

        /// <summary>
        /// The node indices of the triangles, three per triangle.
        /// </summary>
        public IReadOnlyList<int> Elements { get; }
    }
}
