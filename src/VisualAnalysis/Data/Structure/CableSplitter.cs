using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Cables to split into equal parts; each part keeps its share of the unstressed length.
    /// </summary>
    public class CableSplitter
    {
        public CableSplitter(IEnumerable<Cable> cables, int parts)
        {
            Cables = new List<Cable>(cables);
            Parts = parts;
        }

        public IReadOnlyList<Cable> Cables { get; }

        public int Parts { get; }

        public string IsValid() => Cables.Count == 0 ? "Select the cables to split." : Parts < 2 ? "Please specify at least two parts." : null;
    }
}
