// Stand-in for the outside DXF library, written from its callers and the public DXF format: a SOLID entity, four
// corners in object coordinates in zigzag order (the fourth opposite the first, the third repeated for a triangle),
// and a thickness (group 39). Drawn as one closed figure, corners in ring order 1, 2, 4, 3.
using System.Collections.Generic;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Cad.Model.Entities {
    public class DxfSolid : DxfEntity {
        public List<Point3D> Points { get; } = new List<Point3D>();

        public double Thickness { get; set; }

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            Polyline4D path = ToPath(ObjectToOutput(drawContext), new[] { Points[0], Points[1], Points[3], Points[2] }, true);
            graphicsFactory.CreatePathAsOne(this, drawContext, drawContext.Config.Color, false, new List<Polyline4D> { path }, drawContext.Config.Fill, false);
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            Thickness = record.Double(39);
            for (int code = 10; code <= 13; code++) {
                Points.Add(record.Point(code));
            }
        }

        internal override void Write(DxfGroupWriter writer) {
            writer.Start("SOLID", Layer);
            for (int i = 0; i < 4; i++) {
                writer.Write(10 + i, Points[i]);
            }
            writer.Write(39, Thickness);
        }
    }
}
