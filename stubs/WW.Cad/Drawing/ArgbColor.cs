// Stand-in for the outside DXF library, written from its callers: a colour as alpha, red, green and blue bytes.
namespace WW.Drawing {
    public struct ArgbColor {
        internal ArgbColor(uint argb) {
            Argb = argb;
        }

        internal uint Argb { get; }
    }
}
