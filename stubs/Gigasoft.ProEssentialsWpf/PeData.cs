// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the plotted data:
// Subsets series of Points values each, with X and Y per subset and point.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeData {
        public int Subsets { get; set; }
        public int Points { get; set; }
        public double NullDataValue { get; set; }
        public double NullDataValueX { get; set; }
        public PeDataValues X { get; } = new PeDataValues();
        public PeDataValues Y { get; } = new PeDataValues();
        public bool AutoScaleData { get; set; }
        public DataPrecision Precision { get; set; }
    }
}
