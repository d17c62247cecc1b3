// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: grid options.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeGridOption {
        public MultiAxisStyle MultiAxisStyle { get; set; }
    }
}
