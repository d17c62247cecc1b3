using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// One element of a generated mesh: its 3 (triangle) or 4 (quadrilateral) corner points and
    /// the ID of the object (area) it was generated from.
    /// </summary>
    public class MeshElement
    {
        public MeshElement(IEnumerable<IPoint3D> cornerPoints, int ownerID)
        {
            CornerPoints = cornerPoints.ToList();
            OwnerID = ownerID;
        }

        public IReadOnlyList<IPoint3D> CornerPoints { get; }

        public int OwnerID { get; }
    }
}
