namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The result of one spring in one result case, as the summaries read it.
    /// </summary>
    public interface ISpringResult
    {
        /// <summary>The spring's name.</summary>
        string Name { get; }

        /// <summary>The spring force (a moment for a rotational spring) along its direction.</summary>
        double LocalForce { get; }

        /// <summary>True for a rotational spring, whose force is a moment.</summary>
        bool IsRotational { get; }
    }
}
