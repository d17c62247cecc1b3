namespace IXRARIX.Data.Management
{
    /// <summary>
    /// A change made to the project, as it is broadcast to the views.
    /// </summary>
    public interface IChange
    {
    }
}
