// Stand-in for the outside DXF library, written from its callers and the public DXF format: an ARC entity, running
// counterclockwise from StartAngle to EndAngle (radians; the file holds degrees), drawn as an open shape with its
// share of GraphicsConfig.NoOfArcLineSegments.
using System.Collections.Generic;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfArc : DxfEntity {
        internal Point3D Center { get; private set; }
        internal double Radius { get; private set; }
        public double StartAngle { get; private set; }
        public double EndAngle { get; private set; }

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            double sweep = EndAngle - StartAngle;
            if (sweep <= 0) {
                sweep += 2 * System.Math.PI;
            }
            var points = new List<Point3D>();
            int steps = drawContext.Config.SegmentsFor(sweep);
            AddArcPoints(points, Center, Radius, StartAngle, sweep, steps, 0, steps);
            DrawShape(drawContext, graphicsFactory, ToPath(ObjectToOutput(drawContext), points, false));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            Center = record.Point(10);
            Radius = record.Double(40);
            StartAngle = record.Double(50) * System.Math.PI / 180;
            EndAngle = record.Double(51) * System.Math.PI / 180;
        }
    }
}
