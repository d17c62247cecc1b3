using System.Collections.Generic;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Lists and units of the member result kinds.
    /// </summary>
    public static class MemberResultExtensions
    {
        /// <summary>All member force kinds.</summary>
        public static IReadOnlyList<MemberForce> Forces { get; } = new[] { MemberForce.Fx, MemberForce.Vy, MemberForce.Vz, MemberForce.Mx, MemberForce.My, MemberForce.Mz };

        /// <summary>All member displacement kinds.</summary>
        public static IReadOnlyList<MemberDisplacement> Displacements { get; } = new[] { MemberDisplacement.Dx, MemberDisplacement.Dy, MemberDisplacement.Dz, MemberDisplacement.GlobalDX, MemberDisplacement.GlobalDY, MemberDisplacement.GlobalDZ };

        /// <summary>All member stress kinds.</summary>
        public static IReadOnlyList<MemberStress> Stresses { get; } = new[] { MemberStress.Fa, MemberStress.Fbpz, MemberStress.Fbmz, MemberStress.Fbpy, MemberStress.Fbmy, MemberStress.Fcpzpy, MemberStress.Fcpzmy, MemberStress.Fcmzpy, MemberStress.Fcmzmy, MemberStress.Fcmax, MemberStress.Fcmin };

        /// <summary>True for the moments Mx, My and Mz.</summary>
        public static bool IsMoment(this MemberForce force) => force == MemberForce.Mx || force == MemberForce.My || force == MemberForce.Mz;

        /// <summary>Moment units for moments, force units for the axial force and shears.</summary>
        public static ETUnit Unit(this MemberForce force) => force.IsMoment() ? ETUnit.MOMENT_UNIT : ETUnit.FORCE_UNIT;

        /// <summary>Member displacements are small lengths.</summary>
        public static ETUnit Unit(this MemberDisplacement displacement) => ETUnit.LENGTH_SMALL_UNIT;

        /// <summary>Member stresses use stress units.</summary>
        public static ETUnit Unit(this MemberStress stress) => ETUnit.STRESS_UNIT;

        /// <summary>
        /// The short display name: "Dx", "Dy", "Dz" for local and "DX", "DY", "DZ" for global.
        /// </summary>
        public static string Name(this MemberDisplacement displacement)
        {
            switch (displacement)
            {
                case MemberDisplacement.GlobalDX: return "DX";
                case MemberDisplacement.GlobalDY: return "DY";
                case MemberDisplacement.GlobalDZ: return "DZ";
                default: return displacement.ToString();
            }
        }
    }
}
