/*
 * Reads DXF or DWG drawings into the application's polygon, line and point types, and writes those
 * types back out as DXF or DWG entities. Reading loads a DxfModel through ReadModel and then draws
 * it in wireframe into a custom graphics factory: PolygonCollector for whole files and
 * CoordinatesCollector for single entities. Because of this, arcs and splines arrive already
 * flattened into straight segments, with the segment count set through GraphicsConfig.
 * PolygonCollector keeps multi-vertex paths as polygons and chains loose two-point segments into
 * closed outlines, and the public readers then multiply every result by the caller's scale.
 * Writing builds a fresh DxfModel, adds each list of geometry on a named layer with spaces
 * stripped, picks the DWG or DXF writer from the file extension, and reports the outcome in a
 * message box.
 */
namespace IXRARIX.UI.Utilities {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Core.Geometry;
    using Core.Interfaces;
    using Core.Utility;
    using WW.Cad.Drawing;
    using WW.Cad.IO;
    using WW.Cad.Model;
    using WW.Cad.Model.Entities;
    using WW.Cad.Model.Tables;
    using WW.Math.Geometry;
    using WW.Math;
    using WW.Drawing;
    using Point3D = IXRARIX.Core.Geometry.Point3D;
    using Line3D = IXRARIX.Core.Geometry.Line3D;
    using Polygon3D = IXRARIX.Core.Geometry.Polygon3D;

    public partial class CadlibDXF : DXFSupport {
        /// <summary>
        /// Returns null, not an empty list, in three cases: the file yields no polygons, ReadModel
        /// fails (GetPolygons then returns an empty list), or any step throws. A thrown exception
        /// is logged, not rethrown. segmentCount sets how many straight pieces each arc or spline
        /// is flattened into before polygons are formed.
        /// </summary>
        public override List<Polygon3D> ReadCADFilePolygons(string fileName, double scale, int segmentCount) {
            List<Polygon3D> finalPolygons = null;
            try {
                List<Polygon3D> polygons = GetPolygons(fileName, segmentCount);
                if (polygons != null && polygons.Count() != 0) {
                    // FindHoles replaces finalPolygons, so the initial null survives only when
                    // nothing was read. Its outputs are the outline polygons and the holes as
                    // separate lists.
                    FindHoles(polygons, out List<Polygon3D> holes, out finalPolygons);
                    // Polygons in finalPolygons are forced to counterclockwise order and those in
                    // holes to clockwise order. Callers can then tell the two groups apart by
                    // winding alone.
                    foreach (Polygon3D polyA in finalPolygons) { if (polyA.HasClockwiseOrdering) { polyA.ReverseCorners(); } }
                    foreach (Polygon3D polyB in holes) { if (!polyB.HasClockwiseOrdering) { polyB.ReverseCorners(); } }
                    // Appending keeps all outlines first and all holes after them, each group in
                    // the order FindHoles produced it.
                    finalPolygons.AddRange(holes);
                    // Scaling happens last, after winding is fixed and the groups are merged,
                    // through the Polygon3D * operator applied to each polygon.
                    finalPolygons = finalPolygons.Select(b => b * scale).ToList();
                }
            } catch (Exception e) {
                // A failure discards any partial list, so callers see null rather than half the
                // polygons. The message goes to the log and is not shown to the user.
                finalPolygons = null;
                string error = "ReadCADFilePolygons Failed";
                if (e != null) {
                    error += ": " + e.Message;
                }
                Log.Error(error);
            }
            return finalPolygons;
        }

        /// <summary>
        /// Multiplies every closed polyline from GetClosedLines by scale, keeping their order.
        /// </summary>
        public override List<Polygon3D> ReadCADClosedPolylines(string fileName, double scale) {
            return GetClosedLines(fileName).Select(l => l * scale).ToList();
        }

        /// <summary>
        /// onlyIsolated is passed straight to GetLines. This method only applies the scale factor
        /// to each returned line.
        /// </summary>
        public override List<Line3D> ReadCADFileLines(string fileName, bool onlyIsolated, double scale) {
            return GetLines(fileName, onlyIsolated).Select(l => l * scale).ToList();
        }

        /// <summary>
        /// GetPoints returns an empty list when the file cannot be read, so this returns an empty
        /// list rather than null in that case.
        /// </summary>
        public override List<Point3D> ReadCADFilePoints(string fileName, double scale) {
            return GetPoints(fileName).Select(p => p * scale).ToList();
        }

        /// <summary>
        /// Turns one flattened polyline into a polygon, dropping any vertex that lies at zero
        /// distance from the previously kept one. priorPt starts at the last vertex, so a closing
        /// vertex that repeats the start is not added twice. Example: (0,0),(1,0),(1,1),(0,0) gives
        /// corners (1,0),(1,1),(0,0), because the first (0,0) matches the seeded last point. The
        /// flag passed to AddCorner is true for any vertex equal to the final vertex.
        /// </summary>
        private Polygon3D GetPolygon(Polyline4D p1) {
            Polygon3D polygon = new Polygon3D();
            Point3D priorPt = new Point3D(p1.Last().X, p1.Last().Y, p1.Last().Z);
            foreach (Vector4D v in p1) {
                bool is_last_one = v == p1.Last();
                Point3D currPt = new Point3D(v.X, v.Y, v.Z);
                if (!DoubleUtility.IsZero(currPt.DistanceSquaredTo(priorPt))) {
                    polygon.AddCorner(currPt, is_last_one);
                    priorPt = currPt;
                }
            }
            return polygon;
        }

