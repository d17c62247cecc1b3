// Stand-in for the outside DXF library, written from its callers: a block definition read from the BLOCKS section,
// drawn by the inserts that name it.
using System.Collections.Generic;
using WW.Cad.Model.Entities;
using WW.Math;

namespace WW.Cad.Model {
    internal sealed class DxfBlock {
        internal DxfBlock(Point3D basePoint) {
            BasePoint = basePoint;
        }

        internal Point3D BasePoint { get; }

        internal List<DxfEntity> Entities { get; } = new List<DxfEntity>();
    }
}
