using System.Collections.Generic;
using IXRARIX.Core.Pipeline;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Pipeline;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The open project as the views, dialogs and reports see it: they read it, and change it only
    /// through the controller's commands (VA.Controller), which edit the <see cref="VAProject"/>.
    /// </summary>
    public interface IReadOnlyVAProject
    {
        #region Model and settings

        /// <summary>
        /// The structure: nodes, members, plates, areas, springs, cables, foundations.
        /// </summary>
        VAModel Model { get; }

        /// <summary>
        /// The project settings.
        /// </summary>
        VACriteria Criteria { get; }

        /// <summary>
        /// The sticky notes placed in the views.
        /// </summary>
        IEnumerable<StickeyNote> Notes { get; }

        /// <summary>
        /// Every object a user can select: model objects, loads, design objects and notes.
        /// </summary>
        IEnumerable<BaseData> AllSelectableObjects { get; }

        /// <summary>
        /// The load cases, loads, combinations and libraries (trucks, spectra).
        /// </summary>
        IReadonlyLoadManager LoadManager { get; }

        /// <summary>
        /// The materials added to this project (its custom materials).
        /// </summary>
        IEnumerable<Material> Materials { get; }

        /// <summary>
        /// The design groups, meshes and connections.
        /// </summary>
        IReadOnlyDesignProject Design { get; }

        /// <summary>
        /// True when the project holds nothing that a legacy (VA 10 to 12) file cannot carry.
        /// </summary>
        bool CanExportToLegacy { get; }

        #endregion

        #region Background work (null until the pipeline stage has run)

        TaskInfo MeshingInfo { get; }
        TaskInfo MemberMeshInfo { get; }
        TaskInfo LoadGenerationInfo { get; }
        TaskInfo AnalysisInfo { get; }
        TaskInfo DesignInfo { get; }
        TaskInfo CheckResultsInfo { get; }
        TaskInfo AGMembersInfo { get; }
        TaskInfo AGPlatesInfo { get; }
        TaskInfo AGConnectionInfo { get; }

        /// <summary>
        /// The progress of the background work (an <see cref="ITriplePipelineProgress"/>).
        /// </summary>
        IPipelineProgress Progress { get; }

        /// <summary>
        /// The last model check, or null.
        /// </summary>
        ModelCheckInformation ModelCheck { get; }

        /// <summary>
        /// The last check of the results, or null.
        /// </summary>
        ResultCheckInformation ResultCheck { get; }

        /// <summary>
        /// The generated area mesh, or null.
        /// </summary>
        MeshData Mesh { get; }

        /// <summary>
        /// Where the members were split for analysis, or null.
        /// </summary>
        MemberMeshResult MemberMeshResults { get; }

        #endregion

        #region Results

        /// <summary>
        /// The result cases of the last analysis; empty until one has run.
        /// </summary>
        IReadOnlyList<ResultCase> Results { get; }

        /// <summary>
        /// The result case a result belongs to, or null.
        /// </summary>
        ResultCase FindCase(Result result);

        ResultCase FindCase(MemberResult result);

        /// <summary>
        /// True when the analysis found the structure to be a mechanism (unstable).
        /// </summary>
        bool HasMechanismResults();

        #endregion

        #region Selection

        /// <summary>
        /// Every selected object.
        /// </summary>
        IEnumerable<BaseData> SelectedItems();

        IEnumerable<Node> SelectedNodes();

        /// <summary>
        /// The selected structure objects (nodes, members, plates, areas, …).
        /// </summary>
        IEnumerable<StructureObject> SelectedModelObjects();

        IEnumerable<Load> SelectedLoads();

        /// <summary>
        /// The selected objects that have results (model objects and generated mesh objects).
        /// </summary>
        IEnumerable<BaseData> SelectedResultObjects();

        IEnumerable<BaseData> SelectedDesignObjects();

        /// <summary>
        /// The design members of the selected members; with includeGrouped false only those in no design group.
        /// </summary>
        IEnumerable<DesignMember> SelectedDesignMembers(bool includeGrouped = true);

        /// <summary>
        /// The design plates of the selected plates; with includeGrouped false only those in no design mesh.
        /// </summary>
        IEnumerable<DesignPlate> SelectedDesignPlates(bool includeGrouped = true);

        /// <summary>
        /// The selected connections; with includeGrouped false only those in no connection group.
        /// </summary>
        IEnumerable<Connection> SelectedConnections(bool includeGrouped = true);

        /// <summary>
        /// True when a selected object has a design type (a member, plate or connection).
        /// </summary>
        bool AreAnyDesignTypesSelected();

        /// <summary>
        /// True when the selection holds at least three points (node and vertex locations) and
        /// they all lie in one plane.
        /// </summary>
        bool SelectedItemsAreInAPlane();

        #endregion
    }
}
