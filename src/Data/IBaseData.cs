namespace IXRARIX.Data
{
    /// <summary>
    /// A named object of the project.
    /// </summary>
    public interface IBaseData
    {
        string Name { get; }
    }
}
