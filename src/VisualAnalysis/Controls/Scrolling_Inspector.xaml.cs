/*
 * Wraps an inspector in a user control, passing the Inspector property straight through to the
 * inner element named Control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// Interaction logic for ScrollingInspector.xaml
    /// </summary>
    public partial class ScrollingInspector : UserControl
    {
        public ScrollingInspector()
        {
            InitializeComponent();
        }

        public UI.Inspector.Inspector Inspector { get { return Control.Inspector; } set { Control.Inspector = value; } }
    }
}
