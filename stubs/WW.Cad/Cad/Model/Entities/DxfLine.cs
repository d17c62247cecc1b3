// Stand-in for the outside DXF library, written from its callers and the public DXF format: a LINE entity, drawn
// as a line.
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfLine : DxfEntity {
        public DxfLine(Point3D start, Point3D end) {
            Start = start;
            End = end;
        }

        public Point3D Start { get; private set; }
        public Point3D End { get; private set; }

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            graphicsFactory.CreateLine(this, drawContext, drawContext.Config.Color, false,
                new Vector4D(drawContext.Transform.Transform(Start)), new Vector4D(drawContext.Transform.Transform(End)));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            Start = record.Point(10);
            End = record.Point(11);
        }

        internal override void Write(DxfGroupWriter writer) {
            writer.Start("LINE", Layer);
            writer.Write(10, Start);
            writer.Write(11, End);
        }
    }
}
