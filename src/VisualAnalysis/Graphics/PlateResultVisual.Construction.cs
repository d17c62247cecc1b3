using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class PlateResultVisual
    {
        /// <summary>
        /// The results-view visual of a plate: drawn from the plate, but its data object is the
        /// result, so that it shows only for the visible result case.
        /// </summary>
        public PlateResultVisual(PlateResult pr, GraphicObjectLayer layer)
            : base(pr.ModelObject, VisualObjectType.RESULT_OBJECT, layer)
        {
            this.mPlate = pr.ModelObject;
            this.mResult = pr;
            this.dataObject = pr;
        }
    }
}
