// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: scrolling settings.
namespace Gigasoft.ProEssentials {
    public class PeScrollbar {
        public bool MouseDraggingX { get; set; }
        public bool MouseDraggingY { get; set; }
        public bool ScrollingHorzZoom { get; set; }
    }
}
