namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Which maximum bar spacing limits are checked: those of one-way slabs, two-way slabs or
    /// walls, or none.
    /// </summary>
    public enum SpacingCheckOption
    {
        ONEWAYSLAB,
        TWOWAYSLAB,
        WALL,
        NONE
    }
}
