/*
 * Extends IMapper with a Mapping overload that also takes an IMapperStats object and a width.
 */
using System.Collections.Generic;
namespace IXRARIX.VisualAnalysis.Report.Mapper
{
    public interface IMapperReturningStats<S>: IMapper<S> where S : class, ISprite, new()
    {
        S Mapping(IEnumerable<IImageInfo> images, IMapperStats mapperStats, int width);
    }
}
