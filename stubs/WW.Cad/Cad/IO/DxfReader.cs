// Stand-in for the outside DXF library, written from its callers and the public DXF format: reads a text DXF file
// into a DxfModel. It reads the layer table, the blocks and, in model space and in blocks, the entities POINT, LINE,
// CIRCLE, ARC, ELLIPSE, LWPOLYLINE, POLYLINE (2D and 3D; meshes and polyface meshes are skipped), 3DFACE, SOLID,
// INSERT and REGION (whose ACIS outline is not decoded, so a region draws nothing). Other entities and the header are
// skipped. Binary DXF is not supported.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using WW.Cad.Model;
using WW.Cad.Model.Entities;

namespace WW.Cad.IO {
    public static class DxfReader {
        public static DxfModel Read(Stream stream) {
            var model = new DxfModel();
            string section = null;
            DxfBlock block = null;
            DxfEntity polyline = null;
            foreach (DxfRecord record in ReadRecords(stream)) {
                switch (record.Type) {
                    case "SECTION":
                        section = record.String(2);
                        continue;
                    case "ENDSEC":
                        section = null;
                        continue;
                    case "LAYER":
                        if (section == "TABLES") {
                            model.GetLayer(record.String(2, "0"));
                        }
                        continue;
                    case "BLOCK":
                        block = new DxfBlock(record.Point(10));
                        model.Blocks[record.String(2, string.Empty)] = block;
                        continue;
                    case "ENDBLK":
                        block = null;
                        continue;
                    case "VERTEX":
                        (polyline as DxfPolyline2D)?.ReadVertex(record);
                        (polyline as DxfPolyline3D)?.ReadVertex(record);
                        continue;
                    case "SEQEND":
                        polyline = null;
                        continue;
                }
                // Group 67 set to 1 puts an entity in paper space; the model holds model space.
                if ((section != "ENTITIES" && block == null) || record.Int(67) == 1) {
                    continue;
                }
                DxfEntity entity = Create(record);
                polyline = entity;
                if (entity != null) {
                    entity.Layer = model.GetLayer(record.String(8, "0"));
                    entity.Read(record);
                    (block == null ? model.Entities : block.Entities).Add(entity);
                }
            }
            return model;
        }

        private static DxfEntity Create(DxfRecord record) {
            switch (record.Type) {
                case "POINT": return new DxfPoint(0, 0, 0);
                case "LINE": return new DxfLine(default, default);
                case "CIRCLE": return new DxfCircle();
                case "ARC": return new DxfArc();
                case "ELLIPSE": return new DxfEllipse();
                case "LWPOLYLINE": return new DxfLwPolyline();
                case "POLYLINE":
                    // Flag 8 marks a 3D polyline, 16 a polygon mesh and 64 a polyface mesh.
                    int flags = record.Int(70);
                    return (flags & (16 | 64)) != 0 ? null : (flags & 8) != 0 ? new DxfPolyline3D() : new DxfPolyline2D();
                case "3DFACE": return new Dxf3DFace();
                case "SOLID": return new DxfSolid();
                case "INSERT": return new DxfInsert();
                case "REGION": return new DxfRegion();
                default: return null;
            }
        }

        private static List<DxfRecord> ReadRecords(Stream stream) {
            var records = new List<DxfRecord>();
            DxfRecord record = null;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true)) {
                string codeLine;
                while ((codeLine = reader.ReadLine()) != null) {
                    if (codeLine.StartsWith("AutoCAD Binary DXF", StringComparison.Ordinal)) {
                        throw new NotSupportedException("Binary DXF is not supported by this stand-in.");
                    }
                    int code = int.Parse(codeLine.Trim(), CultureInfo.InvariantCulture);
                    string value = (reader.ReadLine() ?? string.Empty).Trim();
                    if (code != 0) {
                        record?.Groups.Add(new KeyValuePair<int, string>(code, value));
                    } else if (value == "EOF") {
                        break;
                    } else {
                        record = new DxfRecord(value);
                        records.Add(record);
                    }
                }
            }
            return records;
        }
    }
}
