namespace IXRARIX.Core.Units
{
    /// <summary>
    /// <see cref="Unit"/>'s conversions called on the kind of value itself, e.g.
    /// ETUnit.LENGTH_LARGE_UNIT.unitFactor().
    /// </summary>
    public static class ETUnitExtensions
    {
        /// <summary>
        /// The factor that turns an internal value of this kind into the current style's unit
        /// (see <see cref="Unit.unitFactor(ETUnit)"/>).
        /// </summary>
        public static double unitFactor(this ETUnit unit) => Unit.unitFactor(unit);
    }
}
