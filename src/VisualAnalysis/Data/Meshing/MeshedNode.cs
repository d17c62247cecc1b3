using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Meshing
{
    /// <summary>
    /// A node made by meshing an area: not part of the model, but analysed and reported like a
    /// node. Results name it as their model object.
    /// </summary>
    public class MeshedNode : Node
    {
        private const int mVersion = 1;

        public MeshedNode(double x, double y, double z, string name, int areaID)
            : base(x, y, z, name)
        {
            AreaID = areaID;
        }

        public MeshedNode(BinaryReader stream)
            : base(ReadVersion(stream))
        {
            AreaID = stream.ReadInt32();
            ReadFile.DoubleCheckVersion(stream, mVersion);
        }

        private static BinaryReader ReadVersion(BinaryReader stream)
        {
            ReadFile.CheckVersion(stream, "Meshed Node", mVersion);
            return stream;
        }

        public new void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            base.Write(stream);
            stream.Write(AreaID);
            stream.Write(mVersion);
        }

        /// <summary>
        /// The ID of the area whose mesh made the node.
        /// </summary>
        public int AreaID { get; }

        /// <summary>
        /// The box around the node (a point).
        /// </summary>
        public Box3D Bounds => new Box3D(Location, Location);
    }
}
