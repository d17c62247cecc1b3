using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load on one object of the model (a node, member, plate, area or area side) in one load
    /// case. A load that is not yet in the project has ID 0; the <see cref="LoadManager"/> gives
    /// it a positive ID when it is added. Copies made with the copy constructors or
    /// <see cref="Clone"/> keep the ID (of <see cref="BaseData"/>), so a copy can serve as the template of a modification.
    /// </summary>
    public abstract class Load : BaseData
    {
        private const int mVersion = 20240601;

        private LoadCase mParent;
        private UserLoadHelper mUserLoadHelper;
        private object mVisual;

        protected Load()
        {
            mUserLoadHelper = UserLoadHelper.DummyHelper;
        }

        protected Load(Load other)
            : base(other)
        {
            mParent = other.mParent;
            mUserLoadHelper = other.mUserLoadHelper;
        }

        /// <summary>
        /// The case the load belongs to.
        /// </summary>
        public LoadCase Parent
        {
            get => mParent;
            set => mParent = value;
        }

        /// <summary>
        /// The case the load belongs to (another name of <see cref="Parent"/>).
        /// </summary>
        public LoadCase LoadCase => mParent;

        /// <summary>
        /// The model object the load is applied to.
        /// </summary>
        public abstract IBaseData DataElement { get; }

        /// <summary>
        /// The model object the load is applied to, as project data.
        /// </summary>
        public BaseData AssociatedData => DataElement as BaseData;

        /// <summary>
        /// The name of the loaded object, used when the load is written.
        /// </summary>
        public abstract string ElementName { get; }

        /// <summary>
        /// The drawing of the load, set by the graphics.
        /// </summary>
        public object Visual => mVisual;

        public bool HasVisual => mVisual != null;

        public void SetVisual(object visual)
        {
            mVisual = visual;
        }

        /// <summary>
        /// The user-load library entry, tributary sizes and sign that set the magnitude of a
        /// user load. Never null; a load that is not a user load holds the dummy helper.
        /// </summary>
        public UserLoadHelper UserLoadHelper => mUserLoadHelper;

        /// <summary>
        /// Whether the magnitude comes from a load of the user-load library.
        /// </summary>
        public bool IsUserLoad => mUserLoadHelper != null && !mUserLoadHelper.IsNone;

        /// <summary>
        /// Whether this kind of load can take its magnitude from the user-load library.
        /// </summary>
        public abstract bool CanBeUserLoad { get; }

        /// <summary>
        /// Makes the load a user load (or a plain load again, for a helper holding the "none"
        /// load) and sets its magnitude from the helper.
        /// </summary>
        public void AssignUserLoad(UserLoadHelper helper)
        {
            mUserLoadHelper = helper ?? UserLoadHelper.DummyHelper;
            if (IsUserLoad)
                ApplyUserLoad(mUserLoadHelper);
        }

        /// <summary>
        /// Sets the load's type and magnitude from a user load: the library pressure times the
        /// tributary sizes the kind of load needs.
        /// </summary>
        protected abstract void ApplyUserLoad(UserLoadHelper helper);

        /// <summary>
        /// A copy of the load, with the same ID, case and loaded object.
        /// </summary>
        public abstract Load Clone();

        /// <summary>
        /// Copies the values of the template (not the ID, the case or the loaded object) into
        /// this load; the template must be of the same kind.
        /// </summary>
        public virtual void Assign(Load template)
        {
            mUserLoadHelper = template.mUserLoadHelper;
        }

        /// <summary>
        /// Multiplies the magnitudes by the factor and then adds the increment to them. A user
        /// load stops being one, since its magnitude no longer matches the library.
        /// </summary>
        public virtual void Scale(double factor, double increment)
        {
            mUserLoadHelper = UserLoadHelper.DummyHelper;
        }

        /// <summary>
        /// Writes the load; its case writes the kind first so the right reader is used.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(ID);
            stream.Write(ElementName ?? string.Empty);
            mUserLoadHelper.Write(stream);
            WriteData(stream);
            stream.Write(mVersion);
        }

        /// <summary>
        /// Reads what <see cref="Write"/> wrote, finding the loaded object by its name.
        /// </summary>
        protected void Read(BinaryReader stream, LoadTargets targets)
        {
            int version = ReadFile.CheckVersion(stream, "Load", mVersion);
            ID = stream.ReadInt32();
            string element = stream.ReadString();
            mUserLoadHelper = UserLoadHelper.Read(stream);
            SetElement(targets, element);
            ReadData(stream, version);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        protected abstract void SetElement(LoadTargets targets, string name);

        protected abstract void WriteData(BinaryWriter stream);

        protected abstract void ReadData(BinaryReader stream, int version);

        /// <summary>
        /// Two loads are the same when they are of the same kind, load the same object, and
        /// hold the same values (the ID and case are not compared).
        /// </summary>
        public virtual bool IsSameLoad(Load other)
        {
            return other != null && other.GetType() == GetType() && ReferenceEquals(other.DataElement, DataElement)
                && mUserLoadHelper.IsSame(other.mUserLoadHelper);
        }

        /// <summary>
        /// The kind written before each load, read by <see cref="ReadLoad"/>.
        /// </summary>
        internal static byte Kind(Load load)
        {
            switch (load)
            {
                case NodeLoad _: return 1;
                case MemberLoad _: return 2;
                case PlateLoad _: return 3;
                case AreaLoad _: return 4;
                case AreaSideLoad _: return 5;
                default: throw new Core.Utility.IXRARIXException("Unknown load kind " + load.GetType().Name);
            }
        }

        /// <summary>
        /// Reads a load written after its <see cref="Kind"/>.
        /// </summary>
        internal static Load ReadLoad(BinaryReader stream, LoadTargets targets)
        {
            byte kind = stream.ReadByte();
            Load load;
            switch (kind)
            {
                case 1: load = new NodeLoad(); break;
                case 2: load = new MemberLoad(); break;
                case 3: load = new PlateLoad(); break;
                case 4: load = new AreaLoad(); break;
                case 5: load = new AreaSideLoad(); break;
                default: throw new Core.Utility.IXRARIXException("The file is damaged: unknown load kind " + kind);
            }
            load.Read(stream, targets);
            return load;
        }
    }
}
