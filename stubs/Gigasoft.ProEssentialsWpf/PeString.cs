// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: titles and labels.
namespace Gigasoft.ProEssentials {
    public class PeString {
        public string MainTitle { get; set; }
        public string SubTitle { get; set; }
        public string YAxisLabel { get; set; }
        public string XAxisLabel { get; set; }
        public PeValues<string> SubsetLabels { get; } = new PeValues<string>();
        /// <summary>Extra subtitle lines under the main title, by line index.</summary>
        public PeValues<string> MultiSubTitles { get; } = new PeValues<string>();
        /// <summary>Title lines along the bottom of the chart, by line index.</summary>
        public PeValues<string> MultiBottomTitles { get; } = new PeValues<string>();
    }
}
