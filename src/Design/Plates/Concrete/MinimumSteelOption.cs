namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// How the minimum reinforcement ratio of a slab or wall is found: none, the slab shrinkage
    /// and temperature ratio, the wall ratios (which differ for vertical and horizontal bars), or
    /// ratios the user gives for each direction.
    /// </summary>
    public enum MinimumSteelOption
    {
        None,
        Slab,
        Wall,
        UserSpecifiedRatio
    }
}
