using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Mesher;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The mesh generated from the project's areas: the elements as drawn (frozen, so a drawing
    /// thread can read them) and the nodes and plates handed to the analysis.
    /// </summary>
    public class MeshData
    {
        public MeshData(MeshElementSet elements, IEnumerable<Node> nodes, IEnumerable<Plate> plates)
        {
            elements.Freeze();
            BasicMesh = elements;
            DataNodes = nodes.ToList();
            DataPlates = plates.ToList();
        }

        /// <summary>
        /// The generated elements, each with the ID of its area.
        /// </summary>
        public MeshElementSet BasicMesh { get; }

        /// <summary>
        /// The nodes of the mesh (with their supports).
        /// </summary>
        public IReadOnlyList<Node> DataNodes { get; }

        /// <summary>
        /// The plates of the mesh.
        /// </summary>
        public IReadOnlyList<Plate> DataPlates { get; }
    }
}
