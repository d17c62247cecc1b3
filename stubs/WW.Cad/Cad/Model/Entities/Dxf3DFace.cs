// Stand-in for the outside DXF library, written from its callers and the public DXF format: a 3DFACE entity, four
// corners in world coordinates in ring order (the fourth equal to the third for a triangle). Drawn as one closed
// figure.
using System.Collections.Generic;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Cad.Model.Entities {
    public class Dxf3DFace : DxfEntity {
        public List<Point3D> Points { get; } = new List<Point3D>();

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            Polyline4D path = ToPath(drawContext.Transform, Points, true);
            graphicsFactory.CreatePathAsOne(this, drawContext, drawContext.Config.Color, false, new List<Polyline4D> { path }, drawContext.Config.Fill, false);
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            for (int code = 10; code <= 13; code++) {
                Points.Add(record.Point(code));
            }
        }
    }
}
