// Stand-in for the outside DXF library, written from its callers: named colours.
namespace WW.Drawing {
    public static class ArgbColors {
        public static readonly ArgbColor Black = new ArgbColor(0xFF000000);
    }
}
