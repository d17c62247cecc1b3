namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// A point whose coordinates can be set; Clone gives an independent copy to edit.
    /// </summary>
    public interface IMutablePoint3D : IPoint3D
    {
        new double X { get; set; }

        new double Y { get; set; }

        new double Z { get; set; }

        IMutablePoint3D Clone();
    }
}
