namespace IXRARIX.UI.Controls
{
    /// <summary>Handler of a contour bar's gradient change.</summary>
    public delegate void LinearGradientBrushChangedEventHandler(object sender, LinearGradientBrushChangedEventArgs e);
}
