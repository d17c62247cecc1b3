using IXRARIX.Design.Plates.Concrete;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The reinforcement an optimization chose for a design mesh, with the settings it searched
    /// by, waiting to be applied (ApplyMeshOptimization).
    /// </summary>
    public class MeshOptimization
    {
        public MeshOptimization(DesignMesh mesh, ISlabReinforcement reinforcement, SlabOptimizationSettings settings)
        {
            Mesh = mesh;
            Reinforcement = reinforcement;
            Settings = settings;
        }

        public DesignMesh Mesh { get; }

        public ISlabReinforcement Reinforcement { get; }

        public SlabOptimizationSettings Settings { get; }
    }
}
