namespace IXRARIX.UI.Graphics
{
    /// <summary>The view filter a visual follows for its colours, its quality and highlighting.</summary>
    public interface IBaseFilter
    {
        /// <summary>How objects are coloured.</summary>
        ColorMode ColorMode { get; }

        /// <summary>True when selected objects are drawn strongly and the rest hazy.</summary>
        bool HighLightViewMode { get; }

        /// <summary>True for the solid picture view, false for the line view.</summary>
        bool PictureView { get; }

        /// <summary>How solid the picture view is.</summary>
        GraphicQuality DrawingQuality { get; }
    }
}
