/*
 * Distinguishes two kinds of point: a node or a specified point.
 */
namespace IXRARIX.VisualAnalysis.Data.Structure
{
    public enum PointType
    {
        Node,
        SpecifiedPoint
    }
}
