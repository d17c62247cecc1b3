using System.Collections.Generic;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// What a design group's optimization searches: the sections it tries, in order.
    /// </summary>
    public interface ISectionSearchParameters
    {
        /// <summary>
        /// The sections to try, lightest first.
        /// </summary>
        IReadOnlyList<ISection> Candidates();

        /// <summary>
        /// What is searched, for the user, such as "AISC\Wide Flange".
        /// </summary>
        string Description { get; }
    }
}
