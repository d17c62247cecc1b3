// Stand-in for the outside DXF library, written from its callers and the public DXF format: a CIRCLE entity (centre
// in object coordinates), drawn as a closed shape of GraphicsConfig.NoOfArcLineSegments segments.
using System.Collections.Generic;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfCircle : DxfEntity {
        public Point3D Center { get; set; }
        public double Radius { get; set; }

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            var points = new List<Point3D>();
            int steps = drawContext.Config.SegmentsFor(2 * System.Math.PI);
            AddArcPoints(points, Center, Radius, 0, 2 * System.Math.PI, steps, 0, steps - 1);
            DrawShape(drawContext, graphicsFactory, ToPath(ObjectToOutput(drawContext), points, true));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            Center = record.Point(10);
            Radius = record.Double(40);
        }

        internal override void Write(DxfGroupWriter writer) {
            writer.Start("CIRCLE", Layer);
            writer.Write(10, Center);
            writer.Write(40, Radius);
        }
    }
}
