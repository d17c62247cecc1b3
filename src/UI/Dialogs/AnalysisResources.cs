namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Texts of the dialogs.
    /// </summary>
    public static class AnalysisResources
    {
        public const string DlgBetaTestUser = "Please enter your name and work e-mail address to take part in the {0} beta test.";
        public const string DlgSpecifyName = "Please enter your name.";
        public const string DlgCheckEmail = "Please check your e-mail address.";
    }
}
