// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: which parts of the chart
// answer a click.
namespace Gigasoft.ProEssentials {
    public class PeHotSpot {
        public bool Data { get; set; }
    }
}
