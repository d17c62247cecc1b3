// Stand-in for the outside DXF library, written from its callers: what a drawing pass draws (the model), how (the
// configuration) and where (the transform from the entities' coordinates to the output).
using WW.Cad.Model;
using WW.Math;

namespace WW.Cad.Drawing {
    public abstract class DrawContext {
        public class Wireframe : DrawContext {
            internal Wireframe(DxfModel model, GraphicsConfig config, Matrix4D transform) {
                Model = model;
                Config = config;
                Transform = transform;
            }

            public DxfModel Model { get; }
            public GraphicsConfig Config { get; }
            internal Matrix4D Transform { get; }

            /// <summary>
            /// The same pass with the given transform applied before this one's (for the entities of a block).
            /// </summary>
            internal Wireframe Within(Matrix4D inner) {
                return new Wireframe(Model, Config, Matrix4D.Multiply(Transform, inner));
            }

            /// <summary>
            /// Draws the model space of a model.
            /// </summary>
            public class ModelSpace : Wireframe {
                public ModelSpace(DxfModel model, GraphicsConfig config, Matrix4D transform) : base(model, config, transform) { }
            }
        }
    }
}
