using System;
using System.Collections.Generic;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// A text report of a project: its tables, and the filters that decide which objects, loads
    /// and cases the tables list.
    /// </summary>
    public interface IVATextReport : ITextReport
    {
        /// <summary>The project the tables read.</summary>
        IReadOnlyVAProject Project { get; }

        /// <summary>How objects of this kind (Node, Member, ..., a load kind) are filtered.</summary>
        ModelObjectFilter Filter<T>();

        /// <summary>The name filter for objects of this kind (used with ShowNameMatch).</summary>
        string NameFilterString<T>();

        /// <summary>How loads of this kind are filtered.</summary>
        UnnamedObjectFilter UnnamedFilter<T>();

        /// <summary>True when a table of the report lists objects of this kind.</summary>
        bool ContainsFilterableType(Type type);

        /// <summary>True when any filter leaves something out.</summary>
        bool HasFilters { get; }

        /// <summary>The service cases the load tables list; empty for all.</summary>
        IReadOnlyList<string> ServiceCaseNameFilter { get; }

        /// <summary>The result cases the result tables list; empty for all.</summary>
        IReadOnlyList<string> ResultCaseNameFilter { get; }

        /// <summary>The short name by which a concise table names a result case.</summary>
        string GetResultCaseID(ResultCase resultCase);

        /// <summary>The short name of the result case the result belongs to.</summary>
        string GetResultCaseID(Result result);

        #region Filtered objects

        IEnumerable<Node> Nodes { get; }
        IEnumerable<Member> Members { get; }
        IEnumerable<Plate> Plates { get; }
        IEnumerable<Spring> Springs { get; }
        IEnumerable<Cable> Cables { get; }
        IEnumerable<Area> Areas { get; }
        IEnumerable<AreaSide> AreaSides { get; }
        IEnumerable<DesignGroup> DesignGroups { get; }
        IEnumerable<DesignMesh> DesignMeshes { get; }
        IEnumerable<ConnectionGroup> ConnectionGroups { get; }

        /// <summary>The service cases that pass the case filter.</summary>
        IEnumerable<ServiceCase> ServiceCases { get; }

        /// <summary>The loads of this kind in the filtered service cases that pass the load filter.</summary>
        IEnumerable<T> Loads<T>() where T : Load;

        /// <summary>The result cases that pass the case filter.</summary>
        IEnumerable<ResultCase> ResultCases { get; }

        /// <summary>
        /// The filtered result cases that hold actual results (not mode shapes or influence
        /// lines, whose values are only shapes).
        /// </summary>
        IEnumerable<ResultCase> ResultCasesWithRealResults { get; }

        /// <summary>True when the object passes its kind's filter.</summary>
        bool Includes(BaseData data);

        #endregion
    }
}
