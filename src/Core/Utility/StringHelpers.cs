using System.Security.Cryptography;
using System.Text;

namespace IXRARIX.Core.Utility
{
    public static class StringHelpers
    {
        /// <summary>
        /// The integer the text starts with, after white space and an optional sign, as C's atoi
        /// reads it; 0 when there is none. "42 ok" gives 42.
        /// </summary>
        public static int atoi(this string text)
        {
            text = (text ?? string.Empty).TrimStart();
            int i = text.Length > 0 && (text[0] == '-' || text[0] == '+') ? 1 : 0;
            int start = i;
            while (i < text.Length && char.IsDigit(text[i]))
                i++;
            return i > start && int.TryParse(text.Substring(0, i), out int value) ? value : 0;
        }

        /// <summary>
        /// "Yes" for true and "No" for false, as the property grids show a flag.
        /// </summary>
        public static string YesNoText(bool value) => value ? "Yes" : "No";

        /// <summary>
        /// The MD5 hash of the text's UTF-8 bytes, as lower-case hexadecimal.
        /// </summary>
        public static string MD5Hash(this string text)
        {
            var hash = new StringBuilder();
            foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(text)))
                hash.Append(b.ToString("x2"));
            return hash.ToString();
        }

        /// <summary>
        /// The name with a space before each capital that starts a new word: "ModeShape" gives
        /// "Mode Shape", "LRFDCombination" gives "LRFD Combination"; underscores become spaces.
        /// </summary>
        public static string SplitCamelCase(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text ?? string.Empty;
            text = text.Replace('_', ' ');
            var result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (i > 0 && char.IsUpper(c) && text[i - 1] != ' ')
                {
                    bool afterLower = char.IsLower(text[i - 1]) || char.IsDigit(text[i - 1]);
                    bool endsAcronym = char.IsUpper(text[i - 1]) && i + 1 < text.Length && char.IsLower(text[i + 1]);
                    if (afterLower || endsAcronym)
                        result.Append(' ');
                }
                result.Append(c);
            }
            return result.ToString();
        }

        /// <summary>
        /// The path shortened to at most maxLength characters for a title: the start of the path
        /// (its root and first folder), "...", and as much of the end (the file name) as fits.
        /// A path that fits is returned as it is; null gives an empty string.
        /// </summary>
        public static string ShortenPathname(this string path, int maxLength)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            if (path.Length <= maxLength)
                return path;
            const string dots = "...";
            int firstSeparator = path.IndexOfAny(new[] { '\\', '/' }, System.Math.Min(path.Length, 3));
            string head = firstSeparator > 0 ? path.Substring(0, firstSeparator + 1) : string.Empty;
            int tailLength = maxLength - head.Length - dots.Length;
            if (tailLength < 1)
            {
                head = string.Empty;
                tailLength = System.Math.Max(1, maxLength - dots.Length);
            }
            return head + dots + path.Substring(path.Length - tailLength);
        }
    }
}
