using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Members;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// Members designed together: they share one design type and code parameters (a parameter
    /// builder of src/Design, made by ParameterFactory) and are given one section.
    /// </summary>
    public class DesignGroup : BaseData, IEnumerable<DesignMember>, ICloneable
    {
        private const int Version = 1;

        private readonly List<DesignMember> mMembers;
        private ParametersBuilder mParameters;

        public DesignGroup(string name, ParametersBuilder parameters, IEnumerable<DesignMember> members) : base(name)
        {
            mParameters = parameters;
            mMembers = members.ToList();
        }

        /// <summary>
        /// A copy to edit: the same parameters (copied) and, when withMembers, the same members.
        /// </summary>
        public DesignGroup(DesignGroup other, bool withMembers) : base(other.Name)
        {
            mParameters = CopyOf(other.mParameters);
            mMembers = withMembers ? new List<DesignMember>(other.mMembers) : new List<DesignMember>();
            VisibleForGraphics = other.VisibleForGraphics;
        }

        /// <summary>
        /// Reads a group that Write wrote; its members are found by name among the project's.
        /// </summary>
        public DesignGroup(BinaryReader stream, Func<string, DesignMember> findMember, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "Design Group", Version);
            Name = stream.ReadString();
            mParameters = ParameterFactory.Read(stream, project);
            mMembers = stream.ReadNamed(findMember);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(Name);
            ParameterFactory.Write(stream, mParameters);
            stream.WriteNames(mMembers, m => m.Name);
            stream.Write(Version);
        }

        public ParametersBuilder Parameters
        {
            get => mParameters;
            set => mParameters = value;
        }

        public MemberDesignType DesignType => mParameters.DesignType;

        public IReadOnlyList<DesignMember> Members => mMembers;

        public int Count => mMembers.Count;

        public DesignMember this[int index] => mMembers[index];

        /// <summary>
        /// Shown in the current design view (the design filter sets it); not saved.
        /// </summary>
        public bool VisibleForGraphics { get; set; } = true;

        public bool Contains(DesignMember member) => mMembers.Contains(member);

        public void Add(IEnumerable<DesignMember> members)
        {
            foreach (var member in members)
            {
                if (!mMembers.Contains(member))
                    mMembers.Add(member);
            }
        }

        public bool Remove(DesignMember member) => mMembers.Remove(member);

        /// <summary>
        /// Why the group cannot be optimized, or null when it can: it needs members, and its first
        /// member's section must come from the shape database or be a parametric shape, whose
        /// sizes are searched.
        /// </summary>
        public string ValidateForOptimization()
        {
            if (mMembers.Count == 0)
                return $"The design group \"{Name}\" has no members.";
            if (!(mMembers[0].Section is DB_Base) && (mMembers[0].Section as MemberSection)?.ParametricShape == null)
                return $"The section of the design group \"{Name}\" is not a database or parametric shape, so there are no sizes to search.";
            return null;
        }

        /// <summary>
        /// The search an optimization starts with: the sizes of the first member's database
        /// category, or the sizes around its parametric shape within the size constraints. Call
        /// ValidateForOptimization first.
        /// </summary>
        public ISectionSearchParameters InitializeOptimization()
        {
            if (mMembers[0].Section is DB_Base shape)
                return new DatabaseSearchParameters(shape);
            return new ParametricSearchParameters(((MemberSection)mMembers[0].Section).ParametricShape, mParameters.SizeConstraints);
        }

        public object Clone() => new DesignGroup(this, true);

        /// <summary>
        /// A copy of parameters, through the copy constructor of their code's builder; a builder
        /// without one (generic) is copied by writing and reading it back.
        /// </summary>
        internal static ParametersBuilder CopyOf(ParametersBuilder parameters)
        {
            switch (parameters)
            {
                case IXRARIX.Design.Members.Steel.SteelParameters.Builder steel: return new IXRARIX.Design.Members.Steel.SteelParameters.Builder(steel);
                case IXRARIX.Design.Members.Wood.WoodParameters.Builder wood: return new IXRARIX.Design.Members.Wood.WoodParameters.Builder(wood);
                case IXRARIX.Design.Members.CFS.CFSParameters.Builder cfs: return new IXRARIX.Design.Members.CFS.CFSParameters.Builder(cfs);
                case IXRARIX.Design.Members.Aluminum.AluminumParameters.Builder aluminum: return new IXRARIX.Design.Members.Aluminum.AluminumParameters.Builder(aluminum);
                case IXRARIX.Design.Members.Concrete.ConcreteParametersBuilder concrete: return new IXRARIX.Design.Members.Concrete.ConcreteParametersBuilder(concrete);
                default:
                    using (var memory = new MemoryStream())
                    {
                        var writer = new BinaryWriter(memory);
                        ParameterFactory.Write(writer, parameters);
                        writer.Flush();
                        memory.Position = 0;
                        return ParameterFactory.Read(new BinaryReader(memory), null);
                    }
            }
        }

        public IEnumerator<DesignMember> GetEnumerator() => mMembers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
