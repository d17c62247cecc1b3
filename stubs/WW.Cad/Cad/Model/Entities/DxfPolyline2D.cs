// Stand-in for the outside DXF library, written from its callers and the public DXF format: a 2D POLYLINE entity
// with its VERTEX records, in object coordinates at the elevation of its group 30, closed when flag 1 of group 70
// is set. Drawn as one path, arcs from the vertex bulges; widths and curve fitting are not drawn.
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfPolyline2D : DxfEntity {
        private bool mClosed;
        private double mElevation;

        internal DxfPolyline2D() { }

        public List<DxfVertex2D> Vertices { get; } = new List<DxfVertex2D>();

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            List<Point3D> points = PolylinePoints(Vertices.Select(v => v.Position).ToList(), Vertices.Select(v => v.Bulge).ToList(), mClosed, mElevation, drawContext.Config);
            DrawPath(drawContext, graphicsFactory, ToPath(ObjectToOutput(drawContext), points, mClosed));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            mClosed = (record.Int(70) & 1) != 0;
            mElevation = record.Double(30);
        }

        /// <summary>
        /// Adds a VERTEX record, unless flag 16 of its group 70 marks it as a spline frame control point.
        /// </summary>
        internal void ReadVertex(DxfRecord record) {
            if ((record.Int(70) & 16) == 0) {
                Vertices.Add(new DxfVertex2D(new Point2D(record.Double(10), record.Double(20)), record.Double(42)));
            }
        }
    }
}
