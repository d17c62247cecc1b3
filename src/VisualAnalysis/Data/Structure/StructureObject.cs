using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The base of the model's objects (nodes, members, plates, areas, …): named, numbered and
    /// selectable project data.
    /// </summary>
    public class StructureObject : BaseData
    {
        /// <summary>
        /// What a move command moves, and where to.
        /// </summary>
        public enum MoveMethod
        {
            /// <summary>Only the selected objects, by the offset given.</summary>
            Selected,
            /// <summary>The whole model, by the offset given.</summary>
            EntireModel,
            /// <summary>The whole model so that its geometric center is at the origin.</summary>
            EntireModelToGeometricCenter,
            /// <summary>The whole model so that its minimum coordinates are at the origin.</summary>
            EntireModelOriginAtMinCoordinate,
            /// <summary>The whole model so that the point given becomes the origin.</summary>
            MoveOrigin
        }

        public StructureObject(string name)
            : base(name)
        {
        }

        public StructureObject(StructureObject other)
            : base(other)
        {
        }

        /// <summary>
        /// The point a note's leader points to: a node or vertex itself, the middle of a member,
        /// cable or area side, the centroid of a plate or panel, a spring's node; null for an
        /// object with no location yet.
        /// </summary>
        public IPoint3D AnnotationPoint
        {
            get
            {
                switch (this)
                {
                    case IPoint3D point: return point;
                    case Member m: return m.Node1 != null && m.Node2 != null ? m.MidPoint() : null;
                    case Cable c: return c.Node1 != null && c.Node2 != null ? new Point3D((c.Node1.X + c.Node2.X) / 2, (c.Node1.Y + c.Node2.Y) / 2, (c.Node1.Z + c.Node2.Z) / 2) : null;
                    case AreaSide s: return s.V1 != null && s.V2 != null ? s.MidPoint() : null;
                    case Plate p: return p.NodeCount >= 3 ? p.Centroid : null;
                    case Panel panel: return panel.Vertices.Count > 0 ? panel.Centroid : null;
                    case Spring spring: return spring.Node;
                    default: return null;
                }
            }
        }
    }
}
