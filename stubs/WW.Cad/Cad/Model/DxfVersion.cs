// Stand-in for the outside DXF library, written from its callers: the DXF release a model is written as. The
// callers ask for 12; the stand-in writes release 12 (AC1009) text DXF, which every CAD program reads.
namespace WW.Cad.Model {
    public enum DxfVersion {
        Dxf12 = 12
    }
}
