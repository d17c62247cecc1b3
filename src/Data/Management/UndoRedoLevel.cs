namespace IXRARIX.Data.Management
{
    /// <summary>
    /// Which part of the project an undo step changed: the model that is analyzed, only the
    /// design, only the reports, or nothing that needs redoing when the step is undone.
    /// </summary>
    public enum UndoRedoLevel
    {
        Analysis,
        Design,
        Reporting,
        None
    }
}
