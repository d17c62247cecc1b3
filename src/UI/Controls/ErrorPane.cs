using System.Windows.Controls;

namespace IXRARIX.UI.Controls
{
    /// <summary>A pane that lists error messages (one line each).</summary>
    public class ErrorPane : ItemsControl
    {
    }
}
