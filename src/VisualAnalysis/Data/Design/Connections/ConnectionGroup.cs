/*
 * Holds a named, typed list of connections that can be edited, cloned, enumerated and saved to a
 * binary stream. Only the connections' names are written, so reading needs a lookup that maps each
 * name back to one of the project's connections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// Connections designed together as one kind of connection.
    /// </summary>
    public class ConnectionGroup : BaseData, IEnumerable<Connection>, ICloneable
    {
        private const int Version = 1;

        /// <summary>
        /// Order is kept. Add skips connections already present, but the constructors copy their
        /// input as given.
        /// </summary>
        private readonly List<Connection> mElements;

        public ConnectionGroup(string name, CxnType type, IEnumerable<Connection> connections) : base(name)
        {
            ConnectionType = type;
            // ToList gives the group its own list, so a copy shares the connection objects but not
            // the membership.
            mElements = connections.ToList();
        }

        /// <summary>
        /// A copy to edit, with the same connections.
        /// </summary>
        public ConnectionGroup(ConnectionGroup other) : this(other.Name, other.ConnectionType, other.mElements)
        {
        }

        /// <summary>
        /// Reads a group that Write wrote; its connections are found by name among the project's.
        /// </summary>
        public ConnectionGroup(BinaryReader stream, Func<string, Connection> findConnection)
        {
            // Write puts the version both before and after the data; the first copy is checked
            // here, and DoubleCheckVersion receives it once the data has been read.
            int version = ReadFile.CheckVersion(stream, "Connection Group", Version);
            Name = stream.ReadString();
            ConnectionType = (CxnType)stream.ReadInt32();
            // Names are resolved through findConnection in the order they were written.
            mElements = stream.ReadNamed(findConnection);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(Name);
            stream.Write((int)ConnectionType);
            stream.WriteNames(mElements, c => c.Name);
            stream.Write(Version);
        }

        public CxnType ConnectionType { get; set; }

        /// <summary>
        /// Elements and Connections expose the same list without allowing edits through it.
        /// </summary>
        public IReadOnlyList<Connection> Elements => mElements;

        public IReadOnlyList<Connection> Connections => mElements;

        public int Count => mElements.Count;

        public bool Contains(Connection connection) => mElements.Contains(connection);

        public void Add(IEnumerable<Connection> connections)
        {
            foreach (var connection in connections)
            {
                if (!mElements.Contains(connection))
                    mElements.Add(connection);
            }
        }

        /// <summary>
        /// Returns false when the connection is not in the group.
        /// </summary>
        public bool Remove(Connection connection) => mElements.Remove(connection);

        /// <summary>
        /// Returns a separate list holding the same connections, built through the copy
        /// constructor.
        /// </summary>
        public object Clone() => new ConnectionGroup(this);

        public IEnumerator<Connection> GetEnumerator() => mElements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
