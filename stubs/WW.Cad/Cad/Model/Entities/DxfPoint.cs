// Stand-in for the outside DXF library, written from its callers and the public DXF format: a POINT entity, drawn
// as a dot.
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfPoint : DxfEntity {
        public DxfPoint(double x, double y, double z) {
            Position = new Point3D(x, y, z);
        }

        public Point3D Position { get; private set; }

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            graphicsFactory.CreateDot(this, drawContext, drawContext.Config.Color, false, new Vector4D(drawContext.Transform.Transform(Position)));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            Position = record.Point(10);
        }

        internal override void Write(DxfGroupWriter writer) {
            writer.Start("POINT", Layer);
            writer.Write(10, Position);
        }
    }
}
