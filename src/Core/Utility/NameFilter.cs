using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Shows or hides objects by their names. The filter text is a comma-separated list of prefixes: "A, B" lets
    /// through names starting with A or B; a leading '!' turns the list round, so "!C, D" hides names starting with C
    /// or D. Text starting with '@' is a regular expression the name must match. Empty text lets every name through.
    /// Prefixes are compared without regard to case.
    /// </summary>
    public class NameFilter
    {
        private string mFilterString = string.Empty;
        private List<string> mPrefixes = new List<string>();
        private bool mExclude;
        private Regex mRegex;

        /// <summary>
        /// The text as the user entered it.
        /// </summary>
        public string FilterString => mFilterString;

        /// <summary>
        /// Takes new filter text; null is taken as empty. A regular expression that does not parse lets every name
        /// through.
        /// </summary>
        public void SetFilter(string filter)
        {
            mFilterString = filter ?? string.Empty;
            mPrefixes = new List<string>();
            mExclude = false;
            mRegex = null;

            string text = mFilterString.Trim();
            if (text.StartsWith("@", StringComparison.Ordinal))
            {
                try
                {
                    mRegex = new Regex(text.Substring(1), RegexOptions.IgnoreCase);
                }
                catch (ArgumentException)
                {
                    mRegex = null;
                }
                return;
            }

            if (text.StartsWith("!", StringComparison.Ordinal))
            {
                mExclude = true;
                text = text.Substring(1);
            }
            mPrefixes = text.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }

        /// <summary>
        /// Clears the filter so that every name passes.
        /// </summary>
        public void ResetFilter() => SetFilter(string.Empty);

        /// <summary>
        /// True when the name passes the filter.
        /// </summary>
        public bool IsMatch(string name)
        {
            name = name ?? string.Empty;
            if (mRegex != null)
                return mRegex.IsMatch(name);
            if (mPrefixes.Count == 0)
                return true;

            bool starts = mPrefixes.Any(p => name.StartsWith(p, StringComparison.OrdinalIgnoreCase));
            return mExclude ? !starts : starts;
        }

        const int cVersion = 1;

        public void Write(BinaryWriter stream)
        {
            stream.Write(cVersion);
            stream.Write(mFilterString);
            stream.Write(cVersion);
        }

        public void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "NameFilter", cVersion);
            SetFilter(stream.ReadString());
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
