namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// The material of one part of a meshed cross section (see ShapeCalculator.PartProperties).
    /// </summary>
    public interface IMeshMaterial
    {
    }
}
