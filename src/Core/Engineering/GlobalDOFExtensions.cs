using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// Units of the displacement and of the reaction that belong to a global degree of freedom.
    /// </summary>
    public static class GlobalDOFExtensions
    {
        /// <summary>
        /// Small lengths for translations, angles for rotations.
        /// </summary>
        public static ETUnit DisplacementUnit(this GlobalDOF dof)
            => DegreesOfFreedom.IsRotation(dof) ? ETUnit.ANGLE_UNIT : ETUnit.LENGTH_SMALL_UNIT;

        /// <summary>
        /// Forces for translations, moments for rotations.
        /// </summary>
        public static ETUnit ReactionUnit(this GlobalDOF dof)
            => DegreesOfFreedom.IsRotation(dof) ? ETUnit.MOMENT_UNIT : ETUnit.FORCE_UNIT;
    }
}
