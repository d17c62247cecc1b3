// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: export settings.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeDialog {
        public bool AllowSvgExport { get; set; }
        public ExportSizeDef ExportSizeDef { get; set; }
        public ExportTypeDef ExportTypeDef { get; set; }
        public ExportDestDef ExportDestDef { get; set; }
        public string ExportUnitXDef { get; set; }
        public string ExportUnitYDef { get; set; }
        public int ExportImageDpi { get; set; }
    }
}
