// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: drawing settings.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeConfigure {
        public bool PrepareImages { get; set; }
        public TextShadows TextShadows { get; set; }
        public RenderEngine RenderEngine { get; set; }
        public bool AntiAliasGraphics { get; set; }
        public bool AntiAliasText { get; set; }
        public TABorder BorderTypes { get; set; }
        /// <summary>Margins around the chart image, in the control's units.</summary>
        public int ImageAdjustTop { get; set; }
        public int ImageAdjustBottom { get; set; }
        public int ImageAdjustLeft { get; set; }
        public int ImageAdjustRight { get; set; }
    }
}
