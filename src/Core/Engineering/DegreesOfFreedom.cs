using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// The list of global degrees of freedom and small helpers on them.
    /// </summary>
    public static class DegreesOfFreedom
    {
        /// <summary>
        /// All six degrees of freedom, translations first.
        /// </summary>
        public static IReadOnlyList<GlobalDOF> DOFs { get; } = new[] { GlobalDOF.DX, GlobalDOF.DY, GlobalDOF.DZ, GlobalDOF.RX, GlobalDOF.RY, GlobalDOF.RZ };

        /// <summary>
        /// True for RX, RY and RZ.
        /// </summary>
        public static bool IsRotation(GlobalDOF dof) => dof == GlobalDOF.RX || dof == GlobalDOF.RY || dof == GlobalDOF.RZ;

        /// <summary>
        /// The Cartesian axis (0 = X, 1 = Y, 2 = Z) along or about which the DOF acts.
        /// </summary>
        public static int Axis(GlobalDOF dof) => (int)dof % 3;

        /// <summary>
        /// Reads a DOF name such as "DX" or "rz", ignoring case and surrounding blanks; null when
        /// the text names no DOF.
        /// </summary>
        public static GlobalDOF? Parse(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;
            string trimmed = name.Trim();
            foreach (var dof in DOFs)
            {
                if (string.Equals(dof.ToString(), trimmed, StringComparison.OrdinalIgnoreCase))
                    return dof;
            }
            return null;
        }
    }
}
