// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the labels put on the
// chart: marks along the X axis (a position and its text) and labels at data points (X, Y and text), each by index,
// shown only while Show is set.
namespace Gigasoft.ProEssentials {
    public class PeAnnotation {
        public bool Show { get; set; }
        public PeLineAnnotation Line { get; } = new PeLineAnnotation();
        public PeGraphAnnotation Graph { get; } = new PeGraphAnnotation();
    }

    public class PeLineAnnotation {
        public PeValues<double> XAxis { get; } = new PeValues<double>();
        public PeValues<string> XAxisText { get; } = new PeValues<string>();
    }

    public class PeGraphAnnotation {
        public PeValues<double> X { get; } = new PeValues<double>();
        public PeValues<double> Y { get; } = new PeValues<double>();
        public PeValues<string> Text { get; } = new PeValues<string>();
    }
}
