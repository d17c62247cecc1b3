// Stand-in for the outside DXF library, written from its callers: DWG is a closed binary format, so DWG is not
// supported by this stand-in and writing one fails with NotSupportedException.
using System;
using WW.Cad.Model;

namespace WW.Cad.IO {
    public static class DwgWriter {
        public static void Write(string fileName, DxfModel model) {
            throw new NotSupportedException("DWG is not supported by this stand-in; export as DXF.");
        }
    }
}
