namespace IXRARIX.Data
{
    /// <summary>
    /// A member's depth taper as the member sees it: the fractions and depths stored in the
    /// <see cref="Taper"/>, with lengths worked out from the member's length and the starting
    /// depth from its section.
    /// </summary>
    public interface IReadOnlyTaper
    {
        Taper.TaperType DepthTaper { get; }

        /// <summary>
        /// The depth of the section, where the taper starts.
        /// </summary>
        double StartingDepth { get; }

        /// <summary>
        /// The depth where the depth variation ends.
        /// </summary>
        double TaperDepth { get; }

        double StartFraction { get; }

        double EndFraction { get; }

        double StartLength { get; }

        double EndLength { get; }

        bool SwapEnds { get; }
    }
}
