namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// How the longitudinal column bars are spliced. A tangential lap puts the two bars side by
    /// side along the face, so the clear spacing loses a second bar diameter; a radial lap puts
    /// them one behind the other, and a mechanical (or welded) splice adds no bar. The numbers are
    /// saved in project files.
    /// </summary>
    public enum SpliceType
    {
        Tangential,
        Radial,
        Mechanical
    }
}
