using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The restraints of a node or an area side: which global degrees of freedom are fixed.
    /// A support that an area side controls is read-only on its nodes.
    /// </summary>
    public class SupportCondition
    {
        /// <summary>
        /// The usual supports; Other is any other combination of restraints.
        /// </summary>
        public enum SupportState
        {
            Free,
            Pinned,
            Fixed,
            FixedRotation,
            Other
        }

        private const int mVersion = 1;

        public SupportCondition()
        {
            DOFs = SupportDOFs.Free;
        }

        public SupportCondition(SupportDOFs dofs, bool isReadOnly = false)
        {
            DOFs = dofs;
            IsSupportReadOnly = isReadOnly;
        }

        public SupportCondition(SupportCondition other)
        {
            DOFs = other.DOFs;
            IsSupportReadOnly = other.IsSupportReadOnly;
        }

        public SupportCondition(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "SupportCondition", mVersion);
            DOFs = (SupportDOFs)stream.ReadInt32();
            IsSupportReadOnly = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write((int)DOFs);
            stream.Write(IsSupportReadOnly);
            stream.Write(mVersion);
        }

        /// <summary>
        /// The fixed degrees of freedom.
        /// </summary>
        public SupportDOFs DOFs { get; set; }

        /// <summary>
        /// True when an area side sets this support, so it cannot be edited on the node.
        /// </summary>
        public bool IsSupportReadOnly { get; set; }

        public bool IsFree => DOFs == SupportDOFs.Free;

        /// <summary>
        /// True when any degree of freedom is restrained.
        /// </summary>
        public bool IsSupported => !IsFree;

        public bool FixDX { get => Is(SupportDOFs.DX); set => Set(SupportDOFs.DX, value); }

        public bool FixDY { get => Is(SupportDOFs.DY); set => Set(SupportDOFs.DY, value); }

        public bool FixDZ { get => Is(SupportDOFs.DZ); set => Set(SupportDOFs.DZ, value); }

        public bool FixRX { get => Is(SupportDOFs.RX); set => Set(SupportDOFs.RX, value); }

        public bool FixRY { get => Is(SupportDOFs.RY); set => Set(SupportDOFs.RY, value); }

        public bool FixRZ { get => Is(SupportDOFs.RZ); set => Set(SupportDOFs.RZ, value); }

        /// <summary>
        /// True when the global degree of freedom is restrained.
        /// </summary>
        public bool IsFixed(GlobalDOF dof) => Is(ToFlag(dof));

        /// <summary>
        /// True when every degree of freedom in the flags is restrained.
        /// </summary>
        public bool IsSupportedIn(SupportDOFs dofs) => Is(dofs);

        public static SupportDOFs ToFlag(GlobalDOF dof) => (SupportDOFs)(1 << (int)dof);

        /// <summary>
        /// The usual support the restraints make; setting it sets the restraints (Other leaves them).
        /// </summary>
        public SupportState State
        {
            get
            {
                switch (DOFs)
                {
                    case SupportDOFs.Free: return SupportState.Free;
                    case SupportDOFs.Pinned: return SupportState.Pinned;
                    case SupportDOFs.Fixed: return SupportState.Fixed;
                    case SupportDOFs.RX | SupportDOFs.RY | SupportDOFs.RZ: return SupportState.FixedRotation;
                    default: return SupportState.Other;
                }
            }
            set
            {
                switch (value)
                {
                    case SupportState.Free: DOFs = SupportDOFs.Free; break;
                    case SupportState.Pinned: DOFs = SupportDOFs.Pinned; break;
                    case SupportState.Fixed: DOFs = SupportDOFs.Fixed; break;
                    case SupportState.FixedRotation: DOFs = SupportDOFs.RX | SupportDOFs.RY | SupportDOFs.RZ; break;
                }
            }
        }

        /// <summary>
        /// "Free", "Pinned", "Fixed", "Fixed Rotation", or the fixed DOFs such as "DX DZ RY".
        /// </summary>
        public string ConciseSupportText
        {
            get
            {
                switch (State)
                {
                    case SupportState.Free: return "Free";
                    case SupportState.Pinned: return "Pinned";
                    case SupportState.Fixed: return "Fixed";
                    case SupportState.FixedRotation: return "Fixed Rotation";
                }
                var parts = new List<string>();
                foreach (GlobalDOF dof in DegreesOfFreedom.DOFs)
                {
                    if (IsFixed(dof))
                        parts.Add(dof.ToString());
                }
                return string.Join(" ", parts);
            }
        }

        public override bool Equals(object obj) => obj is SupportCondition s && s.DOFs == DOFs && s.IsSupportReadOnly == IsSupportReadOnly;

        public override int GetHashCode() => (int)DOFs;

        public override string ToString() => ConciseSupportText;

        private bool Is(SupportDOFs flag) => (DOFs & flag) == flag;

        private void Set(SupportDOFs flag, bool value)
        {
            DOFs = value ? DOFs | flag : DOFs & ~flag;
        }
    }
}
