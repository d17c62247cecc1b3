namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// How the engine restrains the degrees of freedom of every node: a space frame keeps all six,
    /// a plane frame works in the global X-Y plane (DZ, RX and RY are held at every node) and a
    /// space truss holds every rotation (RX, RY, RZ).
    /// </summary>
    public enum FEStructureType
    {
        SpaceFrame,
        PlaneFrame,
        SpaceTruss
    }
}
