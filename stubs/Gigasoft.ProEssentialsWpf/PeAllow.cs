// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: allowed interactions.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeAllow {
        public bool FocalRect { get; set; }
        public AllowZooming Zooming { get; set; }
        public ZoomStyle ZoomStyle { get; set; }
    }
}
