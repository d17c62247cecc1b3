namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Plane through the plate thickness at which a stress is taken: the top (+z local) face, the
    /// mid plane, or the bottom face.
    /// </summary>
    public enum PlatePlane
    {
        TopPlane,
        MidPlane,
        BottomPlane
    }
}
