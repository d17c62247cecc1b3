// Part of the stand-in for the outside DirectX renderer (Ab3d.DXEngine), written from its callers: how WPF
// materials are turned into renderer materials.
namespace Ab3d.DirectX.Materials
{
    /// <summary>Settings for converting WPF materials.</summary>
    public static class WpfMaterial
    {
        /// <summary>Pixel size of the texture a gradient brush is drawn into (WPF draws gradients itself here).</summary>
        public static int DefaultGradientBrushTextureSize { get; set; } = 256;
    }
}
