/*
 * A sprite layout: overall width, height and area, plus the list of mapped images placed in it,
 * which grows through AddMappedImage.
 */
using System.Collections.Generic;
namespace IXRARIX.VisualAnalysis.Report.Mapper
{
    public interface ISprite
    {
        int Width { get; }
        int Height { get; }
        int Area { get; }
        List<IMappedImageInfo> MappedImages { get; }

        void AddMappedImage(IMappedImageInfo mappedImage);
    }
}
