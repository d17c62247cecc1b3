/*
 * Decides which objects, loads and cases a text report lists, and saves those choices with the
 * report. Includes finds an object's kind by walking its class up to a listed base, then applies
 * that kind's filter. The filtered-object properties pass every model, design, load and result
 * collection of the project through it. Loads are further limited to the listed service cases, and
 * result cases to the listed full names. CopyFrom, WriteSettings and ReadSettings all carry the
 * same four collections, and the last two must keep one field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// A text report of a project. Besides its tables it keeps the filters the user sets: for
    /// each kind of named object whether all, the selected or the name-matched ones are listed;
    /// for each kind of load whether all (those on listed objects) or the selected ones are; and
    /// the service and result cases listed (none named means all).
    /// </summary>
    public class VATextReport : BaseTextReport, IVATextReport
    {
        /// <summary>
        /// Written at both the start and the end of the filter settings and read back at both
        /// places through ReadFile, so any change to the layout must change WriteSettings and
        /// ReadSettings together.
        /// </summary>
        private const int SettingsVersion = 1;

        /// <summary>The name of a report that was never named.</summary>
        public const string UnsavedName = "Unsaved";

        /// <summary>The kinds of object a report filters, by which their filters are saved.</summary>
        private static readonly Type[] sFilterableTypes =
        {
            typeof(Node), typeof(Member), typeof(Plate), typeof(Spring), typeof(Cable), typeof(Area), typeof(AreaSide),
            typeof(DesignGroup), typeof(DesignMesh), typeof(ConnectionGroup),
            typeof(NodeLoad), typeof(MemberLoad), typeof(PlateLoad), typeof(AreaLoad), typeof(AreaSideLoad)
        };

        /// <summary>
        /// Every filtered-object property reads its collections from this project each time it is
        /// enumerated, so it must be set before any of them is used; replacing it through Project
        /// keeps the filters, which then apply to the new project's objects.
        /// </summary>
        private IReadOnlyVAProject mProject;
        /// <summary>
        /// Holds only kinds whose filter is not ShowAll; a missing entry means ShowAll, which is
        /// what Filter returns and why HasFilters can just test for any entry.
        /// </summary>
        private readonly Dictionary<Type, ModelObjectFilter> mFilters = new Dictionary<Type, ModelObjectFilter>();
        /// <summary>
        /// Name filters stay stored per kind even while that kind's filter is not ShowNameMatch;
        /// Includes reads them only under ShowNameMatch, and empty strings are never stored.
        /// </summary>
        private readonly Dictionary<Type, string> mNameFilters = new Dictionary<Type, string>();
        /// <summary>
        /// An empty list means every service case; entries are compared with ServiceCase.Name.
        /// </summary>
        private List<string> mServiceCaseFilter = new List<string>();
        /// <summary>
        /// An empty list means every result case; entries are compared with ResultCase.FullName,
        /// the same string GetResultCaseID gives.
        /// </summary>
        private List<string> mResultCaseFilter = new List<string>();

        /// <summary>
        /// An empty, unsaved report of the project.
        /// </summary>
        public VATextReport(IReadOnlyVAProject project, ReportStatus status)
            : base(UnsavedName, status)
        {
            mProject = project;
        }

        /// <summary>
        /// A report of the project, read from what <see cref="BaseTextReport.Write"/> wrote.
        /// </summary>
        public VATextReport(IReadOnlyVAProject project, BinaryReader stream)
            : base(UnsavedName, ReportStatus.SystemReport)
        {
            mProject = project;
            Read(stream);
        }

        /// <summary>
        /// A copy of the report (or style) for the project: its tables, settings and filters.
        /// </summary>
        public VATextReport(IReadOnlyVAProject project, ITextReport style)
            : base(UnsavedName, ReportStatus.SystemReport)
        {
            mProject = project;
            // Filters come across only when style is a VATextReport; from any other report only
            // what the base copies is taken, and every object is listed.
            CopyFrom(style);
        }

        public IReadOnlyVAProject Project
        {
            get => mProject;
            set => mProject = value;
        }

        /// <summary>
        /// The span-to-deflection ratio (L/D) of a deflection over a span; 0 when there is no
        /// deflection to speak of.
        /// </summary>
        public static double DeflectionSpanRatio(double deflection, double length)
        {
            // The sign is dropped, so a deflection of -0.5 over a length of 300 gives 600; a
            // deflection under 1e-12 or a non-positive length gives 0 instead of a huge or
            // negative ratio.
            double d = Math.Abs(deflection);
            if (d < 1e-12 || length <= 0)
            {
                return 0;
            }
            return length / d;
        }

        #region Filters

        /// <summary>
        /// Looks up typeof(T) exactly, with no walk up the class chain as Includes does, so asking
        /// for a subclass of a filtered kind gives ShowAll.
        /// </summary>
        public ModelObjectFilter Filter<T>() => Filter(typeof(T));

        private ModelObjectFilter Filter(Type type)
        {
            return mFilters.TryGetValue(type, out var filter) ? filter : ModelObjectFilter.ShowAll;
        }

        public string NameFilterString<T>()
        {
            return mNameFilters.TryGetValue(typeof(T), out var name) ? name : string.Empty;
        }

        public UnnamedObjectFilter UnnamedFilter<T>()
        {
            // Only ShowSelected carries over; ShowNameMatch and ShowAll both give
            // UnnamedObjectFilter.ShowAll.
            return Filter<T>() == ModelObjectFilter.ShowSelected ? UnnamedObjectFilter.ShowSelected : UnnamedObjectFilter.ShowAll;
        }

        public void SetFilter<T>(ModelObjectFilter filter) => SetFilter(typeof(T), filter);

        private void SetFilter(Type type, ModelObjectFilter filter)
        {
            // Removing the entry instead of storing ShowAll keeps mFilters free of ShowAll, which
            // HasFilters relies on.
            if (filter == ModelObjectFilter.ShowAll)
            {
                mFilters.Remove(type);
            }
            else
            {
                mFilters[type] = filter;
            }
        }

        public void SetNameFilter<T>(string prefix)
        {
            // A null or empty prefix removes the name filter; a kind left on ShowNameMatch then
            // matches every name, since Includes passes an empty filter to NameMatches.
            if (string.IsNullOrEmpty(prefix))
            {
                mNameFilters.Remove(typeof(T));
            }
            else
            {
                mNameFilters[typeof(T)] = prefix;
            }
        }

        /// <summary>
        /// Lists everything again: every filter back to all, no name filters, all cases.
        /// </summary>
        public void ClearFilters()
        {
            mFilters.Clear();
            mNameFilters.Clear();
            mServiceCaseFilter.Clear();
            mResultCaseFilter.Clear();
        }

        /// <summary>
        /// Name filters are not counted: without a ShowNameMatch entry in mFilters they change
        /// nothing.
        /// </summary>
        public bool HasFilters => mFilters.Any() || mServiceCaseFilter.Any() || mResultCaseFilter.Any();

        public IReadOnlyList<string> ServiceCaseNameFilter => mServiceCaseFilter;

        public IReadOnlyList<string> ResultCaseNameFilter => mResultCaseFilter;

        public void SetServiceCaseFilter(IEnumerable<string> names)
        {
            // Null gives an empty list, which lists every case; duplicates are dropped, so D, L, D
            // is kept as D, L, and a new list is built so the caller's collection is not held.
            mServiceCaseFilter = (names ?? Enumerable.Empty<string>()).Distinct().ToList();
        }

        public void SetResultCaseFilter(IEnumerable<string> names)
        {
            mResultCaseFilter = (names ?? Enumerable.Empty<string>()).Distinct().ToList();
        }

        /// <summary>The load tables list only this service case.</summary>
        public void SetSingleLoadCaseFilter(string serviceCaseName)
        {
            // A null or empty name clears the filter so every service case is listed again, rather
            // than filtering to a case with no name.
            SetServiceCaseFilter(string.IsNullOrEmpty(serviceCaseName) ? null : new[] { serviceCaseName });
        }

        /// <summary>The result tables list only this result case.</summary>
        public void SetSingleResultCaseFilter(string resultCaseName)
        {
            SetResultCaseFilter(string.IsNullOrEmpty(resultCaseName) ? null : new[] { resultCaseName });
        }

        public bool ContainsFilterableType(Type type)
        {
            // True when some table's data type is the given type or derives from it, so a table of
            // a subclass counts for its base, but a table of the base does not count for a
            // subclass.
            return Tables.Any(t => t.DataType == type || (t.DataType != null && type.IsAssignableFrom(t.DataType)));
        }

        /// <summary>
        /// True when the name passes a name filter: a plain filter is a prefix, "!" before it
        /// means the name must not start with it, "@" that the name must contain it. Case counts.
        /// </summary>
        public static bool NameMatches(string name, string filter)
        {
            // A null name is taken as empty, so a plain prefix filter rejects it and a negated one
            // accepts it.
            name = name ?? string.Empty;
            if (string.IsNullOrEmpty(filter))
            {
                return true;
            }
            if (filter[0] == '!')
            {
                // The rest of the filter is matched again and negated, so !B rejects B12 but
                // passes C3, and !@x passes only names without x.
                return !NameMatches(name, filter.Substring(1));
            }
            if (filter[0] == '@')
            {
                return name.Contains(filter.Substring(1), StringComparison.Ordinal);
            }
            // A prefix matches longer names too: M1 passes M1, M10 and M1A but not m1.
            return name.StartsWith(filter, StringComparison.Ordinal);
        }

        public bool Includes(BaseData data)
        {
            if (data == null)
            {
                return false;
            }
            // Objects of a kind outside sFilterableTypes are always included.
            var type = FilterTypeOf(data.GetType());
            if (type == null)
            {
                return true;
            }
            var filter = Filter(type);
            // A load's own kind filter decides only under ShowSelected, by the load's selection;
            // otherwise, name matching included, it is listed when the object it sits on passes
            // that object's filter, or when that object is not a BaseData. With members on
            // ShowSelected and member loads on ShowAll, a member load is listed only if its member
            // is selected.
            if (data is Load load)
            {
                if (filter == ModelObjectFilter.ShowSelected)
                {
                    return load.IsSelected;
                }
                return !(load.DataElement is BaseData target) || Includes(target);
            }
            switch (filter)
            {
                case ModelObjectFilter.ShowSelected:
                    return data.IsSelected;
                case ModelObjectFilter.ShowNameMatch:
                    // When no name filter is stored for the kind, the empty filter lets every name
                    // through.
                    return NameMatches(data.Name, mNameFilters.TryGetValue(type, out var name) ? name : string.Empty);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The filtered kind an object's class belongs to (a subclass counts as its filtered
        /// base), or null for a kind that is not filtered.
        /// </summary>
        private static Type FilterTypeOf(Type type)
        {
            // Walks from the class itself up through its bases and returns the first listed type,
            // so the nearest listed base decides the filter.
            for (var t = type; t != null; t = t.BaseType)
            {
                if (sFilterableTypes.Contains(t))
                {
                    return t;
                }
            }
            return null;
        }

        #endregion

        #region Filtered objects

        /// <summary>
        /// These queries are deferred: each enumeration reads the project and the filters afresh,
        /// so a changed selection or filter shows on the next pass, and nothing is cached.
        /// </summary>
        public IEnumerable<Node> Nodes => mProject.Model.Nodes.Where(Includes);
        public IEnumerable<Member> Members => mProject.Model.Members.Where(Includes);
        public IEnumerable<Plate> Plates => mProject.Model.Plates.Where(Includes);
        public IEnumerable<Spring> Springs => mProject.Model.Springs.Where(Includes);
        public IEnumerable<Cable> Cables => mProject.Model.Cables.Where(Includes);
        public IEnumerable<Area> Areas => mProject.Model.Areas.Where(Includes);
        public IEnumerable<AreaSide> AreaSides => mProject.Model.AreaSides.Where(Includes);
        public IEnumerable<DesignGroup> DesignGroups => mProject.Design.DesignGroups.Where(Includes);
        public IEnumerable<DesignMesh> DesignMeshes => mProject.Design.DesignMeshes.Where(Includes);
        public IEnumerable<ConnectionGroup> ConnectionGroups => mProject.Design.ConnectionGroups.Where(Includes);

        /// <summary>
        /// A name in the filter that no service case has matches nothing and is otherwise ignored.
        /// </summary>
        public IEnumerable<ServiceCase> ServiceCases =>
            mProject.LoadManager.ServiceCases.Where(c => mServiceCaseFilter.Count == 0 || mServiceCaseFilter.Contains(c.Name));

        public IEnumerable<T> Loads<T>() where T : Load
        {
            // A load is listed only when its service case passes the case filter and the load
            // passes Includes, which may also test the object it is on.
            return ServiceCases.SelectMany(c => c.Loads.OfType<T>()).Where(Includes);
        }

        public IEnumerable<ResultCase> ResultCases =>
            mProject.Results.Where(rc => mResultCaseFilter.Count == 0 || mResultCaseFilter.Contains(rc.FullName));

        /// <summary>
        /// Mode shape and influence line cases are left out, while the case filter still applies
        /// through ResultCases.
        /// </summary>
        public IEnumerable<ResultCase> ResultCasesWithRealResults =>
            ResultCases.Where(rc => rc.ResultCaseType != ResultCaseType.ModeShape && rc.ResultCaseType != ResultCaseType.InfluenceLine);

        public string GetResultCaseID(ResultCase resultCase) => resultCase?.FullName ?? string.Empty;

        public string GetResultCaseID(Result result) => GetResultCaseID(result?.Case);

        #endregion

        #region Copy and file

        /// <summary>
        /// The filter collections are copied entry by entry into this report's own dictionaries and
        /// new lists, so later changes to either report do not reach the other; when other is not a
        /// VATextReport, this report's filters stay as they were.
        /// </summary>
        public override void CopyFrom(ITextReport other)
        {
            base.CopyFrom(other);
            if (other is VATextReport report)
            {
                mFilters.Clear();
                foreach (var pair in report.mFilters)
                {
                    mFilters[pair.Key] = pair.Value;
                }
                mNameFilters.Clear();
                foreach (var pair in report.mNameFilters)
                {
                    mNameFilters[pair.Key] = pair.Value;
                }
                mServiceCaseFilter = report.mServiceCaseFilter.ToList();
                mResultCaseFilter = report.mResultCaseFilter.ToList();
            }
        }

        protected override void WriteSettings(BinaryWriter stream)
        {
            // Layout: version, filter count, then type name and filter value per entry,
            // name-filter count, then type name and prefix per entry, service case names, result
            // case names, version again.
            stream.Write(SettingsVersion);
            stream.Write(mFilters.Count);
            foreach (var pair in mFilters)
            {
                // Types are saved by their simple name, which FilterTypeNamed maps back through
                // sFilterableTypes.
                stream.Write(pair.Key.Name);
                stream.Write((int)pair.Value);
            }
            stream.Write(mNameFilters.Count);
            foreach (var pair in mNameFilters)
            {
                stream.Write(pair.Key.Name);
                stream.Write(pair.Value);
            }
            WriteNames(stream, mServiceCaseFilter);
            WriteNames(stream, mResultCaseFilter);
            stream.Write(SettingsVersion);
        }

        protected override void ReadSettings(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "VATextReport", SettingsVersion);
            // Each collection is cleared or replaced before reading, so nothing from the report's
            // earlier settings survives.
            mFilters.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var type = FilterTypeNamed(stream.ReadString());
                var filter = (ModelObjectFilter)stream.ReadInt32();
                // An entry whose type name is not in sFilterableTypes is still read in full and
                // then dropped, which keeps the stream in step for what follows.
                if (type != null)
                {
                    mFilters[type] = filter;
                }
            }
            mNameFilters.Clear();
            count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var type = FilterTypeNamed(stream.ReadString());
                var name = stream.ReadString();
                if (type != null)
                {
                    mNameFilters[type] = name;
                }
            }
            mServiceCaseFilter = ReadNames(stream);
            mResultCaseFilter = ReadNames(stream);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// Returns the first listed type with this simple name, or null when none has it.
        /// </summary>
        private static Type FilterTypeNamed(string name) => sFilterableTypes.FirstOrDefault(t => t.Name == name);

        private static void WriteNames(BinaryWriter stream, List<string> names)
        {
            // A count comes before the names; ReadNames reads it back and returns an empty list
            // when it is zero or negative.
            stream.Write(names.Count);
            foreach (var name in names)
            {
                stream.Write(name);
            }
        }

        private static List<string> ReadNames(BinaryReader stream)
        {
            int count = stream.ReadInt32();
            var names = new List<string>();
            for (int i = 0; i < count; i++)
            {
                names.Add(stream.ReadString());
            }
            return names;
        }

        #endregion
    }
}
