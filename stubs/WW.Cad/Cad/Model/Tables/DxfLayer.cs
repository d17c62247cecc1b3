// Stand-in for the outside DXF library, written from its callers: a named layer of a drawing.
namespace WW.Cad.Model.Tables {
    public class DxfLayer {
        public DxfLayer(string name) {
            Name = name;
        }

        public string Name { get; }
    }
}
