namespace IXRARIX.Design.Members
{
    /// <summary>
    /// The serviceability cases a deflection limit has its own value for: live load only, wind
    /// or snow only, dead plus live, and any other case or combination.
    /// </summary>
    public enum DeflectionCaseType
    {
        LiveOnly,
        WindOrSnow,
        DeadPlusLive,
        Other
    }
}
