using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Design.Plates.Concrete;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// Plates designed together, usually those meshed from one area: they share the slab design
    /// parameters and are given one reinforcement.
    /// </summary>
    public class DesignMesh : BaseData, IEnumerable<DesignPlate>, ICloneable
    {
        private const int Version = 1;

        private readonly List<DesignPlate> mPlates;
        private ConcreteSlabParameterBuilder mParameters;

        /// <param name="areaID">The area the plates were meshed from, or null.</param>
        public DesignMesh(string name, ConcreteSlabParameterBuilder parameters, IEnumerable<DesignPlate> plates, int? areaID) : base(name)
        {
            mParameters = parameters;
            mPlates = plates.ToList();
            AreaID = areaID;
        }

        /// <summary>
        /// A copy to edit, with copied parameters and the same plates.
        /// </summary>
        public DesignMesh(DesignMesh other) : base(other.Name)
        {
            mParameters = new ConcreteSlabParameterBuilder(other.mParameters);
            mPlates = new List<DesignPlate>(other.mPlates);
            AreaID = other.AreaID;
        }

        /// <summary>
        /// Reads a mesh that Write wrote; its plates are found by name among the project's.
        /// </summary>
        public DesignMesh(BinaryReader stream, Func<string, DesignPlate> findPlate)
        {
            int version = ReadFile.CheckVersion(stream, "Design Mesh", Version);
            Name = stream.ReadString();
            AreaID = stream.ReadBoolean() ? stream.ReadInt32() : default(int?);
            mParameters = ConcreteSlabParameterBuilder.Read(stream);
            mPlates = stream.ReadNamed(findPlate);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(Name);
            stream.Write(AreaID.HasValue);
            if (AreaID.HasValue)
                stream.Write(AreaID.Value);
            mParameters.Write(stream);
            stream.WriteNames(mPlates, p => p.Name);
            stream.Write(Version);
        }

        public ConcreteSlabParameterBuilder Parameters
        {
            get => mParameters;
            set => mParameters = value;
        }

        /// <summary>
        /// The area the plates were meshed from, or null for plates grouped by hand.
        /// </summary>
        public int? AreaID { get; set; }

        public IReadOnlyList<DesignPlate> Plates => mPlates;

        public int Count => mPlates.Count;

        public DesignPlate this[int index] => mPlates[index];

        public bool Contains(DesignPlate plate) => mPlates.Contains(plate);

        public void Add(IEnumerable<DesignPlate> plates)
        {
            foreach (var plate in plates)
            {
                if (!mPlates.Contains(plate))
                    mPlates.Add(plate);
            }
        }

        public bool Remove(DesignPlate plate) => mPlates.Remove(plate);

        /// <summary>
        /// Takes every plate out of the mesh.
        /// </summary>
        public void Clear() => mPlates.Clear();

        /// <summary>
        /// Takes a copy of the parameters edited in the inspector.
        /// </summary>
        public void AssignParameterValues(ConcreteSlabParameterBuilder parameters)
        {
            mParameters = new ConcreteSlabParameterBuilder(parameters);
        }

        public object Clone() => new DesignMesh(this);

        public IEnumerator<DesignPlate> GetEnumerator() => mPlates.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
