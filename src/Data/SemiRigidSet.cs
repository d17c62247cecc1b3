using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.FEA.Model;

namespace IXRARIX.Data
{
    /// <summary>
    /// The semi-rigid connections of a member's two ends (end 0 = start, 1 = end), one per
    /// rotational degree of freedom at most; a missing entry is a plain (rigid or released) end.
    /// Immutable: With returns a changed copy.
    /// </summary>
    public sealed class SemiRigidSet
    {
        private const int mVersion = 1;

        private readonly Dictionary<(int, GlobalDOF), SemiRigidConnection> mConnections;

        private SemiRigidSet(Dictionary<(int, GlobalDOF), SemiRigidConnection> connections)
        {
            mConnections = connections;
        }

        /// <summary>
        /// No semi-rigid ends.
        /// </summary>
        public static SemiRigidSet None { get; } = new SemiRigidSet(new Dictionary<(int, GlobalDOF), SemiRigidConnection>());

        /// <summary>
        /// The connection at the end for the degree of freedom, or null.
        /// </summary>
        public SemiRigidConnection Get(int end, GlobalDOF dof) => mConnections.TryGetValue((end, dof), out var c) ? c : null;

        public bool IsSemiRigid(int end, GlobalDOF dof) => mConnections.ContainsKey((end, dof));

        /// <summary>
        /// True when any end has a semi-rigid connection.
        /// </summary>
        public bool Any => mConnections.Count > 0;

        /// <summary>
        /// A copy with the connection at the end and degree of freedom replaced (null removes it).
        /// </summary>
        public SemiRigidSet With(int end, GlobalDOF dof, SemiRigidConnection connection)
        {
            var d = new Dictionary<(int, GlobalDOF), SemiRigidConnection>(mConnections);
            if (connection == null)
                d.Remove((end, dof));
            else
                d[(end, dof)] = connection;
            return new SemiRigidSet(d);
        }

        /// <summary>
        /// The ends swapped, for a member whose local axis is reversed.
        /// </summary>
        public SemiRigidSet Reversed()
            => new SemiRigidSet(mConnections.ToDictionary(p => (1 - p.Key.Item1, p.Key.Item2), p => p.Value));

        public static SemiRigidSet Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "SemiRigidSet", mVersion);
            var d = new Dictionary<(int, GlobalDOF), SemiRigidConnection>();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int end = stream.ReadInt32();
                var dof = (GlobalDOF)stream.ReadInt32();
                d[(end, dof)] = SemiRigidConnection.Read(stream);
            }
            ReadFile.DoubleCheckVersion(stream, version);
            return count == 0 ? None : new SemiRigidSet(d);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(mConnections.Count);
            foreach (var p in mConnections.OrderBy(p => p.Key.Item1).ThenBy(p => (int)p.Key.Item2))
            {
                stream.Write(p.Key.Item1);
                stream.Write((int)p.Key.Item2);
                p.Value.Write(stream);
            }
            stream.Write(mVersion);
        }

        public override bool Equals(object obj)
            => obj is SemiRigidSet s && s.mConnections.Count == mConnections.Count
               && mConnections.All(p => s.mConnections.TryGetValue(p.Key, out var c) && c == p.Value);

        public override int GetHashCode() => mConnections.Count;
    }
}
