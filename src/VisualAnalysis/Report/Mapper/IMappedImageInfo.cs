/*
 * Places an image's size at integer X and Y coordinates inside a sprite.
 */
namespace IXRARIX.VisualAnalysis.Report.Mapper
{
	public interface IMappedImageInfo
	{
		int X { get; }
		int Y { get; }

		IImageInfo ImageInfo { get; }
	}
}
