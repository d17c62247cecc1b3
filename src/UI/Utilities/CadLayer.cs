namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// A layer of a CAD file, with a description of the entities on it.
    /// </summary>
    public class CadLayer
    {
        public CadLayer(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }
    }
}
