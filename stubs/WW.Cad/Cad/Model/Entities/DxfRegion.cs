// Stand-in for the outside DXF library, written from its callers and the public DXF format: a REGION entity. Its
// outline is stored as ACIS solid-modeler data, which this stand-in does not decode: a region is read (it counts on
// its layer) but draws nothing.
using WW.Cad.Drawing;

namespace WW.Cad.Model.Entities {
    public class DxfRegion : DxfEntity {
        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            // The outline is ACIS data, which is not decoded: there is nothing to draw.
        }
    }
}
