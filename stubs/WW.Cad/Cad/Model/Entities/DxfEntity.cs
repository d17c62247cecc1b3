// Stand-in for the outside DXF library, written from its callers and the public DXF format: the base of the drawing
// entities. Each entity reads its own DXF groups, draws itself for a graphics factory and, where the callers create
// it, writes itself. Planar entities keep their points in the object coordinate system of their extrusion direction
// (groups 210, 220, 230).
using System;
using System.Collections.Generic;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Cad.Model.Entities {
    public abstract class DxfEntity {
        public DxfLayer Layer { get; set; }

        /// <summary>
        /// The kind of entity in words: "Line", "Circle", "LwPolyline", "3DFace", ...
        /// </summary>
        public string EntityType => GetType().Name.Substring("Dxf".Length);

        internal Vector3D Normal { get; private set; } = new Vector3D(0, 0, 1);

        public abstract void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory);

        internal virtual void Read(DxfRecord record) {
            Normal = new Vector3D(record.Double(210), record.Double(220), record.Double(230, 1.0));
        }

        internal virtual void Write(DxfGroupWriter writer) {
            throw new NotSupportedException(EntityType + " entities are not written by this stand-in.");
        }

        /// <summary>
        /// From this entity's object coordinates to the output of the drawing pass.
        /// </summary>
        internal Matrix4D ObjectToOutput(DrawContext.Wireframe drawContext) {
            return Matrix4D.Multiply(drawContext.Transform, Matrix4D.ObjectToWorld(Normal));
        }

        internal static Polyline4D ToPath(Matrix4D transform, IEnumerable<Point3D> points, bool closed) {
            var path = new Polyline4D { Closed = closed };
            foreach (Point3D p in points) {
                path.Add(new Vector4D(transform.Transform(p)));
            }
            return path;
        }

        internal void DrawPath(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory, Polyline4D path) {
            graphicsFactory.CreatePath(this, drawContext, drawContext.Config.Color, false, new List<Polyline4D> { path }, false, false);
        }

        internal void DrawShape(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory, Polyline4D path) {
            graphicsFactory.CreateShape(this, drawContext, drawContext.Config.Color, false, new FlattenedShape4D(path));
        }

        /// <summary>
        /// Adds the points at steps first..last of an arc divided into the given number of steps.
        /// </summary>
        internal static void AddArcPoints(List<Point3D> points, Point3D center, double radius, double start, double sweep, int steps, int first, int last) {
            for (int i = first; i <= last; i++) {
                double angle = start + sweep * i / steps;
                points.Add(new Point3D(center.X + radius * System.Math.Cos(angle), center.Y + radius * System.Math.Sin(angle), center.Z));
            }
        }

        /// <summary>
        /// The points of a 2D polyline in its object coordinates, at the given elevation. A vertex with a bulge (the
        /// tangent of a quarter of the included angle, positive counterclockwise) starts an arc to the next vertex,
        /// whose inner points follow it.
        /// </summary>
        internal static List<Point3D> PolylinePoints(IList<Point2D> positions, IList<double> bulges, bool closed, double elevation, GraphicsConfig config) {
            var points = new List<Point3D>();
            for (int i = 0; i < positions.Count; i++) {
                Point2D a = positions[i];
                points.Add(new Point3D(a, elevation));
                Point2D b = positions[(i + 1) % positions.Count];
                double chord = System.Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                if (bulges[i] == 0 || (!closed && i == positions.Count - 1) || chord == 0) {
                    continue;
                }
                // The centre lies off the chord's midpoint, to the left of a->b for a positive included angle below
                // a half turn.
                double angle = 4 * System.Math.Atan(bulges[i]);
                double offset = chord / 2 / System.Math.Tan(angle / 2);
                var center = new Point3D((a.X + b.X) / 2 - offset * (b.Y - a.Y) / chord, (a.Y + b.Y) / 2 + offset * (b.X - a.X) / chord, elevation);
                double radius = System.Math.Sqrt((a.X - center.X) * (a.X - center.X) + (a.Y - center.Y) * (a.Y - center.Y));
                int steps = config.SegmentsFor(angle);
                AddArcPoints(points, center, radius, System.Math.Atan2(a.Y - center.Y, a.X - center.X), angle, steps, 1, steps - 1);
            }
            return points;
        }
    }
}
