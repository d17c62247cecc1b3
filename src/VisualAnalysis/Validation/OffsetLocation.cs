/*
 * Four choices of offset location: start, end, maximum or minimum.
 */
namespace IXRARIX.VisualAnalysis.Validation
{
	public enum OffsetLocation
	{
		Start,
		End,
		Max,
		Min
	}
}
