namespace IXRARIX.Design.Members
{
    /// <summary>
    /// The design code family of a member design group. The numbers are saved to files (as a
    /// short), so values keep their place; Unknown is first so that ParameterFactory.Types can
    /// leave it out.
    /// </summary>
    public enum MemberDesignType
    {
        Unknown,
        ConcreteColumn,
        ConcreteBeam,
        Generic,
        ColdForm,
        Wood,
        Steel,
        Aluminum
    }
}
