namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The project an object is being read into, handed to readers that refer to its contents.
    /// </summary>
    public interface IReadReference
    {
    }
}
