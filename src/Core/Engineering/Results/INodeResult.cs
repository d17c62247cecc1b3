namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results of one node in one result case, as the summaries read them.
    /// </summary>
    public interface INodeResult
    {
        /// <summary>The node's name.</summary>
        string NodeName { get; }

        /// <summary>Global displacement (translation or rotation) of the node.</summary>
        double Displacement(GlobalDOF dof);

        /// <summary>Global support reaction of the node; zero where it is free.</summary>
        double Reaction(GlobalDOF dof);
    }
}
