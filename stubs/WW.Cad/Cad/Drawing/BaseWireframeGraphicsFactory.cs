// Stand-in for the outside DXF library, written from its callers: receives what a drawing pass draws. This base
// draws nothing; subclasses override the calls they want. Points come as dots, lines as lines, polylines as paths,
// solids and 3D faces as paths that make one figure, and circles, arcs and ellipses as shapes.
using System.Collections.Generic;
using WW.Cad.Model.Entities;
using WW.Drawing;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Cad.Drawing {
    public class BaseWireframeGraphicsFactory {
        public virtual void CreateDot(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D position) { }

        public virtual void CreateLine(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end) { }

        public virtual void CreatePath(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool correctForBackground) { }

        /// <summary>
        /// Like CreatePath, for paths that make up one figure (a solid or a 3D face).
        /// </summary>
        public virtual void CreatePathAsOne(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill, bool correctForBackground) { }

        public virtual void CreateShape(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape) { }
    }
}
