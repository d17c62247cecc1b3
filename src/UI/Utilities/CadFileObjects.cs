using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Data;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The named polygons, lines and points read from a CAD file, ready to become model objects.
    /// </summary>
    public class CadFileObjects
    {
        public CadFileObjects(IEnumerable<NamedObject<Polygon3D>> polygons, IEnumerable<NamedObject<Line3D>> lines, IEnumerable<NamedObject<Point3D>> points)
        {
            Polygons = polygons.ToList();
            Lines = lines.ToList();
            Points = points.ToList();
        }

        public IReadOnlyList<NamedObject<Polygon3D>> Polygons { get; }

        public IReadOnlyList<NamedObject<Line3D>> Lines { get; }

        public IReadOnlyList<NamedObject<Point3D>> Points { get; }
    }
}
