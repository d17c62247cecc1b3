using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// The elements of a generated mesh. It is filled by the mesher and then frozen, after which
    /// it cannot change, so a drawing thread may read it.
    /// </summary>
    public class MeshElementSet
    {
        private readonly List<MeshElement> mElements = new List<MeshElement>();

        public IReadOnlyList<MeshElement> Elements => mElements;

        public bool IsFrozen { get; private set; }

        public void Add(MeshElement element)
        {
            Debugging.AssertCondition(!IsFrozen, "a frozen mesh cannot change");
            mElements.Add(element);
        }

        public void Freeze()
        {
            IsFrozen = true;
        }
    }
}
