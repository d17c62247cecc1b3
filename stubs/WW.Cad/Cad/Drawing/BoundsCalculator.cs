// Stand-in for the outside DXF library, written from its callers: the box around everything a model draws, with
// circles, arcs and ellipses divided as the configuration says.
using System.Collections.Generic;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Drawing;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Cad.Drawing {
    /// <summary>
    /// Finds the model's box by drawing its model space into a private collector, which widens one
    /// box with every dot, line end and path point. Shapes are flattened to paths first, and
    /// one-figure paths count like any path.
    /// </summary>
    public class BoundsCalculator {
        private readonly GraphicsConfig mConfig;

        public BoundsCalculator(GraphicsConfig config) {
            mConfig = config;
        }

        public Bounds3D Bounds { get; private set; } = new Bounds3D();

        public void GetBounds(DxfModel model) {
            var collector = new Collector();
            model.Draw(new DrawContext.Wireframe.ModelSpace(model, mConfig, Matrix4D.Identity), collector);
            Bounds = collector.Bounds;
        }

        private sealed class Collector : BaseWireframeGraphicsFactory {
            internal readonly Bounds3D Bounds = new Bounds3D();

            public override void CreateDot(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D position) {
                Bounds.Update((Point3D)position);
            }

            public override void CreateLine(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end) {
                Bounds.Update((Point3D)start);
                Bounds.Update((Point3D)end);
            }

            public override void CreatePath(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool correctForBackground) {
                foreach (Polyline4D path in polylines) {
                    foreach (Vector4D v in path) {
                        Bounds.Update((Point3D)v);
                    }
                }
            }

            public override void CreatePathAsOne(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool correctForBackground) {
                CreatePath(entity, drawContext, color, forText, polylines, fill, correctForBackground);
            }

            public override void CreateShape(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape) {
                CreatePath(entity, drawContext, color, forText, shape.ToPolylines4D(-1), false, false);
            }
        }
    }
}
