/*
 * An identified, enumerable vertex collection, set through SetBoundary, that also exposes an
 * outside boundary polygon.
 */
using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    public interface IVertexBoundary: IID, IEnumerable<Vertex>
    {
        bool CanHaveSides { get; }

        IPolygon3D OutsideBoundary { get; }

        void SetBoundary(IEnumerable<Vertex> verts);
    }
}
