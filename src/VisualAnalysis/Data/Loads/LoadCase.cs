using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A case of the project that produces results. Cases that hold loads (service cases) keep
    /// them here; the <see cref="LoadManager"/> gives each case a unique positive ID.
    /// </summary>
    public abstract class LoadCase : BaseData, IResultParent
    {
        private const int mVersion = 20240601;

        private bool mIncludeInAnalysis = true;
        private readonly List<Load> mLoads = new List<Load>();
        private IReadOnlyList<AreaMemberLoad> mGeneratedMemberLoads = new List<AreaMemberLoad>();
        private IReadOnlyList<AreaPlateLoad> mGeneratedPlateLoads = new List<AreaPlateLoad>();
        private object mVisual;

        protected LoadCase(string name)
            : base(name)
        {
        }

        /// <summary>
        /// A copy with the same ID and values; the loads are not copied.
        /// </summary>
        protected LoadCase(LoadCase other)
            : base(other)
        {
            mIncludeInAnalysis = other.mIncludeInAnalysis;
        }

        public bool IncludeInAnalysis
        {
            get => mIncludeInAnalysis;
            set => mIncludeInAnalysis = value;
        }

        /// <summary>
        /// The name, marked when the case is left out of the analysis.
        /// </summary>
        public string NameWithStatus => mIncludeInAnalysis ? Name : Name + " (not analyzed)";

        /// <summary>
        /// A line describing the case; by default its name.
        /// </summary>
        public virtual string Information => Name;

        /// <summary>
        /// Whether loads can be added to the case.
        /// </summary>
        public virtual bool AcceptsNewLoads => false;

        public IReadOnlyList<Load> Loads => mLoads;

        public int LoadCount => mLoads.Count;

        public IEnumerable<NodeLoad> NodeLoads => mLoads.OfType<NodeLoad>();

        public IEnumerable<MemberLoad> MemberLoads => mLoads.OfType<MemberLoad>();

        public IEnumerable<PlateLoad> PlateLoads => mLoads.OfType<PlateLoad>();

        public IEnumerable<AreaLoad> AreaLoads => mLoads.OfType<AreaLoad>();

        public IEnumerable<AreaSideLoad> AreaSideLoads => mLoads.OfType<AreaSideLoad>();

        /// <summary>
        /// The member loads the load generation made from the case's area loads.
        /// </summary>
        public IReadOnlyList<AreaMemberLoad> GeneratedMemberLoads => mGeneratedMemberLoads;

        /// <summary>
        /// The plate loads the load generation made from the case's area loads.
        /// </summary>
        public IReadOnlyList<AreaPlateLoad> GeneratedPlateLoads => mGeneratedPlateLoads;

        /// <summary>
        /// Replaces the generated loads (by the load generation) or clears them (null).
        /// </summary>
        public void SetGeneratedLoads(IEnumerable<AreaMemberLoad> memberLoads, IEnumerable<AreaPlateLoad> plateLoads)
        {
            mGeneratedMemberLoads = memberLoads?.ToList() ?? new List<AreaMemberLoad>();
            mGeneratedPlateLoads = plateLoads?.ToList() ?? new List<AreaPlateLoad>();
        }

        public bool ContainsLoad(Load load) => mLoads.Contains(load);

        public object Visual => mVisual;

        public void SetVisual(object visual)
        {
            mVisual = visual;
        }

        internal void AddLoad(Load load)
        {
            load.Parent = this;
            mLoads.Add(load);
        }

        internal bool RemoveLoad(Load load) => mLoads.Remove(load);

        internal void ClearLoads() => mLoads.Clear();

        public abstract IResultParent Clone();

        /// <summary>
        /// Copies the template's values (not the ID or loads) into this case.
        /// </summary>
        public virtual void Assign(LoadCase template)
        {
            Name = template.Name;
            mIncludeInAnalysis = template.mIncludeInAnalysis;
        }

        /// <summary>
        /// Writes the case's values and its loads.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(ID);
            stream.Write(Name ?? string.Empty);
            stream.Write(mIncludeInAnalysis);
            WriteData(stream);
            stream.Write(mLoads.Count);
            foreach (var load in mLoads)
            {
                stream.Write(Load.Kind(load));
                load.Write(stream);
            }
            stream.Write(mVersion);
        }

        /// <summary>
        /// Reads what <see cref="Write"/> wrote into this case.
        /// </summary>
        protected void ReadCase(BinaryReader stream, LoadTargets targets)
        {
            int version = ReadFile.CheckVersion(stream, GetType().Name, mVersion);
            ID = stream.ReadInt32();
            Name = stream.ReadString();
            mIncludeInAnalysis = stream.ReadBoolean();
            ReadData(stream, version);
            int count = stream.ReadInt32();
            mLoads.Clear();
            for (int i = 0; i < count; ++i)
                AddLoad(Load.ReadLoad(stream, targets));
            ReadFile.DoubleCheckVersion(stream, version);
        }

        protected abstract void WriteData(BinaryWriter stream);

        protected abstract void ReadData(BinaryReader stream, int version);

        public override string ToString() => Name;
    }
}
