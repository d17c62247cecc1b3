namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Small helpers on strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The text, or null when it is null, empty or only white space (so that ?? can supply a
        /// fallback).
        /// </summary>
        public static string NullIfWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text) ? null : text;

        /// <summary>
        /// The texts one under another, each broken at spaces into lines of at most width
        /// characters (a word longer than that keeps a line of its own).
        /// </summary>
        public static string WordWrap(this System.Collections.Generic.IEnumerable<string> texts, int width)
        {
            var lines = new System.Collections.Generic.List<string>();
            foreach (string text in texts ?? System.Linq.Enumerable.Empty<string>())
            {
                var line = new System.Text.StringBuilder();
                foreach (string word in (text ?? string.Empty).Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > width)
                    {
                        lines.Add(line.ToString());
                        line.Clear();
                    }
                    if (line.Length > 0)
                        line.Append(' ');
                    line.Append(word);
                }
                lines.Add(line.ToString());
            }
            return string.Join(System.Environment.NewLine, lines);
        }
    }
}
