// Stand-in for the outside DXF library, written from its callers and the public DXF format: writes a DxfModel as a
// release 12 (AC1009) text DXF file: the layer table and the model-space entities POINT, LINE, CIRCLE, SOLID and 3D
// POLYLINE, the ones the callers create. Other entities and binary DXF are refused with NotSupportedException.
using System;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

namespace WW.Cad.IO {
    public static class DxfWriter {
        public static void Write(string fileName, DxfModel model, bool binary) {
            if (binary) {
                throw new NotSupportedException("Binary DXF is not supported by this stand-in.");
            }
            if (model.Version != DxfVersion.Dxf12) {
                throw new NotSupportedException("This stand-in writes DXF release 12 only.");
            }
            using (var writer = new DxfGroupWriter(fileName)) {
                writer.Write(0, "SECTION");
                writer.Write(2, "HEADER");
                writer.Write(9, "$ACADVER");
                writer.Write(1, "AC1009");
                writer.Write(0, "ENDSEC");

                writer.Write(0, "SECTION");
                writer.Write(2, "TABLES");
                writer.Write(0, "TABLE");
                writer.Write(2, "LTYPE");
                writer.Write(70, 1);
                writer.Write(0, "LTYPE");
                writer.Write(2, "CONTINUOUS");
                writer.Write(70, 0);
                writer.Write(3, "Solid line");
                writer.Write(72, 65);
                writer.Write(73, 0);
                writer.Write(40, 0.0);
                writer.Write(0, "ENDTAB");
                writer.Write(0, "TABLE");
                writer.Write(2, "LAYER");
                writer.Write(70, model.Layers.Count);
                foreach (DxfLayer layer in model.Layers) {
                    writer.Write(0, "LAYER");
                    writer.Write(2, layer.Name);
                    writer.Write(70, 0);
                    writer.Write(62, 7);
                    writer.Write(6, "CONTINUOUS");
                }
                writer.Write(0, "ENDTAB");
                writer.Write(0, "ENDSEC");

                writer.Write(0, "SECTION");
                writer.Write(2, "ENTITIES");
                foreach (DxfEntity entity in model.Entities) {
                    entity.Write(writer);
                }
                writer.Write(0, "ENDSEC");
                writer.Write(0, "EOF");
            }
        }
    }
}
