namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// The kind of a member check (tension, strong-axis bending, interaction...), named by the
    /// title it is reported under.
    /// </summary>
    public sealed class CheckType
    {
        private readonly string mTitle;

        public CheckType(string title)
        {
            mTitle = title;
        }

        public string Title => mTitle;
    }
}
