namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// Whether a degree of freedom (or a spring) acts in translation or in rotation.
    /// </summary>
    public enum DOFType
    {
        Translation,
        Rotation,
        Translational = Translation,
        Rotational = Rotation
    }
}
