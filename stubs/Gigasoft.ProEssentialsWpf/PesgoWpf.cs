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
        public PeConfigure PeConfigure { get; private set; } = new PeConfigure();
        public PePlot PePlot { get; private set; } = new PePlot();
        public PeColor PeColor { get; private set; } = new PeColor();
        public PeUserInterface PeUserInterface { get; private set; } = new PeUserInterface();
        public PeData PeData { get; private set; } = new PeData();
        public PeGrid PeGrid { get; private set; } = new PeGrid();
        public PeString PeString { get; private set; } = new PeString();
        public PeLegend PeLegend { get; private set; } = new PeLegend();
        public PeFont PeFont { get; private set; } = new PeFont();
        public PeSpecial PeSpecial { get; private set; } = new PeSpecial();
        public PeAnnotation PeAnnotation { get; private set; } = new PeAnnotation();

        /// <summary>
        /// Puts every setting and data value back to its default (new setting groups).
        /// </summary>
        internal void ResetSettings() {
            PeConfigure = new PeConfigure();
            PePlot = new PePlot();
            PeColor = new PeColor();
            PeUserInterface = new PeUserInterface();
            PeData = new PeData();
            PeGrid = new PeGrid();
            PeString = new PeString();
            PeLegend = new PeLegend();
            PeFont = new PeFont();
            PeSpecial = new PeSpecial();
            PeAnnotation = new PeAnnotation();
            InvalidateVisual();
        }

        /// <summary>
        /// Asks for the control to be drawn again.
        /// </summary>
        public void Invalidate() {
            InvalidateVisual();
        }
    }
}
