// Stand-in for the outside DXF library, written from its callers and the public DXF format: one record of a text
// DXF file, that is its group 0 (the record type) and the groups (code and value) up to the next group 0.
using System.Collections.Generic;
using System.Globalization;
using WW.Math;

namespace WW.Cad.IO {
    internal sealed class DxfRecord {
        internal DxfRecord(string type) {
            Type = type;
        }

        internal string Type { get; }

        internal List<KeyValuePair<int, string>> Groups { get; } = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// The value of the first group with that code, or the fallback when the record has none.
        /// </summary>
        internal string String(int code, string fallback = null) {
            foreach (KeyValuePair<int, string> group in Groups) {
                if (group.Key == code) {
                    return group.Value;
                }
            }
            return fallback;
        }

        internal double Double(int code, double fallback = 0.0) {
            string value = String(code);
            return value == null ? fallback : Number(value);
        }

        internal int Int(int code) {
            return (int)Double(code);
        }

        /// <summary>
        /// The point whose X has the given code; its Y and Z have codes 10 and 20 above it.
        /// </summary>
        internal Point3D Point(int code) {
            return new Point3D(Double(code), Double(code + 10), Double(code + 20));
        }

        internal static double Number(string value) {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
