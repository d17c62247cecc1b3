// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: legend settings.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeLegend {
        public PeValues<LineType> SubsetLineTypes { get; } = new PeValues<LineType>();
        public PeValues<PointType> SubsetPointTypes { get; } = new PeValues<PointType>();
        public bool SimplePoint { get; set; }
        public bool SimpleLine { get; set; }
        public LegendStyle Style { get; set; }
    }
}
