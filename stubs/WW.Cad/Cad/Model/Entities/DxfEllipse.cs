// Stand-in for the outside DXF library, written from its callers and the public DXF format: an ELLIPSE entity in
// world coordinates. MajorAxisEndPoint is the end of the major axis relative to the centre (group 11), the minor
// axis is the extrusion direction crossed with it, times the axis ratio (group 40). Drawn between the start and end
// parameters (groups 41, 42) as a shape with its share of GraphicsConfig.NoOfArcLineSegments.
using System.Collections.Generic;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfEllipse : DxfEntity {
        private double mRatio;
        private double mStart;
        private double mEnd;

        public Point3D Center { get; private set; }
        public Vector3D MajorAxisEndPoint { get; private set; }

        public Vector3D MinorAxisEndPoint {
            get {
                Vector3D minor = Vector3D.Cross(Normal.Normalized(), MajorAxisEndPoint);
                return new Vector3D(minor.X * mRatio, minor.Y * mRatio, minor.Z * mRatio);
            }
        }

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            double sweep = mEnd - mStart;
            if (sweep <= 0) {
                sweep += 2 * System.Math.PI;
            }
            bool closed = System.Math.Abs(sweep - 2 * System.Math.PI) < 1e-9;
            int steps = drawContext.Config.SegmentsFor(sweep);
            Vector3D a = MajorAxisEndPoint;
            Vector3D b = MinorAxisEndPoint;
            var points = new List<Point3D>();
            for (int i = 0; i <= (closed ? steps - 1 : steps); i++) {
                double t = mStart + sweep * i / steps;
                double c = System.Math.Cos(t);
                double s = System.Math.Sin(t);
                points.Add(new Point3D(Center.X + a.X * c + b.X * s, Center.Y + a.Y * c + b.Y * s, Center.Z + a.Z * c + b.Z * s));
            }
            DrawShape(drawContext, graphicsFactory, ToPath(drawContext.Transform, points, closed));
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            Center = record.Point(10);
            Point3D major = record.Point(11);
            MajorAxisEndPoint = new Vector3D(major.X, major.Y, major.Z);
            mRatio = record.Double(40, 1.0);
            mStart = record.Double(41);
            mEnd = record.Double(42, 2 * System.Math.PI);
        }
    }
}
