namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// A layer of slab bars: the x or y bars of the single mat, the top mat or the bottom mat.
    /// </summary>
    public enum Location
    {
        SingleX,
        SingleY,
        TopX,
        TopY,
        BottomX,
        BottomY
    }
}
