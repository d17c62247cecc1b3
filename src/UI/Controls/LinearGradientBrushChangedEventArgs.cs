using System;
using System.Windows.Media;

namespace IXRARIX.UI.Controls
{
    /// <summary>The new gradient of a contour bar whose range or colours the user changed.</summary>
    public class LinearGradientBrushChangedEventArgs : EventArgs
    {
        public LinearGradientBrushChangedEventArgs(LinearGradientBrush newGradientBrush)
        {
            NewGradientBrush = newGradientBrush;
        }

        public LinearGradientBrush NewGradientBrush { get; }
    }
}
