namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results of one member in one result case, as the summaries and the offset inspector
    /// read them.
    /// </summary>
    public interface IMemberResult
    {
        /// <summary>The member's name.</summary>
        string MemberName { get; }

        /// <summary>The member's length.</summary>
        double Length { get; }

        /// <summary>The values at the result stations along the member.</summary>
        LineResult Core { get; }

        /// <summary>Internal force at a distance from the member start.</summary>
        double ValueAtOffset(MemberForce force, double offset);

        /// <summary>Displacement at a distance from the member start.</summary>
        double ValueAtOffset(MemberDisplacement displacement, double offset);
    }
}
