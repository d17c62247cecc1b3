namespace IXRARIX.UI.Controls
{
    /// <summary>A ColorContourBar standing upright; its changes are sent through VerticalLinearGradientBrushChanged.</summary>
    public class VerticalColorContourBar : ColorContourBar
    {
        public VerticalColorContourBar()
        {
            Width = 80;
            Height = 300;
        }

        protected override bool Vertical => true;

        /// <summary>Raised when the user changes the shown range.</summary>
        public event LinearGradientBrushChangedEventHandler VerticalLinearGradientBrushChanged;

        protected override void OnGradientChanged(LinearGradientBrushChangedEventArgs e)
        {
            base.OnGradientChanged(e);
            VerticalLinearGradientBrushChanged?.Invoke(this, e);
        }
    }
}
