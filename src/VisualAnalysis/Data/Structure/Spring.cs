using System.IO;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// An elastic support at a node: a translational or rotational spring along (or about) a
    /// direction, with a stiffness or infinitely stiff, acting both ways or in tension or
    /// compression only.
    /// </summary>
    public class Spring : StructureObject, System.ICloneable
    {
        private const int mVersion = 1;

        private Vector3D mDirection;

        public Spring(string name, Node node, IVector3D direction, double stiffness, DOFType type, bool infinitelyStiff, OneWayAction action)
            : base(name)
        {
            Node = node;
            mDirection = new Vector3D(direction.X, direction.Y, direction.Z, true);
            Stiffness = stiffness;
            SpringType = type;
            InfinitelyStiff = infinitelyStiff;
            Action = action;
        }

        public Spring(Spring other)
            : base(other)
        {
            Node = other.Node;
            mDirection = new Vector3D(other.mDirection);
            Stiffness = other.Stiffness;
            SpringType = other.SpringType;
            InfinitelyStiff = other.InfinitelyStiff;
            Action = other.Action;
        }

        public Spring(BinaryReader stream, VAModel model)
            : base(string.Empty)
        {
            int version = ReadFile.CheckVersion(stream, "Spring", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            Node = model.ReadNode(stream);
            mDirection = new Vector3D(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
            Stiffness = stream.ReadDouble();
            SpringType = (DOFType)stream.ReadInt32();
            InfinitelyStiff = stream.ReadBoolean();
            Action = (OneWayAction)stream.ReadInt32();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            model.WriteNode(stream, Node);
            stream.Write(mDirection.X);
            stream.Write(mDirection.Y);
            stream.Write(mDirection.Z);
            stream.Write(Stiffness);
            stream.Write((int)SpringType);
            stream.Write(InfinitelyStiff);
            stream.Write((int)Action);
            stream.Write(mVersion);
        }

        object System.ICloneable.Clone() => new Spring(this);

        /// <summary>
        /// Takes every value of the template but its ID and selection.
        /// </summary>
        public void CopyFrom(Spring template)
        {
            Name = template.Name;
            Node = template.Node;
            mDirection = new Vector3D(template.mDirection);
            Stiffness = template.Stiffness;
            SpringType = template.SpringType;
            InfinitelyStiff = template.InfinitelyStiff;
            Action = template.Action;
        }

        public Node Node { get; set; }

        /// <summary>
        /// Where the spring is: at its node.
        /// </summary>
        public IPoint3D Location => Node;

        /// <summary>
        /// The unit direction the spring acts along (or about).
        /// </summary>
        public IVector3D Direction => mDirection;

        /// <summary>
        /// The direction's components; setting one renormalizes the direction.
        /// </summary>
        public double DirectionX { get => mDirection.X; set => SetDirection(value, mDirection.Y, mDirection.Z); }

        public double DirectionY { get => mDirection.Y; set => SetDirection(mDirection.X, value, mDirection.Z); }

        public double DirectionZ { get => mDirection.Z; set => SetDirection(mDirection.X, mDirection.Y, value); }

        private void SetDirection(double x, double y, double z)
        {
            var d = new Vector3D(x, y, z);
            if (d.Normalize() == null)
                mDirection = d;
        }

        /// <summary>
        /// The global axis the spring acts along, or Skewed; setting an axis points the spring along it.
        /// </summary>
        public VectorDirection SpringDirection
        {
            get => mDirection.Direction();
            set => mDirection.MoveTo(value);
        }

        public DOFType SpringType { get; set; }

        /// <summary>
        /// Force per length, or moment per radian for a rotational spring.
        /// </summary>
        public double Stiffness { get; set; }

        public bool InfinitelyStiff { get; set; }

        public OneWayAction Action { get; set; }
    }
}
