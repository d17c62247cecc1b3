namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Where a two-mat section must hold its minimum steel: shared between the two mats, or all of
    /// it in each mat.
    /// </summary>
    public enum MinimumSteelPlacement
    {
        SplitBetweenMats,
        EachMat
    }
}
