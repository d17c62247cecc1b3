/*
 * The integer width and height of an image given to a mapper.
 */
namespace IXRARIX.VisualAnalysis.Report.Mapper
{
	public interface IImageInfo
	{
		int Width { get; }
		int Height { get; }
	}
}
