namespace IXRARIX.VisualAnalysis.Graphics {
    /// <summary>
    /// Layer for 3-D fondation design models
    /// </summary>
    public class FoundationLayer : IXRARIX.UI.Graphics.GraphicObjectLayer {
    }
}
