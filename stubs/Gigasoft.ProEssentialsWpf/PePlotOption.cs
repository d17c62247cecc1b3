// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: plotting options.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    /// <summary>
    /// Only keeps the plotting options it is given; unlike the real control, setting one changes no
    /// drawing.
    /// </summary>
    public class PePlotOption {
        public bool BarGlassEffect { get; set; }
        public BevelStyle AreaBevelStyle { get; set; }
        public SplineBevelStyle SplineBevelStyle { get; set; }
        public PlotGradientStyle PointGradientStyle { get; set; }
        public int LineSymbolThickness { get; set; }
        public int AreaBorder { get; set; }
        public bool NullDataGaps { get; set; }
        public double LineGapThreshold { get; set; }
        public int GradientBars { get; set; }
        public bool LineShadows { get; set; }
    }
}
