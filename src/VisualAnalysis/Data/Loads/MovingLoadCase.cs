using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A moving-load (influence line) case: a truck driven along a chain of members, its loads
    /// acting in a direction; optionally driven both ways.
    /// </summary>
    public class MovingLoadCase : LoadCase
    {
        private Truck mTruck;
        private MemberLoadDirection mDirection = MemberLoadDirection.ForceGlobalY;
        private bool mIsReversible;
        private bool mRequireMatchingLocalAxes = true;
        private List<Member> mMembers = new List<Member>();

        public MovingLoadCase(string name, Truck truck)
            : base(name)
        {
            mTruck = truck;
        }

        public MovingLoadCase(MovingLoadCase other)
            : base(other)
        {
            CopyValues(other);
        }

        private MovingLoadCase() : base(string.Empty) { }

        private void CopyValues(MovingLoadCase other)
        {
            mTruck = other.mTruck;
            mDirection = other.mDirection;
            mIsReversible = other.mIsReversible;
            mRequireMatchingLocalAxes = other.mRequireMatchingLocalAxes;
            mMembers = other.mMembers.ToList();
        }

        public Truck Truck { get => mTruck; set => mTruck = value; }

        public MemberLoadDirection Direction { get => mDirection; set => mDirection = value; }

        /// <summary>
        /// Whether the truck is also driven from the end of the chain to its start.
        /// </summary>
        public bool IsReversible { get => mIsReversible; set => mIsReversible = value; }

        /// <summary>
        /// Whether the chain's members must have the same local axes (for local directions).
        /// </summary>
        public bool RequireMatchingLocalAxes { get => mRequireMatchingLocalAxes; set => mRequireMatchingLocalAxes = value; }

        /// <summary>
        /// The members the truck drives along, in order.
        /// </summary>
        public IEnumerable<Member> MovingLoadMembers
        {
            get => mMembers;
            set => mMembers = value?.ToList() ?? new List<Member>();
        }

        public bool IsSelected { get; set; }

        /// <summary>
        /// The vehicles of the case: its truck, or none when it has no truck.
        /// </summary>
        public IReadOnlyList<Truck> Vehicles => mTruck == null ? new List<Truck>() : new List<Truck> { mTruck };

        /// <summary>
        /// The vehicles that can drive along the case's member chain (none while the chain is
        /// not valid), i.e. the vehicles an influence diagram can be drawn for.
        /// </summary>
        public IEnumerable<Truck> Multivehicles => IsAValidChain ? Vehicles : Enumerable.Empty<Truck>();

        /// <summary>
        /// Whether each member of the chain starts where the one before it ends (or touches it
        /// end to end).
        /// </summary>
        public bool IsAValidChain
        {
            get
            {
                if (mMembers.Count == 0)
                    return false;
                for (int i = 1; i < mMembers.Count; ++i)
                {
                    var a = mMembers[i - 1];
                    var b = mMembers[i];
                    if (!Touch(a.EndPoint, b.StartPoint) && !Touch(a.EndPoint, b.EndPoint)
                        && !Touch(a.StartPoint, b.StartPoint) && !Touch(a.StartPoint, b.EndPoint))
                        return false;
                }
                return true;
            }
        }

        private static bool Touch(IPoint3D a, IPoint3D b)
            => DoubleUtility.Equals(a.X, b.X) && DoubleUtility.Equals(a.Y, b.Y) && DoubleUtility.Equals(a.Z, b.Z);

        /// <summary>
        /// Null when the case can be analysed, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (string.IsNullOrWhiteSpace(Name))
                return "The moving load case needs a name.";
            if (mTruck == null)
                return "The moving load case needs a truck.";
            if (mMembers.Count == 0)
                return "Select the members the truck moves along.";
            if (!IsAValidChain)
                return "The members must form a continuous chain.";
            return null;
        }

        /// <summary>
        /// A line describing the case, e.g. "HS20-44 along 3 members (reversible)".
        /// </summary>
        public override string Information => (mTruck?.Name ?? "No truck") + " along " + mMembers.Count + (mMembers.Count == 1 ? " member" : " members")
            + (mIsReversible ? " (reversible)" : string.Empty);

        public override IResultParent Clone() => new MovingLoadCase(this);

        public override void Assign(LoadCase template)
        {
            base.Assign(template);
            CopyValues((MovingLoadCase)template);
        }

        private IReadOnlyList<Truck> mTruckLookup;
        private IReadOnlyList<Member> mMemberLookup;

        internal static MovingLoadCase Read(BinaryReader stream, LoadTargets targets, IReadOnlyList<Truck> trucks, IReadOnlyList<Member> members)
        {
            var c = new MovingLoadCase { mTruckLookup = trucks, mMemberLookup = members };
            c.ReadCase(stream, targets);
            c.mTruckLookup = null;
            c.mMemberLookup = null;
            return c;
        }

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write(mTruck?.Name ?? string.Empty);
            stream.Write((int)mDirection);
            stream.Write(mIsReversible);
            stream.Write(mRequireMatchingLocalAxes);
            stream.Write(mMembers.Count);
            foreach (var m in mMembers)
                stream.Write(m.Name);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            string truck = stream.ReadString();
            mTruck = mTruckLookup.FirstOrDefault(t => t.Name == truck);
            mDirection = (MemberLoadDirection)stream.ReadInt32();
            mIsReversible = stream.ReadBoolean();
            mRequireMatchingLocalAxes = stream.ReadBoolean();
            mMembers = new List<Member>();
            for (int i = stream.ReadInt32(); i > 0; --i)
            {
                string name = stream.ReadString();
                var member = mMemberLookup.FirstOrDefault(m => m.Name == name);
                if (member == null)
                    throw new IXRARIXException($"The moving load case {Name} refers to the missing member {name}.");
                mMembers.Add(member);
            }
        }
    }
}
