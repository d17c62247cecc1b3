/*
 * Tests CAD drawing import on small DXF files built in a fresh temporary folder. WriteDxf turns
 * entity records into a file of alternating group codes and values inside one ENTITIES section.
 * CadFileProcessor then lists the layers and turns the chosen layers into named polygons.
 * CadlibDXF reads polygons, lines and points, scaling polygon coordinates by a factor, and writes
 * them back out. Square and Polygon build the expected shapes in the XY plane for LocationEqual.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Utilities;
using Xunit;

namespace VisualAnalysis.Tests.UI
{
    public class CadImportTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with its contents.
        /// </summary>
        private readonly string mFolder = Directory.CreateTempSubdirectory("dxf").FullName;

        public void Dispose() => Directory.Delete(mFolder, true);

        /// <summary>
        /// A text DXF from entity records written as "code value code value ..." (no spaces in values).
        /// </summary>
        private string WriteDxf(params string[] entities)
        {
            // A new GUID name keeps files written by one test from overwriting each other.
            string path = Path.Combine(mFolder, Guid.NewGuid() + ".dxf");
            // Every code and every value goes on its own line, as text DXF lays them out, which is
            // why values cannot contain spaces.
            var groups = "0 SECTION 2 ENTITIES".Split(' ').Concat(entities.SelectMany(e => e.Split(' '))).Concat("0 ENDSEC 0 EOF".Split(' '));
            File.WriteAllLines(path, groups);
            return path;
        }

        /// <summary>
        /// A closed (flag 70 = 1) four-corner polyline on layer Slab, 240 by 120, with its corner
        /// at the origin.
        /// </summary>
        private const string Slab = "0 LWPOLYLINE 8 Slab 90 4 70 1 10 0 20 0 10 240 20 0 10 240 20 120 10 0 20 120";
        /// <summary>
        /// Four lines around the 60 by 60 square from (300, 0) to (360, 60), then a loose line from
        /// (0, 200) to (100, 200).
        /// </summary>
        private const string Walls = "0 LINE 8 Walls 10 300 20 0 11 360 21 0 0 LINE 8 Walls 10 360 20 0 11 360 21 60 "
            + "0 LINE 8 Walls 10 360 20 60 11 300 21 60 0 LINE 8 Walls 10 300 20 60 11 300 21 0 0 LINE 8 Walls 10 0 20 200 11 100 21 200";

        /// <summary>
        /// Corners are rounded to six places so that tuple comparison ignores floating-point noise
        /// from scaling and shifting.
        /// </summary>
        private static IEnumerable<(double, double)> XY(IPolygon3D polygon) => polygon.CornerPoints.Select(p => (Math.Round(p.X, 6), Math.Round(p.Y, 6)));

        [Fact]
        public void ProcessorImportsEachLayersPolygonsInModelUnitsAroundTheOrigin()
        {
            var processor = new CadFileProcessor(WriteDxf(Slab, Walls));
            // Layer 0 is listed even though it has no entities.
            Assert.Equal(new[] { ("0", "No layer entities present"), ("Slab", "Layer entities: 1 LwPolyline"), ("Walls", "Layer entities: 5 Line") },
                processor.Layers.Select(l => (l.Name, l.Description)));

            var builder = new CadImportOptionBuilder(processor.ModelBounds(), "A992") { CadFileUnits = "ft" };
            var options = builder.ToImmutable();
            Assert.Equal("A992", options.DefaultMaterial.ShortName);

            // Bounds x 0..360, y 0..200, centre (180, 100) moves to the origin; feet to inches x 12:
            // (0,0) -> (-2160,-1200), (240,120) -> (720,240). Lines make no polygon here.
            var objects = processor.ProcessCadFile(new[] { "Slab", "Walls" }, options);
            var polygon = Assert.Single(objects.Polygons);
            Assert.Equal("Slab-Polygon1", polygon.Name);
            Assert.Equal(new[] { (-2160.0, -1200.0), (720.0, -1200.0), (720.0, 240.0), (-2160.0, 240.0) }, XY(polygon.Item));
        }

        [Fact]
        public void FacesBecomeTheirOutlineOrTheUncoveredPartsOfACrossedFace()
        {
            string convex = "0 3DFACE 8 Faces 10 0 20 0 30 0 11 10 21 0 31 0 12 10 22 10 32 0 13 0 23 10 33 0";
            string triangle = "0 3DFACE 8 Tri 10 20 20 0 30 0 11 30 21 0 31 0 12 20 22 10 32 0 13 20 23 10 33 0";
            // Corners in crossed order: triangles (0,0),(10,10),(10,0) and (10,0),(0,10),(0,0) share (0,0),(10,0),(5,5).
            string crossed = "0 3DFACE 8 Crossed 10 0 20 0 30 0 11 10 21 10 31 0 12 10 22 0 32 0 13 0 23 10 33 0";
            var processor = new CadFileProcessor(WriteDxf(convex, triangle, crossed));
            var objects = processor.ProcessCadFile(new[] { "Faces", "Tri", "Crossed" }, new CadImportOptions(1, 10, false, null));

            Assert.Equal(new[] { "Faces-Polygon1", "Tri-Polygon1", "Crossed-Polygon1", "Crossed-Polygon2" }, objects.Polygons.Select(p => p.Name));
            // The four-corner face is the 10 by 10 square at the origin.
            Assert.True(objects.Polygons[0].Item.LocationEqual(Square(0, 0, 10)));
            // Its last corner repeats the third, (20, 10), so the face has only three corners.
            Assert.Equal(3, objects.Polygons[1].Item.CornerCount);
            // Each remaining piece is the part of one crossing triangle outside the shared
            // triangle: (10,0), (10,10), (5,5) from the first and (0,0), (5,5), (0,10) from the
            // second.
            Assert.True(objects.Polygons[2].Item.LocationEqual(Polygon((10, 0), (10, 10), (5, 5))));
            Assert.True(objects.Polygons[3].Item.LocationEqual(Polygon((0, 0), (5, 5), (0, 10))));
        }

        [Fact]
        public void CadlibReadsPolygonsLinesAndPointsAndReadsBackWhatItWrites()
        {
            var cad = new CadlibDXF();
            string file = WriteDxf(Slab, Walls);
            // The polyline, then the four walls joined into a square; the fifth line joins nothing.
            var polygons = cad.ReadCADFilePolygons(file, 2, 10);
            // With the factor 2 every coordinate doubles: the slab's (240, 120) becomes (480,
            // 240), and the walls' 300..360 becomes 600..720.
            Assert.Equal(2, polygons.Count);
            Assert.True(polygons[0].LocationEqual(Polygon((0, 0), (480, 0), (480, 240), (0, 240))));
            Assert.True(polygons[1].LocationEqual(Square(600, 0, 120)));
            Assert.All(polygons, p => Assert.False(p.HasClockwiseOrdering));
            var lines = cad.ReadCADFileLines(file, true, 1);
            Assert.Equal(5, lines.Count);

            string copy = Path.Combine(mFolder, "copy.dxf");
            cad.WriteCADFile(copy, polygons.Cast<IPolygon3D>().ToList(), "Slab Edges", lines.Cast<ILine3D>().ToList(), "Walls",
                new List<IPoint3D> { new Point3D(1, 2, 3) }, "Points");
            // Layer 0 comes first, and the space in Slab Edges is gone from the written layer
            // name.
            Assert.Equal(new[] { "0", "Points", "SlabEdges", "Walls" }, new CadFileProcessor(copy).Layers.Select(l => l.Name));
            // The two polygons written, then the walls' lines joined again: inside the (doubled) slab,
            // so a hole, turned clockwise.
            var polygonsBack = cad.ReadCADFilePolygons(copy, 1, 10);
            // Read at factor 1, the written polygons keep their doubled size, while the walls,
            // written at their original size, fall inside the slab that runs from 0 to 480.
            Assert.Equal(3, polygonsBack.Count);
            Assert.True(polygonsBack[0].LocationEqual(polygons[0]) && polygonsBack[1].LocationEqual(polygons[1]));
            Assert.True(polygonsBack[2].LocationEqual(Square(300, 0, 60)) && polygonsBack[2].HasClockwiseOrdering);
            // The lines read back in the same order with the same end points.
            Assert.Equal(lines.Select(l => (l.StartPoint.Print(), l.EndPoint.Print())), cad.ReadCADFileLines(copy, true, 1).Select(l => (l.StartPoint.Print(), l.EndPoint.Print())));
            Assert.Equal("(1, 2, 3)", Assert.Single(cad.ReadCADFilePoints(copy, 1)).Print());
        }

        [Fact]
        public void CadlibJoinsLinesFromOneCornerAndDividesAnArcAcrossZero()
        {
            var cad = new CadlibDXF();
            // Two lines start at the same corner, so the chain is drawn from both of its ends.
            string lines = WriteDxf("0 LINE 8 W 10 0 20 0 11 100 21 0", "0 LINE 8 W 10 0 20 0 11 0 21 100",
                "0 LINE 8 W 10 100 20 0 11 100 21 100", "0 LINE 8 W 10 100 20 100 11 0 21 100");
            Assert.True(Assert.Single(cad.ReadCADFilePolygons(lines, 1, 10)).LocationEqual(Square(0, 0, 100)));
            // An arc from 350 to 10 degrees sweeps 20 degrees, divided into ten segments.
            Assert.Equal(10, cad.ReadCADFileLines(WriteDxf("0 ARC 8 A 10 0 20 0 40 100 50 350 51 10"), false, 1).Count);
        }

        /// <summary>
        /// Corners run counter-clockwise from the lower-left corner (x, y).
        /// </summary>
        private static Polygon3D Square(double x, double y, double size) => Polygon((x, y), (x + size, y), (x + size, y + size), (x, y + size));

        private static Polygon3D Polygon(params (double X, double Y)[] corners) => Polygon3D.TryConstructPolygon3D(corners.Select(c => new Point3D(c.X, c.Y)));
    }
}
