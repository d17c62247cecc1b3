using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class SpringResultVisual
    {
        /// <summary>
        /// The results-view visual of a spring: drawn from the spring at its displaced location and
        /// coloured by tension or compression; its data object is the result.
        /// </summary>
        public SpringResultVisual(SpringResult sr, GraphicObjectLayer layer)
            : base(sr.Spring, VisualObjectType.RESULT_OBJECT, layer)
        {
            mSpringResult = sr;
            dataObject = sr;
        }
    }
}
