using System.Collections.Generic;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// A plate's forces per unit length in its local axes in one load case, at each node (in the
    /// plate's node order) and at the centre. Each entry holds Nx, Ny, Nxy, Mx, My, Mxy, Qx, Qy
    /// (indices 0..7). Moments follow M = D κ with κ = -(w,xx, w,yy, 2 w,xy); Q = ∂M/∂x.
    /// </summary>
    public class FEPlateResult
    {
        public const int Nx = 0, Ny = 1, Nxy = 2, Mx = 3, My = 4, Mxy = 5, Qx = 6, Qy = 7;

        internal FEPlateResult(FEPlate plate, double[][] nodeForces, double[] centreForces, double[] nodalForces)
        {
            Plate = plate;
            NodeForces = nodeForces;
            CentreForces = centreForces;
            mNodalForces = nodalForces;
        }

        private readonly double[] mNodalForces;

        public FEPlate Plate { get; }

        public IReadOnlyList<double[]> NodeForces { get; }

        public double[] CentreForces { get; }

        /// <summary>
        /// The forces and moments (global DX..RZ) the plate needs from its node i (K u less the
        /// plate's equivalent loads): what the node, or a support there, exerts on the plate.
        /// </summary>
        public double[] NodalForces(int i)
        {
            var f = new double[6];
            System.Array.Copy(mNodalForces, i * 6, f, 0, 6);
            return f;
        }
    }
}
