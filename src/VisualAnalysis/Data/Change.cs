using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.Data.Management;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What a command or a background task changed, as it is broadcast to the views: its kind,
    /// the objects added, modified and removed, the derived data that must be thrown away, and
    /// an error message when the command was refused.
    /// </summary>
    public class Change : IChange
    {
        private readonly List<BaseData> mAdded = new List<BaseData>();
        private readonly List<BaseData> mModified = new List<BaseData>();
        private readonly List<BaseData> mRemoved = new List<BaseData>();

        public Change(ChangeType type)
        {
            Type = type;
        }

        /// <summary>
        /// A change carrying an error: the command was refused (or failed) with this message.
        /// </summary>
        public Change(ChangeType type, string errorMsg)
        {
            Type = type;
            ErrorMsg = errorMsg;
        }

        public ChangeType Type { get; }

        /// <summary>
        /// Why the command failed, or null.
        /// </summary>
        public string ErrorMsg { get; private set; }

        public bool HasError => ErrorMsg != null;

        /// <summary>
        /// Something the user should know although the command succeeded, or null.
        /// </summary>
        public string Warning { get; set; }

        public IReadOnlyList<BaseData> Added => mAdded;

        public IReadOnlyList<BaseData> Modified => mModified;

        public IReadOnlyList<BaseData> Removed => mRemoved;

        /// <summary>
        /// True when anything was removed, so views showing objects must rebuild their lists.
        /// </summary>
        public bool IncludedDelete => mRemoved.Count > 0;

        /// <summary>
        /// Nothing was added, modified or removed.
        /// </summary>
        public bool IsEmpty => mAdded.Count == 0 && mModified.Count == 0 && mRemoved.Count == 0;

        /// <summary>
        /// The change only regrouped design objects automatically; inspectors need not refresh.
        /// </summary>
        public bool IsAutoGroup { get; set; }

        /// <summary>
        /// The generated area mesh is out of date and must be dropped.
        /// </summary>
        public bool DeleteMesh { get; set; }

        /// <summary>
        /// The loads generated from area loads are out of date and must be dropped.
        /// </summary>
        public bool DeleteAreaLoads { get; set; }

        /// <summary>
        /// The analysis results are out of date and must be dropped.
        /// </summary>
        public bool DeleteAnalysisResults { get; set; }

        /// <summary>
        /// The result checks are out of date and must be dropped.
        /// </summary>
        public bool DeleteResultChecks { get; set; }

        /// <summary>
        /// The design unity checks are out of date and must be dropped.
        /// </summary>
        public bool DeleteUnityChecks { get; set; }

        /// <summary>
        /// Marks everything derived from the model as out of date: mesh, generated loads,
        /// results, result checks and unity checks.
        /// </summary>
        public void InvalidateAll()
        {
            DeleteMesh = true;
            DeleteAreaLoads = true;
            InvalidateResults();
        }

        /// <summary>
        /// Marks the results and everything computed from them as out of date.
        /// </summary>
        public void InvalidateResults()
        {
            DeleteAnalysisResults = true;
            DeleteResultChecks = true;
            DeleteUnityChecks = true;
        }

        /// <summary>
        /// Records an added object (once).
        /// </summary>
        public void Add(BaseData item)
        {
            if (item != null && !mAdded.Contains(item))
            {
                mAdded.Add(item);
            }
        }

        /// <summary>
        /// Records an added area, embed or foundation (a panel is also a list of its vertices).
        /// </summary>
        public void Add(Structure.Panel item) => Add((BaseData)item);

        public void Add(IEnumerable<BaseData> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Records a modified object (once); an object added by this same change stays "added".
        /// </summary>
        public void Modify(BaseData item)
        {
            if (item != null && !mModified.Contains(item) && !mAdded.Contains(item))
            {
                mModified.Add(item);
            }
        }

        public void Modify(Structure.Panel item) => Modify((BaseData)item);

        public void Modify(IEnumerable<BaseData> items)
        {
            foreach (var item in items)
            {
                Modify(item);
            }
        }

        /// <summary>
        /// Records a removed object (once); it no longer counts as added or modified.
        /// </summary>
        public void Remove(BaseData item)
        {
            if (item == null)
            {
                return;
            }
            mAdded.Remove(item);
            mModified.Remove(item);
            if (!mRemoved.Contains(item))
            {
                mRemoved.Add(item);
            }
        }

        public void Remove(Structure.Panel item) => Remove((BaseData)item);

        public void Remove(IEnumerable<BaseData> items)
        {
            foreach (var item in items.ToList())
            {
                Remove(item);
            }
        }

        /// <summary>
        /// Takes in another change's objects, flags and messages (the first error and warning win).
        /// </summary>
        public void Merge(Change other)
        {
            if (other == null)
            {
                return;
            }
            Add(other.Added);
            Modify(other.Modified);
            Remove(other.Removed);
            DeleteMesh |= other.DeleteMesh;
            DeleteAreaLoads |= other.DeleteAreaLoads;
            DeleteAnalysisResults |= other.DeleteAnalysisResults;
            DeleteResultChecks |= other.DeleteResultChecks;
            DeleteUnityChecks |= other.DeleteUnityChecks;
            ErrorMsg = ErrorMsg ?? other.ErrorMsg;
            Warning = Warning ?? other.Warning;
        }

        public override string ToString() => HasError ? $"{Type}: {ErrorMsg}" : $"{Type}: +{mAdded.Count} ~{mModified.Count} -{mRemoved.Count}";
    }
}
