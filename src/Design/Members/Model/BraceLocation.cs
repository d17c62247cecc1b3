namespace IXRARIX.Design.Members.Model
{
    /// <summary>
    /// Where a member is braced: laterally at its top (+y) or bottom (-y) face, or in its strong
    /// (z) direction.
    /// </summary>
    public enum BraceLocation
    {
        TopLateral,
        BottomLateral,
        Strong
    }
}
