// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: how the data is plotted.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PePlot {
        public PePlotOption Option { get; } = new PePlotOption();
        public DataShadows DataShadows { get; set; }
        public SGraphPlottingMethod Method { get; set; }
        public bool Show3dShadows { get; set; }
    }
}
