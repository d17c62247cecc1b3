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
    }
}
