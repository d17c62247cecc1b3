using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The sides of every <see cref="IPolygon3D"/>: side i runs from corner i to corner i + 1, and
    /// the last side joins the last corner back to the first.
    /// </summary>
    public static class IPolygon3DSides
    {
        extension(IPolygon3D polygon)
        {
            /// <summary>
            /// The number of sides: one per corner (none for fewer than two corners).
            /// </summary>
            public int SideCount => polygon.CornerCount < 2 ? 0 : polygon.CornerCount;

            /// <summary>
            /// Side <paramref name="index"/>, from corner index to the next corner (wrapping to the
            /// first corner after the last).
            /// </summary>
            public Line3D Side(int index)
            {
                int next = index + 1 >= polygon.CornerCount ? 0 : index + 1;
                return new Line3D(polygon.CornerPoints[index], polygon.CornerPoints[next]);
            }
        }
    }
}
