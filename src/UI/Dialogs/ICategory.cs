namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// A node of a database tree: its name, and the path of its image or an empty one.
    /// </summary>
    public interface ICategory
    {
        string Name { get; }

        string Image { get; }
    }
}
