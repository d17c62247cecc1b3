// Stand-in for the outside DXF library, written from its callers and the public DXF format: writes the groups of a
// text DXF file, each as a line with its code and a line with its value.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO {
    internal sealed class DxfGroupWriter : IDisposable {
        private readonly StreamWriter mWriter;

        internal DxfGroupWriter(string fileName) {
            mWriter = new StreamWriter(fileName, false, new UTF8Encoding(false)) { NewLine = "\r\n" };
        }

        internal void Write(int code, string value) {
            mWriter.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            mWriter.WriteLine(value);
        }

        internal void Write(int code, int value) {
            Write(code, value.ToString(CultureInfo.InvariantCulture));
        }

        internal void Write(int code, double value) {
            Write(code, value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// X under the given code, Y and Z under the codes 10 and 20 above it.
        /// </summary>
        internal void Write(int code, Point3D point) {
            Write(code, point.X);
            Write(code + 10, point.Y);
            Write(code + 20, point.Z);
        }

        /// <summary>
        /// Starts an entity record: its type and its layer ("0" when it has none).
        /// </summary>
        internal void Start(string type, DxfLayer layer) {
            Write(0, type);
            Write(8, layer == null ? "0" : layer.Name);
        }

        public void Dispose() {
            mWriter.Dispose();
        }
    }
}
