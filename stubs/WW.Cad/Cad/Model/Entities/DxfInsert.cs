// Stand-in for the outside DXF library, written from its callers and the public DXF format: an INSERT entity, which
// draws the entities of the block it names (group 2), moved from the block's base point to the insertion point
// (group 10, object coordinates), scaled (groups 41, 42, 43) and turned (group 50, degrees). The entities are
// handed to the graphics factory as themselves. Arrays of inserts (groups 70, 71) draw once.
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfInsert : DxfEntity {
        private string mBlockName;
        private Point3D mInsertionPoint;
        private Vector3D mScale;
        private double mRotation;

        public override void Draw(DrawContext.Wireframe drawContext, BaseWireframeGraphicsFactory graphicsFactory) {
            if (!drawContext.Model.Blocks.TryGetValue(mBlockName, out DxfBlock block)) {
                return;
            }
            Matrix4D placement = Matrix4D.Multiply(Matrix4D.ObjectToWorld(Normal),
                Matrix4D.Multiply(Matrix4D.Translation(mInsertionPoint.X, mInsertionPoint.Y, mInsertionPoint.Z),
                    Matrix4D.Multiply(Matrix4D.RotationZ(mRotation),
                        Matrix4D.Multiply(Matrix4D.Scaling(mScale.X, mScale.Y, mScale.Z),
                            Matrix4D.Translation(-block.BasePoint.X, -block.BasePoint.Y, -block.BasePoint.Z)))));
            DrawContext.Wireframe inner = drawContext.Within(placement);
            foreach (DxfEntity entity in block.Entities) {
                entity.Draw(inner, graphicsFactory);
            }
        }

        internal override void Read(DxfRecord record) {
            base.Read(record);
            mBlockName = record.String(2, string.Empty);
            mInsertionPoint = record.Point(10);
            mScale = new Vector3D(record.Double(41, 1.0), record.Double(42, 1.0), record.Double(43, 1.0));
            mRotation = record.Double(50) * System.Math.PI / 180;
        }
    }
}
