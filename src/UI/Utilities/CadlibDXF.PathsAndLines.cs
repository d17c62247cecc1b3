/*
 * Reads a DXF file and turns its entities into the program's own geometry: closed outlines become
 * polygons and line work becomes 3D line segments. Both readers return an empty list when
 * ReadModel gives no model, and curved entities are flattened with the fixed segment count set by
 * CreateConfig.
 */
namespace IXRARIX.UI.Utilities {
    using System.Collections.Generic;
    using WW.Cad.Drawing;
    using WW.Cad.Model;
    using WW.Cad.Model.Entities;
    using WW.Drawing;
    using WW.Math;
    using WW.Math.Geometry;
    using Point3D = IXRARIX.Core.Geometry.Point3D;
    using Line3D = IXRARIX.Core.Geometry.Line3D;
    using Polygon3D = IXRARIX.Core.Geometry.Polygon3D;

    public partial class CadlibDXF {
        /// <summary>
        /// The closed paths of the drawing (closed polylines, circles, ellipses), arcs drawn with
        /// ten segments, each as a polygon.
        /// </summary>
        private List<Polygon3D> GetClosedLines(string fileName) {
            List<Polygon3D> list = new List<Polygon3D>();
            DxfModel model = ReadModel(fileName);
            if (model != null) {
                CoordinatesCollector collector = new CoordinatesCollector();
                // Drawing model space as a wireframe through the collector flattens each entity
                // into polylines, with arcs and splines cut into ten segments.
                model.Draw(new DrawContext.Wireframe.ModelSpace(model, CreateConfig(10), Matrix4D.Identity), collector);
                foreach (Polyline4D p1 in collector.Lines.Values) {
                    // Only closed polylines with at least three points become polygons, and the
                    // converted polygon is checked again for at least three corners.
                    if (p1.Closed && p1.Count > 2) {
                        Polygon3D polygon = GetPolygon(p1);
                        if (polygon.CornerCount > 2) {
                            list.Add(polygon);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The drawing's LINE entities; unless only those isolated lines are wanted, also the
        /// segments every other entity is drawn with (arcs and circles with ten).
        /// </summary>
        private static List<Line3D> GetLines(string fileName, bool onlyIsolated) {
            List<Line3D> list = new List<Line3D>();
            DxfModel model = ReadModel(fileName);
            if (model != null) {
                foreach (DxfEntity ent in model.Entities) {
                    // LINE entities keep their exact end points, Z included.
                    if (ent is DxfLine line) {
                        list.Add(new Line3D(new Point3D(line.Start.X, line.Start.Y, line.Start.Z), new Point3D(line.End.X, line.End.Y, line.End.Z)));
                    } else if (!onlyIsolated) {
                        // Every other entity is split into segments by the overload, with arcs cut
                        // into ten.
                        GetLines(ent, 10, out List<Line3D> lines);
                        list.AddRange(lines);
                    }
                }
            }
            return list;
        }

        private static GraphicsConfig CreateConfig(int segmentCount) {
            GraphicsConfig config = new GraphicsConfig(false, ArgbColors.Black);
            // Setting the minimum to the same count fixes the number of arc segments; the count
            // must fit in a short.
            config.NoOfArcLineSegments = (short)segmentCount;
            config.NoOfArcLineSegmentsMinimum = (short)segmentCount;
            config.NoOfSplineLineSegments = (short)segmentCount;
            config.ShapeFlattenEpsilon = -.001;
            return config;
        }
    }
}
