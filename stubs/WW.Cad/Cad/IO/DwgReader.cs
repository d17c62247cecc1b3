// Stand-in for the outside DXF library, written from its callers: DWG is a closed binary format, so DWG is not
// supported by this stand-in and reading one fails with NotSupportedException.
using System;
using System.IO;
using WW.Cad.Model;

namespace WW.Cad.IO {
    public static class DwgReader {
        public static DxfModel Read(Stream stream) {
            throw new NotSupportedException("DWG is not supported by this stand-in; save the drawing as DXF.");
        }
    }
}
