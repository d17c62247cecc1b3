using System.Collections.Generic;
namespace IXRARIX.VisualAnalysis.Report.Mapper
{
    /// <summary>
    /// The new() constraint lets an implementation create the sprite S itself before adding mapped
    /// images to it.
    /// </summary>
    public interface IMapper<S> where S: class, ISprite, new()
    {
        /// <summary>
        /// This function maps an Enumerable of image information, given as int x int, and
        /// converts them into a sprite of type S. The sprite only carries the
        /// associated mapping, but it does not contain the image,
        /// which can be stitched together later on
        /// </summary>
        S Mapping(IEnumerable<IImageInfo> images);
    }
}
