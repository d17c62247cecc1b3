using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Reading and writing CAD drawings (.dxf, .dwg): polygons, closed polylines, lines and
    /// points in, and layers of points, lines, polygons and circles out. Coordinates are
    /// multiplied by the scale given.
    /// </summary>
    public abstract class DXFSupport
    {
        public abstract List<Polygon3D> ReadCADFilePolygons(string fileName, double scale, int segmentCount);

        public abstract List<Polygon3D> ReadCADClosedPolylines(string fileName, double scale);

        public abstract List<Line3D> ReadCADFileLines(string fileName, bool onlyIsolated, double scale);

        public abstract List<Point3D> ReadCADFilePoints(string fileName, double scale);

        public abstract void WriteCADFile(string fileName, List<IPolygon3D> polygons, string polygonLayerName,
            List<ILine3D> lines, string lineLayerName,
            List<IPoint3D> points, string pointLayerName);

        public abstract void WriteCADFile(string fileName, List<IPoint3D> points, string pointLayerName,
            List<IPoint3D> points1, string point1LayerName, List<IPoint3D> points2, string point2LayerName,
            List<ILine3D> lines, string lineLayerName, List<ILine3D> lines1, string line1LayerName,
            List<IPolygon3D> polygons, string polygonLayerName,
            List<Tuple<double, IPoint3D>> circles);

        /// <summary>
        /// Splits the polygons into holes and outlines: a polygon lying inside an odd number of
        /// the others is a hole (inside an outline, or inside a hole's island's outline...), the
        /// rest are outlines. Of two polygons at the same place, the later one is inside the
        /// earlier.
        /// </summary>
        protected static void FindHoles(List<Polygon3D> polygons, out List<Polygon3D> holes, out List<Polygon3D> outlines)
        {
            bool Inside(int inner, int outer)
            {
                bool within = polygons[inner].CornerPoints.All(polygons[outer].IsPointContained);
                bool around = polygons[outer].CornerPoints.All(polygons[inner].IsPointContained);
                return within && (!around || outer < inner);
            }

            var depth = polygons.Select((p, i) => Enumerable.Range(0, polygons.Count).Count(j => j != i && Inside(i, j))).ToList();
            holes = polygons.Where((p, i) => depth[i] % 2 == 1).ToList();
            outlines = polygons.Where((p, i) => depth[i] % 2 == 0).ToList();
        }
    }
}
