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
    }
}
