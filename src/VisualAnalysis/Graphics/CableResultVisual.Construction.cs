using System.Collections.Generic;
using System.Windows.Media.Media3D;

using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class CableResultVisual
    {
        static CableResultVisual()
        {
            // Shared drawing objects follow the preferences, as for the other result visuals.
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// The results-view visual of a cable: drawn along its displaced catenary and coloured by
        /// the chosen result; its data object is the result.
        /// </summary>
        public CableResultVisual(CableResult cr, GraphicObjectLayer layer)
            : base(cr.ModelObject, VisualObjectType.RESULT_OBJECT, layer)
        {
            mResult = cr;
            // Empty until SetupGeometry fills it; UpdateResult clears it to force a rebuild.
            sectionOffsets = new List<Vector3D>();
            dataObject = cr;
        }
    }
}
