namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The kind of structure analyzed: a space frame (all six degrees of freedom per node), a
    /// plane frame in the XY plane (DX, DY, RZ), a space truss (translations only), or a plane
    /// truss in the XY plane (DX, DY).
    /// </summary>
    public enum StructureType
    {
        SpaceFrame,
        PlaneFrame,
        SpaceTruss,
        Plane
    }
}
