/*
 * Loads a DXF or DWG drawing and turns the entities on chosen layers into polygons, lines and
 * points in internal coordinates. The constructor reads the model, measures its bounds and lists
 * its layers. ProcessCadFile then draws the whole model once into a coordinates collector, and the
 * later steps read the flattened points that drawing left behind, keyed by entity. Each point is
 * converted from DXF units by a shared scale and an optional shift that centres the bounds at the
 * origin. Results are named after their layer and numbered within it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static IXRARIX.UI.Utilities.CadlibDXF;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Drawing;
using WW.Math;
using Point3D = IXRARIX.Core.Geometry.Point3D;

namespace IXRARIX.UI.Utilities
    {
    public class CadFileProcessor : ICadProcessor
        {
        /// <summary>
        /// Filled by DrawModel with the flattened points of each drawn entity, keyed by entity; the
        /// polygon, line and point steps look entities up in it.
        /// </summary>
        private readonly CoordinatesCollector mCoordinatesCollector;
        /// <summary>
        /// Shared by the bounds calculator and the draw context; SetConfiguration changes its
        /// segment counts before each draw.
        /// </summary>
        private readonly GraphicsConfig mConfig;

        private readonly BoundsCalculator mBoundsCalculator;

        private readonly DxfModel Dxf;
        /// <summary>
        /// Null until DrawModel runs, so ProcessCadFile must draw before any step reads its model
        /// or draws regions and inserts through it.
        /// </summary>
        private DrawContext.Wireframe mDrawContext;
        private readonly IReadOnlyList<CadLayer> mLayers;


        public CadFileProcessor(string fileName)
            {
            Dxf = ReadModel(fileName);

            mCoordinatesCollector = new CoordinatesCollector();
            mConfig = new GraphicsConfig(false, ArgbColors.Black) { ShapeFlattenEpsilon = -0.001 };
            mBoundsCalculator = new BoundsCalculator(mConfig);
            // Bounds are measured once here, with the configuration as it stands before any arc
            // division count is applied, and are later used for ModelBounds and for centring.
            mBoundsCalculator.GetBounds(Model);

            // The DEFPOINTS layer is left out, matched without regard to case.
            mLayers = Model.Layers.Where(
                    l => !string.Equals(l.Name, "DEFPOINTS", StringComparison.InvariantCultureIgnoreCase))
                .Select(SetupLayer).ToArray();
            }


        public DxfModel Model => Dxf;

        public IReadOnlyList<CadLayer> Layers => mLayers;

        public IBox3D ModelBounds()
            {
            // Corners are in raw DXF units, without the import scale or shift.
            return new Box3D(ConvertDxfPoint3D(mBoundsCalculator.Bounds.Min),
                ConvertDxfPoint3D(mBoundsCalculator.Bounds.Max));
            }

        public CadFileObjects ProcessCadFile(IEnumerable<string> layers, CadImportOptions options)
            {
            try
                {
                // Must come first: it creates the draw context and fills the collector that the
                // three steps below read.
                DrawModel(options.ArcDivisions);
                var polygons = ProcessPolylines(layers, options);
                return new CadFileObjects(polygons, ProcessDrawn<DxfLine, Line3D>(layers, options, "Line",
                        (p, shift) => new Line3D(DxfToInternal(ConvertDxfPoint3D(p[0]), options.CadMultiplier, shift), DxfToInternal(ConvertDxfPoint3D(p[1]), options.CadMultiplier, shift))),
                    ProcessDrawn<DxfPoint, Point3D>(layers, options, "Point",
                        (p, shift) => DxfToInternal(ConvertDxfPoint3D(p[0]), options.CadMultiplier, shift)));
                }
            catch (Exception e)
                {
                // A failure raised while building the results here is rewrapped with the inner
                // message appended.
                throw new IXRARIXException($"Failed to process the Cad file.\n{e.Message}", e);
                }
            }

        private IEnumerable<NamedObject<Polygon3D>> ProcessPolylines(IEnumerable<string> layers,
            CadImportOptions options)
            {
            var shift = GetShiftPoint(options);
            var polygons =
                from ent in mDrawContext.Model.Entities
                where layers.Contains(ent.Layer.Name)
                from i in ProcessPolylines(ent, options, shift)
                select i;
            // Polygons at the same location are kept once, then each layer's group is renamed in
            // order, e.g. two polygons from layer Walls become Walls-Polygon1 and Walls-Polygon2;
            // before this step every name is just the layer name.
            return MoreLinq.DistinctBy<NamedObject<Polygon3D>, IPolygon3D>(polygons, i => i.Item,
                    IPolygon3DExtensions.LocationEqual)
                .GroupBy(i => i.Name)
                .SelectMany(layer => layer.Select((i, j) =>
                    new NamedObject<Polygon3D>($"{layer.Key}-Polygon{j + 1}", i.Item)));
            }

        /// <summary>
        /// The LINE (or POINT) entities on the chosen layers, from the points the collector took
        /// while the model was drawn, named after their layer and counted within it like the
        /// polygons ("Frame-Line1").
        /// </summary>
        private IEnumerable<NamedObject<T>> ProcessDrawn<TEntity, T>(IEnumerable<string> layers, CadImportOptions options,
            string kind, Func<WW.Math.Geometry.Polyline4D, IPoint3D, T> make) where TEntity : DxfEntity
            {
            var shift = GetShiftPoint(options);
            // Entities the draw left no points for are skipped; a LINE uses the first two
            // collected points and a POINT the first one.
            return mDrawContext.Model.Entities.OfType<TEntity>()
                .Where(ent => layers.Contains(ent.Layer.Name) && mCoordinatesCollector.Lines.ContainsKey(ent))
                .GroupBy(ent => ent.Layer.Name)
                .SelectMany(layer => layer.Select((ent, j) =>
                    new NamedObject<T>($"{layer.Key}-{kind}{j + 1}", make(mCoordinatesCollector.Lines[ent], shift))));
            }

        private IEnumerable<NamedObject<Polygon3D>> ProcessPolylines(DxfEntity ent, CadImportOptions options, IPoint3D
            shift)
            {
            // Polyline-like shapes use the points the draw collected, faces and solids use their
            // stored corners, and inserts and regions are drawn again into a polygon collector;
            // any other type yields nothing.
            switch (ent)
                {
                case DxfPolyline2D _:
                case DxfLwPolyline _:
                case DxfPolyline3D _:
                case DxfCircle _:
                case DxfEllipse _:
                    return ProcessPolylineTypes(ent, options, shift);
                case Dxf3DFace face3D:
                    return Process3DFacesAndSolids(face3D.Points, face3D.Layer.Name, options, shift);
                case DxfSolid solid:
                    // A DXF SOLID stores its third and fourth corners swapped relative to its
                    // outline, so they are reordered into perimeter order.
                    return Process3DFacesAndSolids(new[] { solid.Points[0], solid.Points[1], solid.Points[3], solid.Points[2] }, solid.Layer.Name, options, shift);
                case DxfInsert _:
                case DxfRegion _:
                    return ProcessDxfRegionOrBlockReference(ent, options, shift);
                default:
                    return Enumerable.Empty<NamedObject<Polygon3D>>();
                }
            }

        private IEnumerable<NamedObject<Polygon3D>> ProcessPolylineTypes(DxfEntity dxfPolylines,
            CadImportOptions options, IPoint3D shift)
            {
            // An entity of these types with no collected points is an error rather than being
            // skipped.
            if (!mCoordinatesCollector.Lines.ContainsKey(dxfPolylines))
                throw new IXRARIXException("Failed to create a polygon from the cad shape points.");

            var pts = mCoordinatesCollector.Lines[dxfPolylines];
            // The count is of raw points before duplicates are removed, so a shape can pass here
            // and still fail below.
            if (pts.Count < 3)
                throw new IXRARIXException(
                    "Need at least three distinct locations to form a polygon.");
            var points = from l in pts select (ConvertDxfPoint3D(l));
            // Points within DoubleUtility.Tolerance of each other are merged in DXF units, before
            // scaling and shifting.
            var polygon = Polygon3D.TryConstructPolygon3D(points.DistinctByLocation(DoubleUtility.Tolerance).Select(p => DxfToInternal(p, options.CadMultiplier, shift)));
            if (polygon == null || !polygon.IsWellDefined)
                throw new IXRARIXException("Failed to create a polygon from the cad shape points.");
            return MoreLinq.SequenceOne(new NamedObject<Polygon3D>(dxfPolylines.Layer.Name, polygon));
            }

        private static IEnumerable<NamedObject<Polygon3D>> Process3DFacesAndSolids(IEnumerable<WW.Math.Point3D> dxfPoints, string layerName, 
            CadImportOptions options, IPoint3D shift)
            {
            // All corners are scaled and shifted first; corners 0 to 3 are indexed below, so four
            // are expected.
            var points = dxfPoints.Select(ConvertDxfPoint3D).Select(
                p => DxfToInternal(p, options.CadMultiplier, shift))
                .ToList();
            if (points.DistinctByLocation(DoubleUtility.Tolerance).Count() < 3)
                ThrowPolygonException("Need at least three distinct locations to form a polygon.");
            // The quad is split into triangles 0-1-2 and 2-3-0; a triangle TryConstructPolygon3D
            // cannot build is dropped.
            var polys = MoreLinq.Enumerate(new[] { points[0], points[1], points[2] }, new[] { points[2], points[3], points[0] })
                .Select(t => Polygon3D.TryConstructPolygon3D(t))
                .Where(p => p != null).ToList();

            if (polys.Count == 0)
                ThrowPolygonException();

            // With one usable triangle, that triangle is returned as it is.
            if (polys.Count == 1)
                return MoreLinq.SequenceOne(new NamedObject<Polygon3D>(layerName, polys[0]));

            var clipper = Polygon3DClipper.Default;
            
            // When the triangles overlap, each is reduced by the other and both remainders are
            // returned, so the shared area appears in neither.
            if (polys[0].Overlaps(polys[1]))
                {
                if (!clipper.ClipSubtract(polys[0], polys[1], out var excludeFromFirst))
                    ThrowPolygonException();
                if (!clipper.ClipSubtract(polys[1], polys[0], out var excludeFromSecond))
                    ThrowPolygonException();
                return excludeFromFirst.Concat(excludeFromSecond).Select(p => new NamedObject<Polygon3D>(layerName, p));
                }

            // Otherwise the two triangles are merged; any merged piece that is not well defined is
            // an error.
            if (!clipper.Merge(polys[0], polys[1], out var merged, true))
                ThrowPolygonException();
            if (merged.Any(i => !i.IsWellDefined))
                ThrowPolygonException();
            return merged.Select(p => new NamedObject<Polygon3D>(layerName, p));
            }

        private IEnumerable<NamedObject<Polygon3D>> ProcessDxfRegionOrBlockReference(DxfEntity entity,
            CadImportOptions options, IPoint3D shift)
            {
            var pg = new PolygonCollector();
            // Draws the entity through the model-wide draw context into a fresh collector, so
            // DrawModel must have run.
            entity.Draw(mDrawContext, pg);
            // The query is deferred, so an ill-defined polygon throws only when the result is
            // enumerated; every polygon takes the entity's own layer name.
            return from p in pg.GetPolygons(0.01)
                select Polygon3D.TryConstructPolygon3D(p.CornerPoints.Select(pt => DxfToInternal(pt, options.CadMultiplier, shift))) into p
                select p!=null && p.IsWellDefined ? p : throw new IXRARIXException("Failed to create a polygon from the cad shape points.") into p
                select new NamedObject<Polygon3D>(entity.Layer.Name,p);
            }

        private IPoint3D GetShiftPoint(CadImportOptions options)
            {
            // Centring subtracts the bounds centre in DXF units, e.g. centre (10, 20, 0) gives
            // shift (-10, -20, 0); otherwise the shift is zero.
            var toZero = options.CenterAtOrigin
                ? Point3D.Origin.WithSubtract(ConvertDxfPoint3D(mBoundsCalculator.Bounds.Center))
                : Point3D.Origin;
            return toZero;
            }

        /// <summary>
        ///     Convert from DXF units (already scaled by layer encoding or
        ///     a global factor) to UCS metres.
        ///     <c>coordinateScale</c> = 1.0 if DXF already in metres,     = 0.001
        ///     if DXF in millimetres, etc.
        /// </summary>
        private static Point3D DxfToInternal(IPoint3D dxfPt, double coordinateScale, IPoint3D dxfShift)
            {
            Debugging.AssertCondition(!DoubleUtility.IsZero(coordinateScale),
                "coordinate scale cannot be zero in DXF Export");
            // Computes (point + shift) * scale, e.g. point (1500, 0, 0), shift (-1000, 0, 0) and
            // scale 0.001 give (0.5, 0, 0).
            return (dxfPt.WithMultiply(coordinateScale)).WithAdd(dxfShift.WithMultiply(coordinateScale));
            }

        private static Point3D ConvertDxfPoint3D(WW.Math.Point3D dxfPt)
            {
            // Widens the point to a Vector4D so both overloads share one conversion.
            return ConvertDxfPoint3D(new Vector4D(dxfPt));
            }


        private static Point3D ConvertDxfPoint3D(Vector4D dxfPt)
            {
            // Only X, Y and Z are copied; W is ignored.
            return new Point3D(dxfPt.X, dxfPt.Y, dxfPt.Z);
            }

        private static DxfModel ReadModel(string filename)
            {
            // Names of two characters or fewer fail this check.
            Debugging.CheckCondition(filename != null && filename.Length > 2);

            try
                {
                // The file is opened read-only while letting others write it; a .dwg extension in
                // any case selects the DWG reader, and every other extension goes to the DXF
                // reader.
                if (File.Exists(filename))
                    using (var fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
                           )
                        return string.Compare(Path.GetExtension(filename), ".dwg", true) == 0
                            ? DwgReader.Read(fileStream)
                            : DxfReader.Read(fileStream);

                // This throw is inside the try, so the catch below logs again and wraps this
                // exception too.
                Log.Error("Tried to open a dxf file that doesn't exist: {0}", filename);
                throw new IXRARIXException(Log.GetLog());
                }
            catch (Exception e)
                {
                Log.Error("Failed to create DXF model from file stream. " + e.Message);
                throw new IXRARIXException(Log.GetLog(), e);
                }
            }

        private void DrawModel(int arcDivisions)
            {
            SetConfiguration(arcDivisions);

            // A new model-space wireframe context with the identity transform is made on every
            // call, using the configuration just updated.
            mDrawContext = new DrawContext.Wireframe.ModelSpace(Model, mConfig, Matrix4D.Identity);
            Model.Draw(mDrawContext, mCoordinatesCollector);
            }

        private void SetConfiguration(int arcDivisions)
            {
            // All three counts take the same value, so arcs, circles and splines are flattened
            // into exactly arcDivisions segments; the value is cast to short.
            mConfig.NoOfArcLineSegments = (short)arcDivisions;
            mConfig.NoOfArcLineSegmentsMinimum = (short)arcDivisions;
            mConfig.NoOfSplineLineSegments = (short)arcDivisions;
            }

        private CadLayer SetupLayer(DxfLayer dxfLayer)
            {
            // Counts the layer's entities per entity type, matching layer names without regard to
            // case, giving each group's count and type joined by commas.
            var list = string.Join(", ",
                Model.Entities.Where(e => string.Equals(e.Layer.Name, dxfLayer.Name,
                        StringComparison.InvariantCultureIgnoreCase))
                    .GroupBy(e => e.EntityType)
                    .Select(g => $"{g.Count()} {g.Key}"));

            // A layer with no entities gets a fixed message instead of an empty list.
            var noEntityMsg = string.IsNullOrWhiteSpace(list) ? "No layer entities present" : $"Layer entities: {list}";
            return new CadLayer(dxfLayer.Name, noEntityMsg);
            }

        /// <summary>
        /// The default message matches the one used elsewhere for polygon failures.
        /// </summary>
        internal static void ThrowPolygonException(string msg = "Failed to create a polygon from the cad shape points.") =>
            throw new IXRARIXException(msg);
        }
    }
