// Stand-in for the outside DXF library, written from its callers and the public DXF format: an LWPOLYLINE entity,
// vertices in object coordinates at one elevation (group 38), closed when flag 1 of group 70 is set, arcs between
// vertices from their bulges (group 42). Drawn as one path; widths are not drawn.
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfLwPolyline : DxfEntity {
        private bool mClosed;
        private double mElevation;

        public List<Vertex> Vertices { get; } = new List<Vertex>();

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            List<Point3D> points = PolylinePoints(Vertices.Select(v => v.Position).ToList(), Vertices.Select(v => v.Bulge).ToList(), mClosed, mElevation, drawContext.Config);
            DrawPath(drawContext, graphicsFactory, ToPath(ObjectToOutput(drawContext), points, mClosed));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            mClosed = (record.Int(70) & 1) != 0;
            mElevation = record.Double(38);
            // Each group 10 starts a vertex; the groups 20 and 42 after it belong to it.
            foreach (KeyValuePair<int, string> group in record.Groups) {
                if (group.Key == 10) {
                    Vertices.Add(new Vertex { Position = new Point2D(DxfRecord.Number(group.Value), 0) });
                } else if (Vertices.Count > 0 && group.Key == 20) {
                    Vertex last = Vertices[Vertices.Count - 1];
                    last.Position = new Point2D(last.X, DxfRecord.Number(group.Value));
                } else if (Vertices.Count > 0 && group.Key == 42) {
                    Vertices[Vertices.Count - 1].Bulge = DxfRecord.Number(group.Value);
                }
            }
        }

        public class Vertex {
            public Point2D Position { get; internal set; }
            public double X => Position.X;
            public double Y => Position.Y;
            internal double Bulge { get; set; }
        }
    }
}
