namespace IXRARIX.Data
{
    /// <summary>
    /// The base of the project's named objects (load cases, combinations, model objects).
    /// </summary>
    public class BaseData
    {
        public BaseData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
