using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// Whether a result table shows every row or only the rows that hold the largest or
    /// smallest value of one of its number columns. Immutable; edited through
    /// <see cref="ExtremeFilterBuilder"/>.
    /// </summary>
    public class ExtremeFilter
    {
        private const int Version = 1;

        public ExtremeFilter(bool extremesOnly)
        {
            ExtremesOnly = extremesOnly;
        }

        /// <summary>
        /// Every row is shown.
        /// </summary>
        public static ExtremeFilter ShowAllDefault { get; } = new ExtremeFilter(false);

        /// <summary>
        /// True to show only the rows holding a column's maximum or minimum.
        /// </summary>
        public bool ExtremesOnly { get; }

        public ExtremeFilterBuilder ToBuilder()
        {
            return new ExtremeFilterBuilder(this);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(ExtremesOnly);
        }

        public static ExtremeFilter Read(BinaryReader stream)
        {
            ReadFile.CheckVersion(stream, "ExtremeFilter", Version);
            return new ExtremeFilter(stream.ReadBoolean());
        }

        public override bool Equals(object obj)
        {
            return obj is ExtremeFilter other && other.ExtremesOnly == ExtremesOnly;
        }

        public override int GetHashCode()
        {
            return ExtremesOnly.GetHashCode();
        }

        public override string ToString()
        {
            return ExtremesOnly ? "Extremes Only" : "All Rows";
        }
    }
}
