using Ab3d.Cameras;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.UI.Graphics;

using System.Windows.Media.Media3D;

namespace IXRARIX.VisualAnalysis.Graphics {
    /// <summary>
    /// Layer for 3-D springs models
    /// </summary>
    public class SpringLayer : GraphicObjectLayer {
    }
}
