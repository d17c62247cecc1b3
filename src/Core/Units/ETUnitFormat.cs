namespace IXRARIX.Core.Units
{
    /// <summary>
    /// How <see cref="Unit.show(ETUnit, double, ETUnitFormat, int, ETShowUnit)"/> writes a number.
    /// NICE_UNIT rounds to the asked decimals and drops trailing zeros, so 2.500 shows as "2.5".
    /// </summary>
    public enum ETUnitFormat
    {
        NICE_UNIT
    }
}
