/*
 * Exposes a polygon only through how many corners it has and a read-only list of their points.
 */
using System.Collections.Generic;

namespace IXRARIX.Core.Interfaces
{
    public interface IPolygon3D
    {
        int CornerCount { get; }

        IReadOnlyList<IPoint3D> CornerPoints { get; }
    }
}
