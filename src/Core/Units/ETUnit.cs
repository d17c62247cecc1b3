namespace IXRARIX.Core.Units
{
    /// <summary>
    /// The kinds of quantity the program shows and parses. Every value is held in the internal
    /// kip, inch, second, radian and degree Fahrenheit system; <see cref="Unit"/> converts it to the
    /// unit the current unit style gives each kind.
    /// </summary>
    public enum ETUnit
    {
        UNITLESS_UNIT,
        LENGTH_LARGE_UNIT,
        LENGTH_SMALL_UNIT,
        AREA_LARGE_UNIT,
        AREA_SMALL_UNIT,
        VOLUME_UNIT,
        SECTION_MODULUS_UNIT,
        INERTIA_UNIT,
        FORCE_UNIT,
        MOMENT_UNIT,
        LINEAR_FORCE_UNIT,
        LINEAR_MOMENT_UNIT,
        FORCE_PER_LENGTH_UNIT,
        TORQUE_PER_ANGLE_UNIT,
        ROTATIONAL_STIFFNESS_UNIT,
        STRESS_UNIT,
        PRESSURE_UNIT,
        DENSITY_UNIT,
        MASS_UNIT,
        TIME_UNIT,
        ANGLE_UNIT,
        TEMPERATURE_UNIT,
        TEMPERATURE_GRADIENT_UNIT,
        THERMAL_COEFFICIENT_UNIT,
        VELOCITY_UNIT,
        ACCELERATION_UNIT
    }
}
