namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Names for the end zone types under their older name; the values are <see cref="Engineering.EndZoneType"/>s.
    /// </summary>
    public static class MemberEndZone
    {
        public const Engineering.EndZoneType None = Engineering.EndZoneType.None;

        public const Engineering.EndZoneType Rigid = Engineering.EndZoneType.Rigid;

        public const Engineering.EndZoneType Flexible = Engineering.EndZoneType.Flexible;
    }
}
