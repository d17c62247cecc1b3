namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// A material as the dialogs hand it around: known by its short name (such as "A992").
    /// <see cref="Material"/> is the one kind there is.
    /// </summary>
    public interface IMaterial
    {
        /// <summary>
        /// The material's short name, as the property grids show it.
        /// </summary>
        string ShortName { get; }
    }
}
