namespace IXRARIX.Data.Management
{
    /// <summary>
    /// A change made to the project, as it is broadcast to the views.
    /// </summary>
    public interface IChange
    {
        /// <summary>
        /// Why the command that made this change failed; null when it succeeded.
        /// </summary>
        string ErrorMsg { get; }

        /// <summary>
        /// Something the user should know about a command that still succeeded; null if none.
        /// </summary>
        string Warning { get; }
    }
}
