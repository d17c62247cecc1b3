namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// A structural material, known by its short name (such as "A992").
    /// </summary>
    public class Material
    {
        public Material(string shortName)
        {
            ShortName = shortName;
        }

        public string ShortName { get; }
    }
}
