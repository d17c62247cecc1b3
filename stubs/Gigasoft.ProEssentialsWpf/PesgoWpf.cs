// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the scientific graph
// control. A plain WPF control: it keeps every setting and data value it is handed, grouped as the callers reach
// them (PeData, PeString, ...), so they can be read back. It draws no chart.
using System.Windows.Controls;

namespace Gigasoft.ProEssentials {
    public class PesgoWpf : Control {
        public PesgoWpf() {
            PeFunction = new PeFunction(this);
        }

        public PeFunction PeFunction { get; }
        public PeConfigure PeConfigure { get; } = new PeConfigure();
        public PePlot PePlot { get; } = new PePlot();
        public PeColor PeColor { get; } = new PeColor();
        public PeUserInterface PeUserInterface { get; } = new PeUserInterface();
        public PeData PeData { get; } = new PeData();
        public PeGrid PeGrid { get; } = new PeGrid();
        public PeString PeString { get; } = new PeString();
        public PeLegend PeLegend { get; } = new PeLegend();
        public PeFont PeFont { get; } = new PeFont();
        public PeSpecial PeSpecial { get; } = new PeSpecial();
        public PeAnnotation PeAnnotation { get; } = new PeAnnotation();

        /// <summary>
        /// Asks for the control to be drawn again.
        /// </summary>
        public void Invalidate() {
            InvalidateVisual();
        }
    }
}
