namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// An object with a number that identifies it within its collection.
    /// </summary>
    public interface IID
    {
        int ID { get; }
    }
}
