namespace IXRARIX.Data.Management
{
    /// <summary>
    /// What the program does once the controller has started: exit, carry on with the project a
    /// launch check opened, or start with a new project.
    /// </summary>
    public enum LaunchAction
    {
        /// <summary>Start-up failed or the user chose to quit.</summary>
        Exit,
        /// <summary>A project was opened (crash recovery, the command line or the last project).</summary>
        Normal,
        /// <summary>No project was named: a new one was made.</summary>
        Start
    }
}
