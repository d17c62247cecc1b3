namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Text of an <see cref="ILine3D"/>.
    /// </summary>
    public static class ILine3DExtensions
    {
        /// <summary>
        /// "(x1, y1, z1) - (x2, y2, z2)": the start and end points as <see cref="IPoint3DExtensions.Print(IPoint3D)"/> writes them.
        /// </summary>
        public static string PrintLine(this ILine3D line) => line.StartPoint.Print() + " - " + line.EndPoint.Print();
    }
}
