// Stand-in for the outside DXF library, written from its callers and the public DXF format: a 3D POLYLINE entity
// (flag 8 of group 70) with its VERTEX records in world coordinates, closed when flag 1 is set. Drawn as one path.
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfPolyline3D : DxfEntity {
        public List<DxfVertex3D> Vertices { get; } = new List<DxfVertex3D>();

        public bool Closed { get; set; }

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            DrawPath(drawContext, graphicsFactory, ToPath(drawContext.Transform, Vertices.Select(v => v.Position), Closed));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            Closed = (record.Int(70) & 1) != 0;
        }

        /// <summary>
        /// Adds a VERTEX record, unless flag 16 of its group 70 marks it as a spline frame control point.
        /// </summary>
        internal void ReadVertex(DxfRecord record) {
            if ((record.Int(70) & 16) == 0) {
                Point3D p = record.Point(10);
                Vertices.Add(new DxfVertex3D(p.X, p.Y, p.Z));
            }
        }

        /// <summary>
        /// A POLYLINE record (flag 8, and 1 when closed; group 66 says vertices follow), a VERTEX record for each
        /// vertex (flag 32: a 3D polyline vertex) and a SEQEND record.
        /// </summary>
        internal override void Write(DxfGroupWriter writer) {
            writer.Start("POLYLINE", Layer);
            writer.Write(66, 1);
            writer.Write(10, new Point3D(0, 0, 0));
            writer.Write(70, Closed ? 9 : 8);
            foreach (DxfVertex3D vertex in Vertices) {
                writer.Start("VERTEX", Layer);
                writer.Write(10, vertex.Position);
                writer.Write(70, 32);
            }
            writer.Start("SEQEND", Layer);
        }
    }
}
