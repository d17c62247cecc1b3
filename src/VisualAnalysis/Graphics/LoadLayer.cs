using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// Base of the per-load-type layers; subclasses pass a display name, a load case, a parent
    /// layer and a filter property name.
    /// </summary>
    public class LoadLayer : GraphicObjectLayer
    {
        string serviceCase;

        /// <summary>
        /// A layer named name for the loads of one kind in the load case, added to parent and
        /// shown while the model filter's boolean property filterProperty (e.g. "ShowNodalLoads")
        /// is set.
        /// </summary>
        public LoadLayer(string name, LoadCase sc, GraphicObjectLayer parent, string filterProperty)
            : base(name, VAModelFilter.Filter, filterProperty, parent, "Loads")
        {
            serviceCase = sc?.Name;
        }

        /// <summary>
        /// The name of the load case whose loads this layer draws.
        /// </summary>
        public string ServiceCaseName => serviceCase;
    }
}
