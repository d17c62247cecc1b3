using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What the model check found: messages (errors and warnings) and the fixes it proposes —
    /// objects to remove, node supports to change, plates to split and stray vertices — which
    /// FixCheckModelErrors applies.
    /// </summary>
    public class ModelCheckInformation
    {
        public ModelCheckInformation(IEnumerable<string> errorMessages, IEnumerable<string> warningMessages,
            IEnumerable<Tuple<int, Type>> deleted, IEnumerable<Tuple<int, SupportCondition>> modified,
            IEnumerable<int> split, int strayVertices)
        {
            ErrorMessages = errorMessages?.ToList() ?? new List<string>();
            WarningMessages = warningMessages?.ToList() ?? new List<string>();
            Deleted = deleted?.ToList() ?? new List<Tuple<int, Type>>();
            Modified = modified?.ToList() ?? new List<Tuple<int, SupportCondition>>();
            Split = split?.ToList() ?? new List<int>();
            StrayVertices = strayVertices;
        }

        public IReadOnlyList<string> ErrorMessages { get; }

        public IReadOnlyList<string> WarningMessages { get; }

        public bool HasMessages => ErrorMessages.Count > 0 || WarningMessages.Count > 0;

        /// <summary>
        /// Objects that should be removed: the object's ID and its type (Node, Member, or the load
        /// types LoadOnMember and LoadOnPlate).
        /// </summary>
        public IReadOnlyList<Tuple<int, Type>> Deleted { get; }

        /// <summary>
        /// Nodes whose support should change: the node's ID and the support it should get.
        /// </summary>
        public IReadOnlyList<Tuple<int, SupportCondition>> Modified { get; }

        /// <summary>
        /// IDs of the quadrilateral plates that should be split into two triangles.
        /// </summary>
        public IReadOnlyList<int> Split { get; }

        /// <summary>
        /// The number of vertices used by no area.
        /// </summary>
        public int StrayVertices { get; }

        /// <summary>
        /// True when the check proposes a fix.
        /// </summary>
        public bool NeedsFixing => Deleted.Count > 0 || Modified.Count > 0 || Split.Count > 0 || StrayVertices > 0;
    }
}
