// Stand-in for the outside DXF library, written from its callers: a drawing as layers, model-space entities and the
// blocks that inserts draw. Like every DXF drawing it starts with layer "0".
using System;
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Drawing;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

namespace WW.Cad.Model {
    public class DxfModel {
        public DxfModel() : this(DxfVersion.Dxf12) { }

        public DxfModel(DxfVersion version) {
            Version = version;
            Layers.Add(new DxfLayer("0"));
        }

        internal DxfVersion Version { get; }

        public List<DxfLayer> Layers { get; } = new List<DxfLayer>();

        public List<DxfEntity> Entities { get; } = new List<DxfEntity>();

        /// <summary>
        /// Block definitions by name (DXF names ignore case).
        /// </summary>
        internal Dictionary<string, DxfBlock> Blocks { get; } = new Dictionary<string, DxfBlock>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Draws every model-space entity, in order.
        /// </summary>
        public void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            foreach (DxfEntity entity in Entities) {
                entity.Draw(drawContext, graphicsFactory);
            }
        }

        /// <summary>
        /// The layer of that name (ignoring case), added when the model has none.
        /// </summary>
        internal DxfLayer GetLayer(string name) {
            DxfLayer layer = Layers.FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
            if (layer == null) {
                layer = new DxfLayer(name);
                Layers.Add(layer);
            }
            return layer;
        }
    }
}
