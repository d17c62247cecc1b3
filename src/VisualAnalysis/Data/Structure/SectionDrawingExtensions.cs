using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The drawn shape of any section the model hands out (a design member's section is the
    /// shape of its member section: a database or parametric shape, or the member section itself
    /// for a custom one), drawn as its member section would be.
    /// </summary>
    public static class SectionDrawingExtensions
    {
        extension(ISection section)
        {
            /// <summary>
            /// The outlines and holes the views draw for the section.
            /// </summary>
            public SectionDrawingGeometry DrawingGeometry => new SectionDrawingGeometry(section switch
            {
                MemberSection member => member,
                DB_Base shape => new MemberSection(shape),
                BaseParametricShape parametric => new MemberSection(parametric),
                null => null,
                _ => new MemberSection(section)
            });
        }
    }
}
