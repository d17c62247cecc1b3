namespace IXRARIX.FEA
{
    /// <summary>
    /// The kind of load a member carries, which sets how many result locations it gets (see
    /// AnalysisPerformance.ResultLocations).
    /// </summary>
    public enum ETMemberType
    {
        NOLOAD_MEMBERTYPE,
        UNIFORM_MEMBERTYPE,
        PARTIAL_MEMBERTYPE,
        POINT_MEMBERTYPE,
        TIMESTEP_MEMBERTYPE
    }
}
