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
    }
}
