using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Pipeline;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Pipeline;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The project the controller (VA) edits: the model, its loads, design data, settings and
    /// notes, the selection, and the state of the background work (mesh, analysis, design,
    /// checks) with its results.
    /// Each command returns a <see cref="Change"/> naming what it added, modified and removed and
    /// what derived data it made out of date; a refused command returns a change carrying the
    /// error message and leaves the project as it was.
    /// The class is split by concern: this file holds the state; VAProject.Nodes, .Members,
    /// .Cables, .Plates, .Model, .Materials, .Criteria, .Selection and .File the commands.
    /// </summary>
    public partial class VAProject : IReadOnlyVAProject, IControllerProject<Change>
    {
        #region Fields

        /// <summary>
        /// Called when a piece of background work is done, on the thread of <see cref="mThreadContext"/>.
        /// </summary>
        private readonly Action<Change> mThreadDone;

        /// <summary>
        /// The synchronization context of the thread that made the project (the UI thread), which
        /// receives the background work's <see cref="mThreadDone"/> calls, else the UI's context the
        /// controller gave; null when neither exists, and the calls then come from the worker threads.
        /// </summary>
        private readonly SynchronizationContext mThreadContext;

        /// <summary>
        /// Asks the user whether selecting an object should select its whole design group.
        /// </summary>
        private readonly Func<bool> mSelectGroup;

        private VACriteria mCriteria;
        private VAModel mModel;
        private MeshData mMesh;
        private LoadManager mLoadManager;
        private DesignProject mDesign;
        private readonly List<StickeyNote> mNotes = new List<StickeyNote>();

        /// <summary>
        /// The results of the last analysis; empty until one has run.
        /// </summary>
        private List<ResultCase> mResults = new List<ResultCase>();

        /// <summary>
        /// False after DisableAutomaticAnalysis: the model is not analysed after each change.
        /// </summary>
        private bool mAutomaticAnalysis = true;

        /// <summary>
        /// True between BlastAllWork (or Close) and RestartAllWork: no background work runs.
        /// </summary>
        private bool mWorkStopped;

        #endregion

        /// <summary>
        /// A new, empty project.
        /// </summary>
        /// <param name="threadDone">Receives the change when background work finishes.</param>
        /// <param name="selectGroup">Asks whether a selection should extend to design groups.</param>
        /// <param name="uiContext">Receives the background work's reports when the thread making
        /// the project has no synchronization context (a project opened on a worker thread).</param>
        public VAProject(Action<Change> threadDone, Func<bool> selectGroup, SynchronizationContext uiContext = null)
        {
            mThreadDone = threadDone;
            mThreadContext = SynchronizationContext.Current ?? uiContext;
            mSelectGroup = selectGroup;
            mCriteria = new VACriteria();
            mModel = new VAModel(mCriteria);
            mLoadManager = new LoadManager();
            mDesign = new DesignProject();
            Progress = new TriplePipelineProgress();
        }

        #region IReadOnlyVAProject: model and settings

        public VAModel Model => mModel;

        public VACriteria Criteria => mCriteria;

        public IEnumerable<StickeyNote> Notes => mNotes;

        public IReadonlyLoadManager LoadManager => mLoadManager;

        public IReadOnlyDesignProject Design => mDesign;

        /// <summary>
        /// Every object a user can select: model objects, loads, notes and design objects.
        /// </summary>
        public IEnumerable<BaseData> AllSelectableObjects =>
            AllModelObjects().Cast<BaseData>()
            .Concat(mLoadManager.Loads)
            .Concat(mNotes)
            .Concat(mDesign.Connections);

        #endregion

        #region IReadOnlyVAProject: background work

        public TaskInfo MeshingInfo { get; private set; }
        public TaskInfo MemberMeshInfo { get; private set; }
        public TaskInfo LoadGenerationInfo { get; private set; }
        public TaskInfo AnalysisInfo { get; private set; }
        public TaskInfo DesignInfo { get; private set; }
        public TaskInfo CheckResultsInfo { get; private set; }
        public TaskInfo AGMembersInfo { get; private set; }
        public TaskInfo AGPlatesInfo { get; private set; }
        public TaskInfo AGConnectionInfo { get; private set; }

        public IPipelineProgress Progress { get; }

        public ModelCheckInformation ModelCheck { get; private set; }

        public ResultCheckInformation ResultCheck { get; private set; }

        public MeshData Mesh
        {
            get => mMesh;
            private set
            {
                mMesh = value;
                mModel.MeshedPlates = value?.DataPlates ?? new List<Plate>();
            }
        }

        public MemberMeshResult MemberMeshResults { get; private set; }

        /// <summary>
        /// True when automatic analysis was switched off (DisableAutomaticAnalysis).
        /// </summary>
        public bool IsAutomaticAnalysisDisabled => !mAutomaticAnalysis;

        /// <summary>
        /// True while background work is stopped (BlastAllWork until RestartAllWork).
        /// </summary>
        public bool IsWorkStopped => mWorkStopped;

        #endregion

        #region IReadOnlyVAProject: results

        public IReadOnlyList<ResultCase> Results => mResults;

        public ResultCase FindCase(Result result)
        {
            return result == null ? null : mResults.FirstOrDefault(rc => rc.Contains(result));
        }

        public ResultCase FindCase(MemberResult result)
        {
            return FindCase((Result)result);
        }

        /// <summary>
        /// True when the analysis ended with the structure found to be a mechanism: the analysis
        /// task reported warnings but produced no results.
        /// </summary>
        public bool HasMechanismResults()
        {
            return AnalysisInfo != null && AnalysisInfo.Error == null && AnalysisInfo.Warnings.Any() && !mResults.Any();
        }

        #endregion

        #region Background work

        /// <summary>
        /// Switches off the automatic analysis after each change (validation and batch runs
        /// analyse on request).
        /// </summary>
        public void DisableAutomaticAnalysis()
        {
            mAutomaticAnalysis = false;
        }

        /// <summary>
        /// Stops all background work; what it produced so far stays. RestartAllWork resumes.
        /// </summary>
        public void BlastAllWork()
        {
            mWorkStopped = true;
            CancelPipeline();
        }

        /// <summary>
        /// Resumes the background work stopped by BlastAllWork and runs the whole pipeline again
        /// from the model as it is (also when automatic analysis is off: this is how an analysis
        /// is asked for).
        /// </summary>
        public void RestartAllWork()
        {
            mWorkStopped = false;
            StartPipeline();
        }

        /// <summary>
        /// Stops the background work for good (the controller drops this project).
        /// </summary>
        public void Close()
        {
            BlastAllWork();
        }

        /// <summary>
        /// Stops the background work and drops every result and everything computed from the
        /// model (mesh, generated loads, checks); nothing is recomputed until RestartAllWork.
        /// </summary>
        public Change DeleteAllResults()
        {
            BlastAllWork();
            var change = new Change(ChangeType.Data);
            change.InvalidateAll();
            DropDerivedData(change);
            foreach (var serviceCase in mLoadManager.ServiceCases)
            {
                serviceCase.SetGeneratedLoads(Enumerable.Empty<AreaMemberLoad>(), Enumerable.Empty<AreaPlateLoad>());
            }
            return change;
        }

        /// <summary>
        /// Drops the derived data that the change marks as out of date: the mesh, the results and
        /// the checks, and the task infos of the stages that made them.
        /// </summary>
        private void DropDerivedData(Change change)
        {
            if (change.DeleteMesh)
            {
                Mesh = null;
                MemberMeshResults = null;
                MeshingInfo = null;
                MemberMeshInfo = null;
                ModelCheck = null;
            }
            if (change.DeleteAreaLoads)
            {
                LoadGenerationInfo = null;
            }
            if (change.DeleteAnalysisResults)
            {
                mResults = new List<ResultCase>();
                AnalysisInfo = null;
            }
            if (change.DeleteResultChecks)
            {
                ResultCheck = null;
                CheckResultsInfo = null;
            }
            if (change.DeleteUnityChecks)
            {
                DesignInfo = null;
                AGMembersInfo = null;
                AGPlatesInfo = null;
                AGConnectionInfo = null;
            }
        }

        /// <summary>
        /// Finishes a command's change: the design objects follow the members and plates, and a
        /// change to the model makes everything computed from it out of date, which is dropped here.
        /// </summary>
        private Change Done(Change change)
        {
            if (!change.HasError && change.Added.Concat(change.Modified).Concat(change.Removed).Any(o => o is Member || o is Plate))
            {
                mDesign.Synchronize(mModel.Members, mModel.Plates, change);
            }
            if (!change.HasError && change.Type == ChangeType.Data
                && change.Added.Concat(change.Modified).Concat(change.Removed).Any(o => !(o is StickeyNote)))
            {
                change.InvalidateAll();
            }
            if (!change.HasError && (change.DeleteMesh || change.DeleteAreaLoads || change.DeleteAnalysisResults || change.DeleteResultChecks || change.DeleteUnityChecks))
            {
                // The running pipeline works on the old model: stop it before its data go.
                CancelPipeline();
            }
            DropDerivedData(change);
            RestartAfterChange(change);
            return change;
        }

        /// <summary>
        /// A refused command: nothing changed, and the message says why.
        /// </summary>
        private static Change Refuse(string message)
        {
            return new Change(ChangeType.Data, message);
        }

        #endregion
    }
}
