using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// One static load case of the engine model: nodal forces and moments (global), support
    /// displacements (global, at fixed DOFs), member loads, plate pressures and self weight
    /// (the Gravity vector times each member's and plate's Density; null = no self weight).
    /// </summary>
    public class FELoadCase
    {
        private readonly List<(FENode Node, GlobalDOF Dof, double Value)> mNodalLoads = new List<(FENode, GlobalDOF, double)>();
        private readonly List<(FENode Node, GlobalDOF Dof, double Value)> mSupportDisplacements = new List<(FENode, GlobalDOF, double)>();
        private readonly List<FEMemberLoad> mMemberLoads = new List<FEMemberLoad>();
        private readonly List<FEPlateLoad> mPlateLoads = new List<FEPlateLoad>();

        public FELoadCase(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>Acceleration of self weight in global axes, e.g. (0, -1, 0) with weight densities.</summary>
        public IVector3D Gravity { get; set; }

        public IReadOnlyList<(FENode Node, GlobalDOF Dof, double Value)> NodalLoads => mNodalLoads;

        public IReadOnlyList<(FENode Node, GlobalDOF Dof, double Value)> SupportDisplacements => mSupportDisplacements;

        public IReadOnlyList<FEMemberLoad> MemberLoads => mMemberLoads;

        public IReadOnlyList<FEPlateLoad> PlateLoads => mPlateLoads;

        /// <summary>A force (DX..DZ) or moment (RX..RZ) on the node in global axes; loads add up.</summary>
        public void AddNodalLoad(FENode node, GlobalDOF dof, double value) => mNodalLoads.Add((node, dof, value));

        /// <summary>A settlement (DX..DZ) or support rotation (RX..RZ); ignored where the node is not fixed.</summary>
        public void AddSupportDisplacement(FENode node, GlobalDOF dof, double value) => mSupportDisplacements.Add((node, dof, value));

        public void AddMemberLoad(FEMemberLoad load) => mMemberLoads.Add(load);

        public void AddPlateLoad(FEPlateLoad load) => mPlateLoads.Add(load);
    }
}
