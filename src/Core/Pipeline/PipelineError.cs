using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// Why a pipeline task failed: a one-line heading and the lines of detail under it.
    /// </summary>
    public class PipelineError
    {
        public PipelineError(string heading, IEnumerable<string> details = null)
        {
            Heading = heading;
            Details = details?.ToImmutableList() ?? ImmutableList<string>.Empty;
        }

        public string Heading { get; }

        public IReadOnlyList<string> Details { get; }

        public override string ToString() => Details.Count == 0 ? Heading : Heading + System.Environment.NewLine + string.Join(System.Environment.NewLine, Details);
    }
}
