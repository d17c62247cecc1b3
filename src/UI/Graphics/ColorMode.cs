namespace IXRARIX.UI.Graphics
{
    /// <summary>How the objects of a view are coloured: by their kind, by their material, or by their name.</summary>
    public enum ColorMode
    {
        Standard_Colors,
        Material_Colors,
        Name_Colors
    }
}
