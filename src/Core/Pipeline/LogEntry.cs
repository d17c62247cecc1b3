namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// One line of a pipeline task's log; a heading line starts a group of lines.
    /// </summary>
    public class LogEntry
    {
        public LogEntry(string text, bool isHeading)
        {
            Text = text;
            IsHeading = isHeading;
        }

        public string Text { get; }

        public bool IsHeading { get; }
    }
}