        /// <summary>
        /// Turns a flattened polyline into segments between consecutive distinct points. Because
        /// priorPt is seeded with the last vertex, the first segment runs from the last point back
        /// to the first. Example: A, B, C gives C→A, A→B, B→C, so the wraparound segment is
        /// included. If the first and last vertices coincide, that wrap segment is skipped as zero
        /// length. Unlike GetPolygon, priorPt moves on even when a point is skipped.
        /// </summary>
        private List<Line3D> GetArc(Polyline4D p1) {
            List<Line3D> lines = new List<Line3D>();
            Point3D priorPt = new Point3D(p1.Last().X, p1.Last().Y, p1.Last().Z);
            foreach (Vector4D v in p1) {
                Point3D currPt = new Point3D(v.X, v.Y, v.Z);
                if (!DoubleUtility.IsZero(currPt.DistanceSquaredTo(priorPt))) {
                    lines.Add(new Line3D(priorPt, currPt));
                }
                priorPt = currPt;
            }
            return lines;
        }

        /// <summary>
        /// Writes polygons to a .DWG or .DXF file as polylines.
        /// </summary>
        public override void WriteCADFile(string fileName, List<IPolygon3D> polygons, string polygonLayerName,
            List<ILine3D> lines, string lineLayerName,
            List<IPoint3D> points, string pointLayerName) {
            // The cast from 12 selects the DxfVersion value the new empty model is created with.
            var model = new DxfModel((WW.Cad.Model.DxfVersion)12);  // initialize the model to be empty. "DxfModel is in WW.CAD.Model namespace"

            // Each writer returns without touching the model when its list is empty, so layers are
            // created in the order points, polygons, lines. A null list throws here, outside the
            // try block below, so that error reaches the caller instead of a message box.
            WritePoints(model, points, pointLayerName);
            WritePolygons(model, polygons, polygonLayerName);
            WriteLines(model, lines, lineLayerName);

            //write out the dxf or dwg file
            string extension = Path.GetExtension(fileName);
            // Only a .dwg extension, in any letter case, selects the DWG writer. Every other
            // extension, including none, is written with DxfWriter.
            bool writeDwg = false;
            if (string.Compare(extension, ".dwg", true) == 0) {
                writeDwg = true;
            }
            // Write failures are caught and shown to the user in an error box, so the caller
            // cannot tell success from failure; the method returns normally either way.
            try {
                if (writeDwg) {
                    DwgWriter.Write(fileName, model);
                } else {
                    DxfWriter.Write(fileName, model, false);
                }
                // The dialog caption is the entry assembly's name.
                MessageBoxLink.ShowInfo(extension + " file " + fileName + " was created successfully.", Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name));
            } catch (Exception e) {
                MessageBoxLink.ShowError("Unable to create the " + extension + " file.  " + e.Message, Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name));
            }

        }

        /// <summary>
        /// Adds points to an existing CAD model using the specified layer name.
        /// </summary>
        private void WritePoints(DxfModel model, List<IPoint3D> points, string pointLayerName) {
            // With an empty list nothing is added, not even the layer.
            if (points.Count > 0) {
                // spaces are removed from layer names
                pointLayerName = pointLayerName.Replace(" ", string.Empty);

                DxfLayer layer;
                // find an existing layer by the given name, or cerate a new one
                if (model.Layers.Count(l => l.Name == pointLayerName) > 0) {
                    layer = model.Layers.First(l => l.Name == pointLayerName);
                } else {
                    layer = new DxfLayer(pointLayerName);
                    model.Layers.Add(layer);
                }

                // foreach casts each IPoint3D to the concrete Core Point3D, so an element of any
                // other IPoint3D implementation throws InvalidCastException.
                foreach (Point3D pointData in points) {
                    DxfPoint point = new DxfPoint(pointData.X, pointData.Y, pointData.Z);
                    point.Layer = layer;
                    model.Entities.Add(point);
                }
            }
        }

        /// <summary>
        /// Adds polygons to an existing CAD model using the specified layer name.
        /// </summary>
        private void WritePolygons(DxfModel model, List<IPolygon3D> polygons, string polygonLayerName) {
            // Because onlySolids is false and the test below combines it with &, every polygon
            // takes the closed-polyline branch regardless of its corner count.
            bool onlySolids = false;

            // An empty polygon list adds neither a layer nor entities.
            if (polygons.Count > 0) {
                // spaces are removed from layer names
                polygonLayerName = polygonLayerName.Replace(" ", string.Empty);

                DxfLayer layer;
                // find an existing layer by the given name, or cerate a new one
                if (model.Layers.Count(l => l.Name == polygonLayerName) > 0) {
                    layer = model.Layers.First(l => l.Name == polygonLayerName);
                } else {
                    layer = new DxfLayer(polygonLayerName);
                    model.Layers.Add(layer);
                }

                // As with points, each IPolygon3D must actually be a Core Polygon3D or the foreach
                // cast throws.
                foreach (Polygon3D cornerData in polygons) {
                    if ((cornerData.CornerCount == 3 || cornerData.CornerCount == 4) & onlySolids) {
                        DxfSolid solid = new DxfSolid();
                        solid.Thickness = 1.0d;

                        int verticeIndex = 0;
                        foreach (Point3D point in cornerData.CornerPoints) {
                            verticeIndex++;
                            if (verticeIndex == 4) {
                                solid.Points.Insert(1, new WW.Math.Point3D(point.X, point.Y, point.Z));
                            } else {
                                solid.Points.Add(new WW.Math.Point3D(point.X, point.Y, point.Z));
                            }
                            if (verticeIndex == 3 && cornerData.CornerCount == 3) {
                                solid.Points.Insert(1, new WW.Math.Point3D(point.X, point.Y, point.Z));
                            }
                        }
                        solid.Layer = layer;
                        model.Entities.Add(solid);
                    } else {
                        DxfPolyline3D polyline = new DxfPolyline3D();
                        // The array is sized from CornerCount and filled in CornerPoints order.
                        // Setting Closed rather than repeating the first vertex means a square is
                        // written as four vertices with the closed flag.
                        DxfVertex3D[] vertices = new DxfVertex3D[cornerData.CornerCount];

                        int verticeIndex = -1;
                        foreach (Point3D point in cornerData.CornerPoints) {
                            verticeIndex++;
                            vertices[verticeIndex] = new DxfVertex3D(point.X, point.Y, point.Z);
                        }
                        polyline.Vertices.AddRange(vertices);
                        polyline.Closed = true;
                        polyline.Layer = layer;
                        model.Entities.Add(polyline);
                    }
                }
            }
        }

        /// <summary>
        /// Item1 of each tuple is used as the radius and Item2 as the centre. Layer lookup and
        /// space stripping work exactly as in the other writers.
        /// </summary>
        private void WriteCircles(DxfModel model, List<Tuple<double, IPoint3D>> circles, string polygonLayerName) {
            if (circles.Count > 0) {
                // spaces are removed from layer names
                polygonLayerName = polygonLayerName.Replace(" ", string.Empty);

                DxfLayer layer;
                // find an existing layer by the given name, or cerate a new one
                if (model.Layers.Count(l => l.Name == polygonLayerName) > 0) {
                    layer = model.Layers.First(l => l.Name == polygonLayerName);
                } else {
                    layer = new DxfLayer(polygonLayerName);
                    model.Layers.Add(layer);
                }

                foreach (Tuple<double, IPoint3D> data in circles) {
                    DxfCircle circle = new DxfCircle();
                    circle.Radius = data.Item1;
                    circle.Center = new WW.Math.Point3D(data.Item2.X, data.Item2.Y, data.Item2.Z);
                    circle.Layer = layer;
                    model.Entities.Add(circle);
                }
            }
        }

        /// <summary>
        /// Each ILine3D must be a Core Line3D for the foreach cast. Start and end points are copied
        /// one-to-one into a DXF LINE entity.
        /// </summary>
        private void WriteLines(DxfModel model, List<ILine3D> lines, string lineLayerName) {
            if (lines.Count > 0) {
                // spaces are removed from layer names
                lineLayerName = lineLayerName.Replace(" ", string.Empty);

                DxfLayer layer;
                // find an existing layer by the given name, or cerate a new one
                if (model.Layers.Count(l => l.Name == lineLayerName) > 0) {
                    layer = model.Layers.First(l => l.Name == lineLayerName);
                } else {
                    layer = new DxfLayer(lineLayerName);
                    model.Layers.Add(layer);
                }

                foreach (Line3D lineData in lines) {
                    DxfLine line = new DxfLine(new WW.Math.Point3D(lineData.StartPoint.X, lineData.StartPoint.Y, lineData.StartPoint.Z),
                                               new WW.Math.Point3D(lineData.EndPoint.X, lineData.EndPoint.Y, lineData.EndPoint.Z));
                    line.Layer = layer;
                    model.Entities.Add(line);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the shorter overload, but takes three point lists, two line
        /// lists, polygons and circles. Lists whose layer names match once spaces are removed share
        /// one layer, because each writer looks the layer up before creating it.
        /// </summary>
        public override void WriteCADFile(string fileName, List<IPoint3D> points, string pointLayerName,
                                            List<IPoint3D> points1, string point1LayerName, List<IPoint3D> points2, string point2LayerName,
                                            List<ILine3D> lines, string lineLayerName, List<ILine3D> lines1, string line1LayerName,
                                            List<IPolygon3D> polygons, string polygonLayerName,
                                            List<Tuple<double, IPoint3D>> circles) {
            var model = new DxfModel((WW.Cad.Model.DxfVersion)12);

            WritePoints(model, points, pointLayerName);
            WritePoints(model, points1, point1LayerName);
            WritePoints(model, points2, point2LayerName);

            WriteLines(model, lines, lineLayerName);
            WriteLines(model, lines1, line1LayerName);

            WritePolygons(model, polygons, polygonLayerName);

            // Circles are given polygonLayerName, so they land on the same layer as the polygons;
            // there is no separate circle layer argument.
            WriteCircles(model, circles, polygonLayerName);

            // The extension rule matches the other overload: .dwg in any case gives DWG, anything
            // else gives DXF, and write errors end in an error box.
            bool writeDwg = false;
            string extension = Path.GetExtension(fileName);
            if (string.Compare(extension, ".dwg", true) == 0) {
                writeDwg = true;
            }
            try {
                if (writeDwg) {
                    DwgWriter.Write(fileName, model);
                } else {
                    DxfWriter.Write(fileName, model, false);
                }
                MessageBoxLink.ShowInfo(extension + " file " + fileName + " was created successfully.", Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name));
            } catch (Exception e) {
                MessageBoxLink.ShowError("Unable to create the " + extension + " file.  " + e.Message, Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name));
            }
        }

        #region private methods


        /// <summary>
        /// Builds a polygon from one entity by flattening it with GetLines and taking each
        /// segment's start point as a corner. The end of the last segment is not added, so a closed
        /// outline does not repeat its first corner.
        /// </summary>
        private static void GetPolygon(DxfEntity entity, int segmentCount, out Polygon3D poly) {
            GetLines(entity, segmentCount, out List<Line3D> lines);
            poly = new Polygon3D();
            // Two or fewer segments cannot bound an area, so poly stays an empty Polygon3D rather
            // than null.
            if (lines != null && lines.Count > 2) {
                // ReferenceEquals against lines.Last() marks only the final segment's start point
                // as the last corner.
                foreach (Line3D line in lines) { poly.AddCorner(line.StartPoint, ReferenceEquals(line, lines.Last())); }
            }
        }

        /// <summary>
        /// Flattens a single entity into straight segments. It places the entity alone in a scratch
        /// model, draws it with CoordinatesCollector, then turns each collected polyline into
        /// segments between consecutive points. lines is always a new list, empty when nothing was
        /// drawn.
        /// </summary>
        private static void GetLines(DxfEntity entity, int segmentCount, out List<Line3D> lines) {
            //find the coordinates and save them to objects
            var m = new DxfModel();                 //empty model
            m.Entities.Add(entity);                 //add just the one entity to the model
            var collector = new CoordinatesCollector();  //we'll draw the model, but collect the coordinates rather than drawing with a graphic object.

            // The same segmentCount is applied to arcs, to the arc minimum and to splines, so all
            // curves are split alike.
            var config = new GraphicsConfig(false, ArgbColors.Black);
            config.NoOfArcLineSegments = (short)segmentCount;
            config.NoOfArcLineSegmentsMinimum = (short)segmentCount;
            config.NoOfSplineLineSegments = (short)segmentCount;

            // For an arc, the count is raised in proportion to the missing part of the circle. The
            // angles are treated as radians, with a negative sweep wrapped by adding 2π. A zero
            // sweep leaves the counts unchanged.
            if (entity is DxfArc arc) {
                double arcPoints = arc.EndAngle - arc.StartAngle;
                if (arcPoints < 0) { arcPoints += System.Math.PI * 2.0; }
                if (arcPoints > 0) {
                    // Example: segmentCount 10 and a quarter-circle sweep of π/2 give (10 × 2π) /
                    // (π/2) = 40, truncated to short. A half circle gives 20.
                    config.NoOfArcLineSegments = (short)((segmentCount * (System.Math.PI * 2.0)) / arcPoints);
                    config.NoOfArcLineSegmentsMinimum = (short)((segmentCount * (System.Math.PI * 2.0)) / arcPoints);
                    config.NoOfSplineLineSegments = (short)((segmentCount * (System.Math.PI * 2.0)) / arcPoints);
                }
            }

            config.ShapeFlattenEpsilon = -.001;         //do not eat line segments when they are too short.
            var context = new DrawContext.Wireframe.ModelSpace(m, config, Matrix4D.Identity);

            // Drawing sends the flattened geometry to the collector, which stores it in Lines
            // keyed by the drawn entity.
            m.Draw(context, collector);

            lines = new List<Line3D>();
            // A polyline's Closed flag is not read here, so no segment from its last vertex back
            // to its first is added. priorPt restarts as null for each polyline, so segments never
            // join across polylines.
            foreach (Polyline4D p1 in collector.Lines.Values) {
                WW.Math.Point3D? priorPt = null;
                foreach (Vector4D v in p1) {
                    WW.Math.Point3D pt = (WW.Math.Point3D)v;
                    if (priorPt != null) {
                        Point3D p2 = new Point3D(priorPt.Value.X, priorPt.Value.Y, priorPt.Value.Z);
                        Point3D p3 = new Point3D(pt.X, pt.Y, pt.Z);
                        // 0.005 is a squared distance, so only steps longer than about 0.0707
                        // units become segments. Example: (0,0), (0.01,0), (1,0) gives the single
                        // segment (0,0)→(1,0).
                        if (p2.DistanceSquaredTo(p3) > .005) { //- handle case where some lines have very small lengths
                            Line3D l = new Line3D(p2, p3);
                            lines.Add(l);
                        } else {
                            // Resetting pt keeps the next segment anchored at the last kept point,
                            // so a run of tiny steps merges into one segment instead of leaving a
                            // gap.
                            pt = (WW.Math.Point3D)priorPt;
                        }
                    }
                    priorPt = pt;
                }
            }
        }


        /// <summary>
        /// Reads the file and draws the whole model into a PolygonCollector using the caller's
        /// segment count, then returns the polygons it assembled. The result is an empty list,
        /// never null, when ReadModel fails.
        /// </summary>
        private static List<Polygon3D> GetPolygons(string filename, int segmentCount) {
            List<Polygon3D> list = new List<Polygon3D>();

            DxfModel model = ReadModel(filename);

            if (model != null) {
                GraphicsConfig config = new GraphicsConfig(false, ArgbColors.Black);
                config.NoOfArcLineSegmentsMinimum = (short)segmentCount;
                config.NoOfArcLineSegments = (short)segmentCount;
                config.NoOfSplineLineSegments = (short)segmentCount;
                config.ShapeFlattenEpsilon = -.001;
                PolygonCollector collector = new PolygonCollector();
                var context = new DrawContext.Wireframe.ModelSpace(model, config, Matrix4D.Identity);
                model.Draw(context, collector);

                // 0.01 is the distance within which PolygonCollector treats two points of the same
                // polyline as one.
                list.AddRange(collector.GetPolygons(0.01));
            }

            return list;
        }

        /// <summary>
        /// Lifts a lightweight polyline vertex to z = 0 and maps it through trans, returning the
        /// result in the Core point type.
        /// </summary>
        private static Point3D GetPoint3D(DxfLwPolyline.Vertex v, Matrix4D trans) {
            var point = new WW.Math.Point3D(v.X, v.Y, 0);
            var transf = trans.Transform(point);
            return new Point3D(transf.X, transf.Y, transf.Z);
        }

        /// <summary>
        /// Returns the position of every point entity in the model. The result is an empty list
        /// when the file cannot be read.
        /// </summary>
        private static List<Point3D> GetPoints(string filename) {
            List<Point3D> list = new List<Point3D>();
            DxfModel model = ReadModel(filename);

            if (model != null) {
                GraphicsConfig config = new GraphicsConfig(false, ArgbColors.Black);
                config.NoOfArcLineSegments = 10;
                config.NoOfArcLineSegmentsMinimum = 10;
                config.NoOfSplineLineSegments = 10;
                config.ShapeFlattenEpsilon = -.001;
                PolygonCollector collector = new PolygonCollector();
                var context = new DrawContext.Wireframe.ModelSpace(model, config, Matrix4D.Identity);
                BaseWireframeGraphicsFactory graphicsFactory = new BaseWireframeGraphicsFactory();
                // Takes the context's config and sets the same segment counts and epsilon on it
                // before drawing.
                config = context.Config;
                config.NoOfArcLineSegments = 10;
                config.NoOfArcLineSegmentsMinimum = 10;
                config.NoOfSplineLineSegments = 10;
                config.ShapeFlattenEpsilon = -.001;

                // The drawing output goes to a plain factory and is not kept; the points are taken
                // from the model's entities below.
                model.Draw(context, graphicsFactory);

                // Only DxfPoint entities in the model's own entity collection are returned, at
                // their stored Position. Other entity types, including line and polyline vertices,
                // are ignored.
                foreach (DxfEntity ent in context.Model.Entities) {
                    if (ent is DxfPoint dxfPoint) {
                        Point3D point = new Point3D(dxfPoint.Position.X, dxfPoint.Position.Y, dxfPoint.Position.Z);
                        list.Add(point);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Reads a .DXF or .DWG file into a DxfModel.
        /// </summary>
        private static DxfModel ReadModel(string filename) {
            // Returns null, after logging, when the file does not exist or when reading throws.
            // Callers therefore check for null rather than catching.
            DxfModel model = null;

            // Verify that filename is valid.
            Debugging.CheckCondition((filename != null) && (filename.Length > 2));

            try {
                // Open the dxf or dwg file and read as a DxfModel. We'll set the FileShare parameter to allow reading the same file multiple times. // CAD file parsing isn't actually thread safe.
                if (File.Exists(filename)) {
                    using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                        // The reader is chosen by extension alone: .dwg in any case goes to
                        // DwgReader, anything else to DxfReader. A DWG file with another extension
                        // therefore fails in the DXF reader and ends in the logged catch.
                        if (string.Compare(Path.GetExtension(filename), ".dwg", true) == 0) {
                            model = DwgReader.Read(stream);
                        } else {
                            model = DxfReader.Read(stream);
                        }
                    }
                } else {
                    Log.Error("Tried to open a dxf file that doesn't exist: {0}", filename);
                }
            } catch (Exception e) {
                Log.Error("Failed to create DXF model from file stream. " + ((e != null) ? e.Message : ""));
                model = null;  // Return null.
            }

            return model;
        }

        /// <summary>
        /// Widens minCoordinate and maxCoordinate to cover sample points of one entity. Lines use
        /// their ends; polylines, solids and 3D faces use their vertices; points use their
        /// position; arcs and circles use the start points of a five-segment flattening. Unlisted
        /// entity types add nothing. Bounds only ever grow, so the caller must seed min with large
        /// values and max with small ones.
        /// </summary>
        private void CheckExtremes(DxfEntity ent, ref Point3D minCoordinate, ref Point3D maxCoordinate) {
            List<WW.Math.Point3D> points = new List<WW.Math.Point3D>();
            if (ent is DxfLine) {
                DxfLine ln = (DxfLine)ent;
                points.Add(ln.Start);
                points.Add(ln.End);
            } else if (ent is DxfPolyline2D) {
                foreach (DxfVertex2D v2D in ((DxfPolyline2D)ent).Vertices) {
                    // Vertices of 2D and lightweight polylines are placed at z = 0, whatever else
                    // the entity carries.
                    points.Add(new WW.Math.Point3D(v2D.Position, 0));
                }
            } else if (ent is DxfLwPolyline) {
                foreach (DxfLwPolyline.Vertex v2D in ((DxfLwPolyline)ent).Vertices) {
                    points.Add(new WW.Math.Point3D(v2D.Position, 0));
                }
            } else if (ent is DxfPolyline3D) {
                foreach (DxfVertex3D v3D in ((DxfPolyline3D)ent).Vertices) {
                    points.Add(v3D.Position);
                }
            } else if (ent is DxfPoint) {
                DxfPoint pt = (DxfPoint)ent;
                points.Add(pt.Position);
            } else if (ent is DxfEllipse) {
                DxfEllipse ellipse = (DxfEllipse)ent;
                WW.Math.Point3D center = ellipse.Center;
                points.Add(new WW.Math.Point3D(ellipse.MajorAxisEndPoint.X, ellipse.MajorAxisEndPoint.Y, ellipse.MajorAxisEndPoint.Z));
                points.Add(new WW.Math.Point3D(ellipse.MinorAxisEndPoint.X, ellipse.MinorAxisEndPoint.Y, ellipse.MinorAxisEndPoint.Z));
                WW.Math.Point3D flip_x = new WW.Math.Point3D(ellipse.MajorAxisEndPoint.X - 2 * center.X, ellipse.MajorAxisEndPoint.Y - 2 * center.Y, ellipse.MajorAxisEndPoint.Z - 2 * center.Z);
                points.Add(flip_x);
                WW.Math.Point3D flip_y = new WW.Math.Point3D(ellipse.MinorAxisEndPoint.X - 2 * center.X, ellipse.MinorAxisEndPoint.Y - 2 * center.Y, ellipse.MinorAxisEndPoint.Z - 2 * center.Z);
                points.Add(flip_y);
            } else if (ent is DxfArc || ent is DxfCircle) {
                // Only segment start points are sampled, so parts of the curve between them do not
                // widen the box.
                GetLines(ent, 5, out List<Line3D> list);
                foreach (Line3D l in list) { points.Add(new WW.Math.Point3D(l.StartPoint.X, l.StartPoint.Y, l.StartPoint.Z)); }
            } else if (ent is DxfSolid) {
                foreach (WW.Math.Point3D v3D in ((DxfSolid)ent).Points) { points.Add(v3D); }
            } else if (ent is Dxf3DFace) {
                foreach (WW.Math.Point3D v3D in ((Dxf3DFace)ent).Points) { points.Add(v3D); }
            }
            foreach (WW.Math.Point3D p in points) {
                Point3D pt = new Point3D(p.X, p.Y, p.Z);
                MaxBounds(pt, ref maxCoordinate);
                MinBounds(pt, ref minCoordinate);
            }
        }

        /// <summary>
        /// Widens the bounds to cover every corner of the polygon.
        /// </summary>
        private void CheckExtremes(Polygon3D ent, ref Point3D minCoordinate, ref Point3D maxCoordinate) {
            foreach (IPoint3D p in ent.CornerPoints) {
                MaxBounds(p, ref maxCoordinate);
                MinBounds(p, ref minCoordinate);
            }
        }
        /// <summary>
        /// Works component by component: max (1, 5, 0) with point (3, 2, -1) becomes (3, 5, 0).
        /// </summary>
        private void MaxBounds(IPoint3D pt, ref Point3D max) {
            max.X = Math.Max(max.X, pt.X);
            max.Y = Math.Max(max.Y, pt.Y);
            max.Z = Math.Max(max.Z, pt.Z);
        }
        /// <summary>
        /// Works component by component: min (1, 5, 0) with point (3, 2, -1) becomes (1, 2, -1).
        /// </summary>
        private void MinBounds(IPoint3D pt, ref Point3D min) {
            min.X = Math.Min(min.X, pt.X);
            min.Y = Math.Min(min.Y, pt.Y);
            min.Z = Math.Min(min.Z, pt.Z);
        }

        #endregion


        /// <summary>
        /// A graphics factory that receives the wireframe drawing calls for a whole model and sorts
        /// the geometry into two groups. Paths of three or more points become candidate polygons,
        /// while single lines and two-point paths are kept as stray lines. GetPolygons is meant to
        /// be called after the model has been drawn into it.
        /// </summary>
        public class PolygonCollector : BaseWireframeGraphicsFactory {
            /// <summary>
            /// Holds two-point pieces from CreateLine and from two-vertex paths, waiting to be
            /// chained into outlines.
            /// </summary>
            private List<Line3D> mStrayLines;
            /// <summary>
            /// Holds each drawn path with more than two points as its own point list.
            /// </summary>
            private List<List<Point3D>> mPolyLines;
            public PolygonCollector() {
                mStrayLines = new List<Line3D>();
                mPolyLines = new List<List<Point3D>>();
            }



            /// <summary>
            /// Dots are ignored, so point entities never contribute to polygons.
            /// </summary>
            public override void CreateDot(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D position) { }

            public override void CreateLine(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end) {
                WW.Math.Point3D loc_start = (WW.Math.Point3D)start;
                WW.Math.Point3D loc_end = (WW.Math.Point3D)end;
                Point3D pt1 = new Point3D(loc_start.X, loc_start.Y, loc_start.Z);
                Point3D pt2 = new Point3D(loc_end.X, loc_end.Y, loc_end.Z);
                Line3D line = new Line3D(pt1, pt2);
                mStrayLines.Add(line);
            }

            /// <summary>
            /// Both path callbacks share WritePolylines, so filled and unfilled paths are treated
            /// alike.
            /// </summary>
            public override void CreatePath(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool correctBackground) {
                WritePolylines(polylines);
            }


            public override void CreatePathAsOne(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool corredtBackground) {
                WritePolylines(polylines);
            }

            /// <summary>
            /// Shapes are flattened with the same negative epsilon used in the config, so short
            /// pieces are kept.
            /// </summary>
            public override void CreateShape(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape) {
                IList<Polyline4D> polylines = shape.ToPolylines4D(-.001);
                WritePolylines(polylines);
            }

            /// <summary>
            /// Sorts each polyline by point count: more than two goes to mPolyLines, exactly two
            /// becomes a stray line, and fewer is dropped.
            /// </summary>
            private void WritePolylines(IList<Polyline4D> polylines) {
                foreach (Polyline4D p1 in polylines) {
                    List<Point3D> list = new List<Point3D>();
                    foreach (Vector4D v in p1) {
                        WW.Math.Point3D loc_pt = (WW.Math.Point3D)v;
                        Point3D point = new Point3D(loc_pt.X, loc_pt.Y, loc_pt.Z);
                        list.Add(point);
                    }
                    if (list.Count > 2) {
                        mPolyLines.Add(list);
                    } else if (list.Count == 2) {
                        mStrayLines.Add(new Line3D(list[0], list[1]));
                    }

                }
            }

            /// <summary>
            /// Builds a polygon from each stored path after removing near-duplicate points. A point
            /// is kept only when IsClose with closeTolerance fails against every point kept so far,
            /// not just its neighbour. Example with tolerance 0.01: (0,0), (1,0), (1,1), (0,0.005)
            /// keeps the first three, since the last is close to (0,0).
            /// </summary>
            public List<Polygon3D> GetPolygons(double closeTolerance) {
                List<Polygon3D> polyShapes = new List<Polygon3D>();
                foreach (List<Point3D> pointList in mPolyLines) {
                    List<Point3D> wrkPoints = new List<Point3D>();
                    foreach (Point3D p1 in pointList) {
                        bool isUnique = true;
                        foreach (Point3D p2 in wrkPoints) {
                            if (p1.IsClose(p2, closeTolerance)) {
                                isUnique = false;
                                break;
                            }
                        }
                        if (isUnique) {
                            wrkPoints.Add(p1);
                        }
                    }

                    // Paths for which TryConstructPolygon3D returns null are skipped silently.
                    Polygon3D polygon = Polygon3D.TryConstructPolygon3D(wrkPoints);
                    if (polygon != null) {
                        polyShapes.Add(polygon);
                    }
                }

                //now process the lines - repack them into polygons if we can
                if (mStrayLines.Count > 0) {
                    // Only x and y are passed on, so stray lines lose their z values and the
                    // polygons built from them come from x and y alone.
                    List<double> strayX1 = mStrayLines.Select(l => l.StartPoint.X).ToList();
                    List<double> strayY1 = mStrayLines.Select(l => l.StartPoint.Y).ToList();

                    List<double> strayX2 = mStrayLines.Select(l => l.EndPoint.X).ToList();
                    List<double> strayY2 = mStrayLines.Select(l => l.EndPoint.Y).ToList();
                    // missedLineCount is not used after this call.
                    CreateShapesFromStrayLines(strayX1, strayY1, strayX2, strayY2, polyShapes, out int missedLineCount);
                }

                return polyShapes;
            }

            /// <summary>
            /// Chains loose segments end to end and adds a polygon to shapes each time a chain
            /// closes on its first point. Coordinates come as four parallel lists, one entry per
            /// segment. Any exception ends the matching silently, but shapes added before it stay
            /// in the list.
            /// </summary>
            private static void CreateShapesFromStrayLines(List<double> strayX1, List<double> strayY1, List<double> strayX2, List<double> strayY2, List<Polygon3D> shapes, out int missedLineCount) {
                missedLineCount = strayX1.Count;
                try {
                    // The four lists must have equal length; otherwise the method returns without
                    // adding shapes.
                    bool isOkay = strayX1.Count() == strayX2.Count() && strayX2.Count() == strayY1.Count() && strayY1.Count() == strayY2.Count();

                    Debugging.CheckCondition(isOkay);

                    if (!isOkay) {
                        return;
                    }

                    // Fewer than three segments cannot close a shape, so the loop below does not
                    // start.
                    bool foundLine = strayX1.Count() > 2 && strayY1.Count() > 2 && strayX2.Count() > 2 && strayY2.Count() > 2;

                    List<double> tempX = new List<double>();
                    List<double> tempY = new List<double>();
                    bool restartMatching = true;
                    bool chainHeadPending = false;
                    double startX = 0;
                    double startY = 0;
                    int totLineCount = strayX1.Count();
                    int misses = 0;
                    double max_x = double.MinValue;
                    double max_y = double.MinValue;
                    double min_x = double.MaxValue;
                    double min_y = double.MaxValue;
                    for (int i = 0; i < strayX1.Count(); i++) {
                        max_x = Math.Max(max_x, strayX1[i]);
                        min_x = Math.Min(min_x, strayX1[i]);
                        max_x = Math.Max(max_x, strayX2[i]);
                        min_x = Math.Min(min_x, strayX2[i]);
                        max_y = Math.Max(max_y, strayY1[i]);
                        min_y = Math.Min(min_y, strayY1[i]);
                        max_y = Math.Max(max_y, strayY2[i]);
                        min_y = Math.Min(min_y, strayY2[i]);
                    }
                    // The match tolerance is 1% of the larger side of the bounding box of all
                    // segment ends. Example: ends spanning x 0–200 and y 0–50 give a tolerance of
                    // 2.
                    double tolerance = (0.01) * Math.Max(max_x - min_x, max_y - min_y);
                    List<double> originalX1 = new List<double>();
                    foreach (double dbl in strayX1) {
                        originalX1.Add(dbl);
                    }
                    List<double> originalY1 = new List<double>();
                    foreach (double dbl in strayY1) {
                        originalY1.Add(dbl);
                    }
                    List<double> originalX2 = new List<double>();
                    foreach (double dbl in strayX2) {
                        originalX2.Add(dbl);
                    }
                    List<double> originalY2 = new List<double>();
                    foreach (double dbl in strayY2) {
                        originalY2.Add(dbl);
                    }

                    while (foundLine) {
                        foundLine = false;

                        //take the first line off the list and start matching
                        if (restartMatching) {
                            // A new chain needs at least three remaining segments, so two leftover
                            // segments are never tried.
                            if (strayX1.Count() < 3 || strayY1.Count() < 3 || strayX2.Count() < 3 || strayY2.Count() < 3) {
                                break;
                            }
                            tempX.Clear();
                            tempY.Clear();
                            // The first remaining segment seeds the chain: its start becomes the
                            // first chain point, and its end becomes the open end that later
                            // segments must touch.
                            tempX.Add(strayX1[0]);
                            tempY.Add(strayY1[0]);
                            startX = strayX2[0];
                            startY = strayY2[0];
                            strayX1.RemoveAt(0);
                            strayY1.RemoveAt(0);
                            strayX2.RemoveAt(0);
                            strayY2.RemoveAt(0);
                            chainHeadPending = true;
                            restartMatching = false;
                        }

                        //work backwards to ensure items are validly removed which is needed to do plain loops as
                        //we use multiple lists
                        for (int i = strayX1.Count() - 1; i >= 0; i--) {
                            //Find a line that has one point on the current line at either end
                            bool foundOne = false;
                            // A segment joins when either of its ends lies within tolerance of the
                            // open end. The touching end is appended and its other end becomes the
                            // new open end. Example with unit-square sides (0,0)-(1,0),
                            // (1,0)-(1,1), (1,1)-(0,1), (0,1)-(0,0): the seed leaves open end
                            // (1,0), then the scans add (1,0), (1,1) and (0,1) in turn, and the
                            // open end returns to (0,0).
                            if (DoubleUtility.EqualsWithTolerance(strayX1[i], startX, tolerance) && DoubleUtility.EqualsWithTolerance(strayY1[i], startY, tolerance)) {
                                tempX.Add(strayX1[i]);
                                tempY.Add(strayY1[i]);
                                startX = strayX2[i];
                                startY = strayY2[i];
                                foundOne = true;
                            } else if (DoubleUtility.EqualsWithTolerance(strayX2[i], startX, tolerance) && DoubleUtility.EqualsWithTolerance(strayY2[i], startY, tolerance)) {
                                tempX.Add(strayX2[i]);
                                tempY.Add(strayY2[i]);
                                startX = strayX1[i];
                                startY = strayY1[i];
                                foundOne = true;
                            }
                            if (foundOne) {
                                //Remove the line
                                strayX1.RemoveAt(i);
                                strayY1.RemoveAt(i);
                                strayX2.RemoveAt(i);
                                strayY2.RemoveAt(i);

                                foundLine = true;
                                if (chainHeadPending && DoubleUtility.Equals(tempX[0], originalX1[0]) && DoubleUtility.Equals(tempY[0], originalY1[0])) {
                                    chainHeadPending = false;
                                    originalX1.RemoveAt(0);
                                    originalY1.RemoveAt(0);
                                    originalX2.RemoveAt(0);
                                    originalY2.RemoveAt(0);
                                }
                                originalX1.RemoveAt(i);
                                originalY1.RemoveAt(i);
                                originalX2.RemoveAt(i);
                                originalY2.RemoveAt(i);
                            }
                            // Look to see if we've got back to the start, seems like a shape so log it
                            if (DoubleUtility.EqualsWithTolerance(tempX[0], startX, tolerance) && DoubleUtility.EqualsWithTolerance(tempY[0], startY, tolerance) && tempX.Count() > 2 && tempY.Count() > 2) {
                                // The open end is back within tolerance of the first chain point
                                // with at least three points, so the chain becomes a polygon and a
                                // new chain will be seeded. In the square example this gives
                                // corners (0,0), (1,0), (1,1), (0,1).
                                List<IPoint3D> loc_pts = new List<IPoint3D>();
                                for (int j = 0; j < tempX.Count(); j++) {
                                    loc_pts.Add(new Point3D(tempX[j], tempY[j]));
                                }
                                Polygon3D polygon = Polygon3D.TryConstructPolygon3D(loc_pts);
                                if (polygon != null) {
                                    shapes.Add(polygon);
                                }
                                restartMatching = true;
                            }

                            // At most one segment joins per pass, because the scan stops after a
                            // match or a closure and restarts from the end of the list.
                            if (restartMatching || foundLine) {
                                break;
                            }
                        }

                        // Nothing matched, so start a new shape with the next line.
                        if (!foundLine) {
                            // A full scan found nothing to join, so the open chain is abandoned
                            // and the next pass seeds a new one. Each seed removes a segment, so
                            // the loop ends.
                            foundLine = true;
                            restartMatching = true;
                        } else if (restartMatching) {
                            foundLine = true;
                        }
                    }

                    strayX1.Clear();
                    strayY1.Clear();
                    strayX2.Clear();
                    strayY2.Clear();
                    for (int i = 0; i < originalX1.Count(); i++) {
                        strayX1.Add(originalX1[i]);
                        strayY1.Add(originalY1[i]);
                        strayX2.Add(originalX2[i]);
                        strayY2.Add(originalY2[i]);
                    }
                    missedLineCount = totLineCount - misses;
                } catch { }
            }
        }

        /// <summary>
        /// A graphics factory that records flattened geometry per drawn entity, so GetLines can
        /// read back the vertices of the single entity it drew. Dots and lines become one- and
        /// two-vertex polylines, and paths and shapes are stored as drawn.
        /// </summary>
        public class CoordinatesCollector : BaseWireframeGraphicsFactory {
            private Dictionary<DxfEntity, Polyline4D> mLines;
            /// <summary>
            /// Each entity maps to one polyline; later polylines for the same entity are dropped,
            /// except for lightweight polylines, which are merged.
            /// </summary>
            public Dictionary<DxfEntity, Polyline4D> Lines { get { return mLines; } }
            public CoordinatesCollector() {
                mLines = new Dictionary<DxfEntity, Polyline4D>();
            }
            /// <summary>
            /// A dot is stored as a polyline with a single vertex.
            /// </summary>
            public override void CreateDot(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D position) {
                WritePolylines(new[] { new Polyline4D { position } }, entity);
            }

            public override void CreateLine(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end) {
                WritePolylines(new[] { new Polyline4D { start, end } }, entity);
            }

            public override void CreatePath(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool correctBackground) {
                WritePolylines(polylines, entity);
            }

            public override void CreatePathAsOne(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool correctForBackground) {
                WritePolylines(polylines, entity);
            }

            public override void CreateShape(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape) {
                // Shapes are flattened with the same negative epsilon used in the config, so short
                // pieces are kept.
                IList<Polyline4D> polylines = shape.ToPolylines4D(-.001);
                WritePolylines(polylines, entity);
            }


            /// <summary>
            /// Collects the polylines drawn for the entity.
            /// </summary>
            private void WritePolylines(IEnumerable<Polyline4D> polylines, DxfEntity entity) {
                // When a lightweight polyline arrives as several polylines, each one is folded
                // into midpoints by pairing vertex i with vertex n-1-i, and the results are joined
                // into one line.
                if (entity is DxfLwPolyline && polylines.Count() > 1) {
                    Polyline4D fullLine = new Polyline4D();
                    foreach (Polyline4D newLine in polylines) {
                        int topHalf = 0;
                        int bottomHalf = newLine.Count - 1;
                        // Example: vertices a, b, c, d give (a+d)/2 and (b+c)/2. With an odd count
                        // the middle vertex has no partner and is left out.
                        while (topHalf < bottomHalf) {
                            Vector4D v = newLine[topHalf];
                            Vector4D v2 = newLine[bottomHalf];
                            double newX = (v.X + v2.X) / 2.0;
                            double newY = (v.Y + v2.Y) / 2.0;
                            double newZ = (v.Z + v2.Z) / 2.0;
                            topHalf++;
                            bottomHalf--;
                            fullLine.Add(new Vector4D(new WW.Math.Point3D(newX, newY, newZ)));
                        }

                    }
                    //Strange circle behavior, first and last point match on model, but not recreated here...one point shift correction
                    if (fullLine.First() == fullLine.Last()) {
                        // Dropping the first point removes the repeated start, and Closed records
                        // the loop instead.
                        fullLine.RemoveAt(0);
                        fullLine.Closed = true;
                    } else {
                        // Otherwise the merged line is closed only if the first drawn polyline
                        // was.
                        fullLine.Closed = polylines.ElementAt(0).Closed;
                    }

                    // Dictionary.Add throws if this entity already has an entry.
                    mLines.Add(entity, fullLine);
                    return;
                }
                // Only the first polyline drawn for an entity is kept; later ones for the same
                // entity are ignored.
                foreach (Polyline4D p in polylines) {
                    if (!mLines.ContainsKey(entity)) {
                        mLines.Add(entity, p);
                    }
                }
            }
        }
    }
}
