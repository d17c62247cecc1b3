/*
 * Four span direction modes: one two-way and three one-way variants.
 */
namespace IXRARIX.VisualAnalysis.Data.Structure
{
    public enum SpanType
    {
        TwoWay,
        OneWayGlobal,
        OneWayVertex,
        OneWaySide
    }
}
