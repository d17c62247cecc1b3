using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.FEA;
using IXRARIX.FEA.Results;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Pipeline;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The analysis pipeline: after each change of the model (and on RestartAllWork) the project
    /// runs, on a worker task, the model check, the meshing of the areas, the member meshing
    /// (crossings and intermediate nodes), the load generation, the linear static analysis of the
    /// service cases (combinations and envelopes by superposition), the result check, the
    /// automatic design groups and meshes and the design checks. Each stage sets its TaskInfo and
    /// reports its end through the ThreadDone callback with a change of its ChangeType. A new
    /// change cancels the running pipeline and starts it again.
    /// </summary>
    public partial class VAProject
    {
        #region Fields

        /// <summary>
        /// The statics check of a case fails when any direction is off by more than this percent
        /// (the limit CheckStaticsAction uses).
        /// </summary>
        public const double StaticsCheckLimit = 0.05;

        private readonly object mPipelineLock = new object();
        private CancellationTokenSource mPipelineCancel;
        private CancelTaskProgress mPipelineProgress;
        private Task mPipelineTask;

        /// <summary>
        /// PauseWork calls not yet ended by ResumeWork; while there are any, no run starts.
        /// </summary>
        private int mPauses;

        /// <summary>
        /// A run was stopped unfinished by PauseWork, or asked for during the pause: ResumeWork
        /// starts it.
        /// </summary>
        private bool mStartWhenResumed;

        /// <summary>
        /// True on a thread while it runs the pipeline (and the reports it calls directly).
        /// </summary>
        [ThreadStatic]
        private static bool sInPipeline;

        #endregion

        #region Pipeline control

        /// <summary>
        /// The pipeline's last run, for callers that wait for it (completes at once when none ran).
        /// </summary>
        public Task PipelineTask
        {
            get
            {
                lock (mPipelineLock)
                {
                    return mPipelineTask ?? Task.CompletedTask;
                }
            }
        }

        /// <summary>
        /// True while the pipeline runs.
        /// </summary>
        public bool IsPipelineRunning => !PipelineTask.IsCompleted;

        /// <summary>
        /// Cancels the running pipeline (it drops what it was doing and reports nothing more).
        /// </summary>
        private void CancelPipeline()
        {
            lock (mPipelineLock)
            {
                mPipelineCancel?.Cancel();
                mPipelineProgress?.RequestCancel();
                mPipelineCancel = null;
                mPipelineProgress = null;
                mStartWhenResumed = false;
            }
        }

        /// <summary>
        /// Stops the running pipeline and waits for it to end (see IControllerProject.PauseWork).
        /// The wait cannot block the run: it posts its reports to the UI thread, never sends them.
        /// </summary>
        public void PauseWork()
        {
            Task task;
            lock (mPipelineLock)
            {
                var resume = mStartWhenResumed || (mPipelineCancel != null && !PipelineTask.IsCompleted);
                CancelPipeline();
                mStartWhenResumed = resume;
                mPauses++;
                task = mPipelineTask;
            }
            // A command run by a report on the pipeline's own thread cannot wait for that thread;
            // the cancelled run commits nothing more once the report returns.
            if (task != null && !sInPipeline)
                task.Wait();
        }

        /// <summary>
        /// Ends a PauseWork: the pipeline stopped by it, or asked for meanwhile, starts again.
        /// </summary>
        public void ResumeWork()
        {
            lock (mPipelineLock)
            {
                if (mPauses == 0 || --mPauses > 0 || !mStartWhenResumed)
                    return;
                mStartWhenResumed = false;
                if (!mWorkStopped)
                    StartPipeline();
            }
        }

        /// <summary>
        /// Cancels the running pipeline and starts it again from the model as it is now.
        /// </summary>
        private void StartPipeline()
        {
            lock (mPipelineLock)
            {
                CancelPipeline();
                if (mPauses > 0)
                {
                    // A command is running: the run starts when it ends (ResumeWork).
                    mStartWhenResumed = true;
                    return;
                }
                var cancel = new CancellationTokenSource();
                var progress = new CancelTaskProgress();
                progress.StartNew("Analysis");
                mPipelineCancel = cancel;
                mPipelineProgress = progress;
                var previous = mPipelineTask ?? Task.CompletedTask;
                // The new run waits for the cancelled one to stop, so two runs never write at once.
                mPipelineTask = previous.ContinueWith(_ => RunPipeline(cancel.Token, progress), CancellationToken.None,
                    TaskContinuationOptions.None, TaskScheduler.Default);
            }
        }

        /// <summary>
        /// Starts the pipeline for a project that was just read (opened, or restored by undo and
        /// redo), unless automatic analysis is off or the work is stopped (a merge project).
        /// </summary>
        public void StartAfterRead()
        {
            if (!mWorkStopped && mAutomaticAnalysis && mThreadDone != null)
            {
                StartPipeline();
            }
        }

        /// <summary>
        /// Restarts the pipeline after a command's change when the change made derived data out
        /// of date, automatic analysis is on and the work is not stopped.
        /// </summary>
        private void RestartAfterChange(Change change)
        {
            if (change.HasError || mWorkStopped || !mAutomaticAnalysis)
            {
                return;
            }
            if (change.DeleteMesh || change.DeleteAreaLoads || change.DeleteAnalysisResults || change.DeleteResultChecks || change.DeleteUnityChecks)
            {
                StartPipeline();
            }
        }

        /// <summary>
        /// Runs the stages in order; each commits its output only while the run is current.
        /// </summary>
        private void RunPipeline(CancellationToken cancel, CancelTaskProgress progress)
        {
            var triple = Progress as TriplePipelineProgress;
            sInPipeline = true;
            try
            {
                if (cancel.IsCancellationRequested)
                    return;
                triple?.AnalysisTask.StartNew("Analysis");
                SetLevel(triple, 0, "Checking the model");

                // 1. Model check.
                var check = CheckModel();
                if (!Commit(cancel, () => ModelCheck = check))
                    return;
                string checkError = check.ErrorMessages.Count > 0 ? "The model check found errors: " + check.ErrorMessages[0] : null;
                Report(cancel, checkError == null ? new Change(ChangeType.ModelCheckDone) : new Change(ChangeType.ModelCheckDone, checkError));

                // 2. Meshing of the areas.
                SetLevel(triple, 1, "Meshing");
                var meshChange = MeshAreas(progress);
                if (meshChange == null || cancel.IsCancellationRequested)
                    return;
                Report(cancel, MeshingInfo?.Error != null ? new Change(ChangeType.MeshingDone, MeshingInfo.Error.Heading) : meshChange);

                // 3. Member meshing.
                SetLevel(triple, 2, "Meshing members");
                MemberMeshResult memberMesh;
                TaskInfo memberInfo;
                try
                {
                    memberMesh = MeshMembers(cancel, out var memberWarnings);
                    memberInfo = new TaskInfo(memberWarnings);
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    memberMesh = null;
                    memberInfo = new TaskInfo(new PipelineError("The members could not be meshed.", new[] { e.Message }));
                }
                if (!Commit(cancel, () => { MemberMeshResults = memberMesh; MemberMeshInfo = memberInfo; }))
                    return;
                Report(cancel, memberInfo.Error != null ? new Change(ChangeType.MemberMeshingDone, memberInfo.Error.Heading) : new Change(ChangeType.MemberMeshingDone));

                // 4. Load generation.
                SetLevel(triple, 3, "Generating loads");
                TaskInfo loadInfo;
                try
                {
                    GenerateAreaLoads(cancel, out var loadWarnings);
                    loadInfo = new TaskInfo(loadWarnings);
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    loadInfo = new TaskInfo(new PipelineError("The area loads could not be generated.", new[] { e.Message }));
                }
                if (!Commit(cancel, () => LoadGenerationInfo = loadInfo))
                    return;
                Report(cancel, loadInfo.Error != null ? new Change(ChangeType.AreaLoadsDone, loadInfo.Error.Heading) : new Change(ChangeType.AreaLoadsDone));

                // 5. Analysis.
                SetLevel(triple, 4, "Analyzing");
                List<ResultCase> results;
                AnalysisTaskInfo analysisInfo;
                if (checkError != null || memberInfo.Error != null || loadInfo.Error != null || MeshingInfo?.Error != null)
                {
                    results = new List<ResultCase>();
                    var blocked = new List<string>(check.ErrorMessages);
                    if (MeshingInfo?.Error != null) blocked.Add(MeshingInfo.Error.Heading);
                    if (memberInfo.Error != null) blocked.Add(memberInfo.Error.Heading);
                    if (loadInfo.Error != null) blocked.Add(loadInfo.Error.Heading);
                    analysisInfo = new AnalysisTaskInfo(new PipelineError("The model could not be analyzed.", blocked), null);
                }
                else
                {
                    results = Analyze(cancel, triple?.AnalysisTask, out analysisInfo);
                }
                if (results == null || !Commit(cancel, () =>
                {
                    // A new list, so that readers still going through the old one are not disturbed.
                    mResults = results;
                    AnalysisInfo = analysisInfo;
                }))
                    return;
                Report(cancel, analysisInfo.Error != null ? new Change(ChangeType.AnalysisDone, analysisInfo.Error.Heading) : new Change(ChangeType.AnalysisDone));
                triple?.AnalysisTask.Reset();
                SetLevel(triple, 5, "Done");

                // 6. Result check.
                RunResultCheck(cancel, triple);

                // 7. Automatic design groups and meshes.
                RunAutoGrouping(cancel);

                // 8. Design checks of the design groups.
                RunDesignChecks(cancel, triple);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // A change made while the run read the model can break it; a current run reports it.
                var info = new AnalysisTaskInfo(new PipelineError("The analysis failed.", new[] { e.Message }), null);
                if (Commit(cancel, () => AnalysisInfo = info))
                    Report(cancel, new Change(ChangeType.AnalysisDone, info.Error.Heading));
            }
            finally
            {
                sInPipeline = false;
                if (triple != null && !cancel.IsCancellationRequested)
                {
                    triple.AnalysisTask.Reset();
                    triple.CheckerTask.Reset();
                    triple.DesignTask.Reset();
                }
            }
        }

        /// <summary>
        /// Applies a stage's output unless the run was cancelled; false when cancelled.
        /// </summary>
        private bool Commit(CancellationToken cancel, Action apply)
        {
            lock (mPipelineLock)
            {
                if (cancel.IsCancellationRequested)
                    return false;
                apply();
                return true;
            }
        }

        /// <summary>
        /// Tells the controller that a stage is done (only while the run is current), on the thread
        /// that made the project when it has a synchronization context (the UI thread, whose windows
        /// the change updates).
        /// </summary>
        private void Report(CancellationToken cancel, Change change)
        {
            if (cancel.IsCancellationRequested || mThreadDone == null)
                return;
            if (mThreadContext == null || mThreadContext == SynchronizationContext.Current)
            {
                mThreadDone(change);
                return;
            }
            mThreadContext.Post(_ =>
            {
                if (!cancel.IsCancellationRequested)
                    mThreadDone(change);
            }, null);
        }

        private static void SetLevel(TriplePipelineProgress triple, double level, string status)
        {
            if (triple == null)
                return;
            triple.AnalysisLevel = level;
            triple.AnalysisStatus = status;
            triple.AnalysisTask.ProgressMessage = status;
        }

        #endregion

        #region Model check

        /// <summary>
        /// Checks the model before the analysis: errors (no supports, members or cables of zero
        /// length, members without section or material, plates without area or thickness) stop the
        /// analysis; warnings (duplicate and unconnected nodes, warped plates, stray vertices) do
        /// not. The fixes it proposes are applied by FixCheckModelErrors.
        /// </summary>
        public ModelCheckInformation CheckModel()
        {
            var errors = new List<string>();
            var warnings = new List<string>();
            var deleted = new List<Tuple<int, Type>>();
            var modified = new List<Tuple<int, SupportCondition>>();
            var split = new List<int>();
            double tol = Math.Max(mModel.NodalTolerance, 1e-9);

            var nodes = mModel.Nodes.ToList();
            var members = mModel.Members.ToList();
            var plates = mModel.Plates.ToList();
            var cables = mModel.Cables.ToList();
            var springs = mModel.Springs.ToList();
            bool hasElements = members.Any() || plates.Any() || cables.Any() || mModel.Areas.Any(a => a.AutoMeshPlates);

            foreach (var m in members)
            {
                if (m.Node1 == null || m.Node2 == null || m.Node1 == m.Node2 || m.Length <= tol)
                {
                    errors.Add($"Member {m.Name} has zero length.");
                    deleted.Add(Tuple.Create(m.ID, typeof(Member)));
                }
                else if (m.Section == null || (!m.IsARigidLink && (m.Material == null || m.Material.E <= 0 || m.Section.Area <= 0)))
                {
                    errors.Add($"Member {m.Name} has no section or material stiffness.");
                }
            }
            foreach (var c in cables)
            {
                if (c.Node1 == null || c.Node2 == null || c.Node1 == c.Node2 || c.StraightLength <= tol)
                {
                    errors.Add($"Cable {c.Name} has zero length.");
                    deleted.Add(Tuple.Create(c.ID, typeof(Cable)));
                }
                else if (c.Material == null || c.Material.E <= 0 || c.Area <= 0)
                {
                    errors.Add($"Cable {c.Name} has no section or material stiffness.");
                }
            }
            foreach (var p in plates)
            {
                if (p.NodeCount < 3 || p.Nodes.Distinct().Count() < p.NodeCount || p.Area <= tol * tol)
                {
                    errors.Add($"Plate {p.Name} has no area.");
                    deleted.Add(Tuple.Create(p.ID, typeof(Plate)));
                    continue;
                }
                if (p.Thickness <= 0 || p.Material == null || p.Material.E <= 0)
                {
                    errors.Add($"Plate {p.Name} has no thickness or material stiffness.");
                }
                if (p.NodeCount == 4)
                {
                    var n = p.Normal;
                    var c = p.Centroid;
                    double warp = p.Nodes.Max(v => Math.Abs((v.X - c.X) * n.X + (v.Y - c.Y) * n.Y + (v.Z - c.Z) * n.Z));
                    if (warp > tol)
                    {
                        warnings.Add($"Plate {p.Name} is warped (its corners are not in one plane); it can be split into two triangles.");
                        split.Add(p.ID);
                    }
                }
            }

            // Duplicate nodes (within the nodal tolerance): an unused duplicate can be removed.
            var used = new HashSet<Node>(members.SelectMany(m => new[] { m.Node1, m.Node2 })
                .Concat(cables.SelectMany(c => new[] { c.Node1, c.Node2 }))
                .Concat(plates.SelectMany(p => p.Nodes))
                .Concat(springs.Select(s => s.Node))
                .Where(n => n != null));
            var loaded = new HashSet<Node>(mLoadManager.Loads.OfType<NodeLoad>().Select(l => l.Node).Where(n => n != null));
            var sorted = nodes.OrderBy(n => n.X).ToList();
            var reported = new HashSet<Node>();
            for (int i = 0; i < sorted.Count; i++)
            {
                for (int j = i + 1; j < sorted.Count && sorted[j].X - sorted[i].X <= tol; j++)
                {
                    var a = sorted[i];
                    var b = sorted[j];
                    if (!a.IsClose(b, tol) || reported.Contains(b))
                        continue;
                    reported.Add(b);
                    warnings.Add($"Nodes {a.Name} and {b.Name} are at the same location.");
                    var spare = !used.Contains(b) && !loaded.Contains(b) ? b : !used.Contains(a) && !loaded.Contains(a) ? a : null;
                    if (spare != null && !(spare is Meshing.MeshedNode))
                        deleted.Add(Tuple.Create(spare.ID, typeof(Node)));
                }
            }
            foreach (var node in nodes.Where(n => !used.Contains(n) && !reported.Contains(n)))
            {
                if (hasElements && !plates.Any() && (node.Support == null || node.Support.IsFree) && !mModel.Areas.Any(a => a.AutoMeshPlates))
                {
                    warnings.Add($"Node {node.Name} is not connected to anything.");
                    if (!loaded.Contains(node))
                        deleted.Add(Tuple.Create(node.ID, typeof(Node)));
                }
            }

            // Supports: a structure with elements needs a support or a spring somewhere.
            bool supported = nodes.Any(n => n.Support != null && !n.Support.IsFree)
                || springs.Any()
                || mModel.AreaSides.Any(s => s.Support != null && !s.Support.IsFree)
                || mModel.Areas.Any(a => a.AutoMeshPlates && a.Mesh != null && a.Mesh.CreateSoilSprings);
            if (hasElements && !supported)
            {
                errors.Add("The structure has no supports (it is unstable).");
            }

            int stray = mModel.Vertices.Count(v => !mModel.Areas.Any(a => a.UsesVertex(v)) && !mModel.Foundations.Any(f => f.UsesVertex(v)));
            if (stray > 0)
            {
                warnings.Add($"{stray} vertices are used by no area.");
            }
            return new ModelCheckInformation(errors, warnings, deleted, modified, split, stray);
        }

        #endregion

        #region Member meshing

        /// <summary>
        /// Finds where the members are split for the analysis: at the intermediate nodes lying on
        /// them and, for members that connect crossings, where two such members cross.
        /// </summary>
        private MemberMeshResult MeshMembers(CancellationToken cancel, out List<string> warnings)
        {
            warnings = new List<string>();
            double tol = Math.Max(mModel.NodalTolerance, 1e-9);
            var members = mModel.Members.Where(m => m.Node1 != null && m.Node2 != null && m.Length > tol).ToList();
            var points = mModel.Nodes.Cast<IPoint3D>()
                .Concat(Mesh?.DataNodes ?? Enumerable.Empty<Node>()).ToList();
            var ratios = members.ToDictionary(m => m, m => new List<double>());
            bool crossings = false;

            foreach (var m in members)
            {
                cancel.ThrowIfCancellationRequested();
                double length = m.Length;
                foreach (var p in points)
                {
                    if (p == m.Node1 || p == m.Node2)
                        continue;
                    double r = m.RatioFromStart(p, false);
                    if (r * length <= tol || (1 - r) * length <= tol)
                        continue;
                    var on = m.PointAtRatio(r);
                    if (on.DistanceTo(p) <= tol)
                        AddRatio(ratios[m], r, tol / length);
                }
            }

            var crossing = members.Where(m => m.ConnectCrossings && m.CanConnectCrossings).ToList();
            for (int i = 0; i < crossing.Count; i++)
            {
                cancel.ThrowIfCancellationRequested();
                for (int j = i + 1; j < crossing.Count; j++)
                {
                    var a = crossing[i];
                    var b = crossing[j];
                    if (a.Node1 == b.Node1 || a.Node1 == b.Node2 || a.Node2 == b.Node1 || a.Node2 == b.Node2)
                        continue;
                    if (!Crossing(a, b, tol, out double ra, out double rb))
                        continue;
                    bool interiorA = ra * a.Length > tol && (1 - ra) * a.Length > tol;
                    bool interiorB = rb * b.Length > tol && (1 - rb) * b.Length > tol;
                    if (interiorA)
                        AddRatio(ratios[a], ra, tol / a.Length);
                    if (interiorB)
                        AddRatio(ratios[b], rb, tol / b.Length);
                    crossings |= interiorA && interiorB;
                }
            }
            return new MemberMeshResult(ratios.Where(p => p.Value.Count > 0)
                .Select(p => new KeyValuePair<int, IEnumerable<double>>(p.Key.ID, p.Value)), crossings);
        }

        private static void AddRatio(List<double> list, double ratio, double tolerance)
        {
            if (!list.Any(r => Math.Abs(r - ratio) <= tolerance))
                list.Add(ratio);
        }

        /// <summary>
        /// The closest points of two member lines; true when they meet (within the tolerance)
        /// inside both members.
        /// </summary>
        private static bool Crossing(Member a, Member b, double tol, out double ra, out double rb)
        {
            ra = rb = 0;
            double[] p = { a.Node1.X, a.Node1.Y, a.Node1.Z }, q = { b.Node1.X, b.Node1.Y, b.Node1.Z };
            double[] u = { a.Node2.X - p[0], a.Node2.Y - p[1], a.Node2.Z - p[2] };
            double[] v = { b.Node2.X - q[0], b.Node2.Y - q[1], b.Node2.Z - q[2] };
            double[] w = { p[0] - q[0], p[1] - q[1], p[2] - q[2] };
            double Dot(double[] x, double[] y) => x[0] * y[0] + x[1] * y[1] + x[2] * y[2];
            double aa = Dot(u, u), bb = Dot(u, v), cc = Dot(v, v), dd = Dot(u, w), ee = Dot(v, w);
            double den = aa * cc - bb * bb;
            if (den <= 1e-12 * aa * cc)
                return false;
            ra = (bb * ee - cc * dd) / den;
            rb = (aa * ee - bb * dd) / den;
            if (ra < 0 || ra > 1 || rb < 0 || rb > 1)
                return false;
            double dx = w[0] + ra * u[0] - rb * v[0], dy = w[1] + ra * u[1] - rb * v[1], dz = w[2] + ra * u[2] - rb * v[2];
            return dx * dx + dy * dy + dz * dz <= tol * tol;
        }

        #endregion

        #region Result check and design checks

        /// <summary>
        /// Checks the statics of every case that has a statics check: the applied loads against
        /// the reactions, failing above <see cref="StaticsCheckLimit"/> percent.
        /// </summary>
        private void RunResultCheck(CancellationToken cancel, TriplePipelineProgress triple)
        {
            triple?.CheckerTask.StartNew("Checking results");
            if (triple != null)
            {
                triple.CheckerLevel = 0;
                triple.CheckerStatus = "Checking results";
            }
            var issues = new List<string>();
            foreach (var rc in mResults.ToList())
            {
                cancel.ThrowIfCancellationRequested();
                if (rc.StaticsCheck == null)
                    continue;
                foreach (var dof in DegreesOfFreedom.DOFs)
                {
                    double error = rc.StaticsCheck.PercentError(dof);
                    if (error > StaticsCheckLimit)
                    {
                        issues.Add($"{rc.FullName}: the statics check is off by {error:0.###}% in {dof} (applied {rc.StaticsCheck.Applied(dof):G6}, reactions {rc.StaticsCheck.Reaction(dof):G6}).");
                    }
                }
            }
            var check = new ResultCheckInformation(issues);
            var info = new TaskInfo(issues);
            if (!Commit(cancel, () => { ResultCheck = check; CheckResultsInfo = info; }))
                return;
            if (triple != null)
            {
                triple.CheckerLevel = 1;
                triple.CheckerStatus = issues.Any() ? "Result issues found" : "Done";
                triple.CheckerTask.Reset();
            }
            Report(cancel, new Change(ChangeType.ResultCheckDone));
        }

        /// <summary>
        /// Groups the ungrouped members, meshes the ungrouped plates and, with connection design
        /// enabled, groups the ungrouped connections for design when the criteria ask for it
        /// (AutoGroupMembers, AutoGroupPlates, AutoConnections), and sets the infos of the three.
        /// </summary>
        private void RunAutoGrouping(CancellationToken cancel)
        {
            var change = new Change(ChangeType.Design) { IsAutoGroup = true };
            TaskInfo Group(bool on, string what, Func<IEnumerable<BaseData>> make)
            {
                if (!on)
                    return new TaskInfo(new[] { $"Automatic grouping of {what} is off." });
                try
                {
                    change.Add(make());
                    return new TaskInfo((IEnumerable<string>)null);
                }
                catch (Exception e)
                {
                    return new TaskInfo(new PipelineError($"The {what} could not be grouped.", new[] { e.Message }));
                }
            }
            if (Commit(cancel, () =>
            {
                AGMembersInfo = Group(mCriteria.AutoGroupMembers, "members", () => GroupUngroupedMembers(change));
                AGPlatesInfo = Group(mCriteria.AutoGroupPlates, "plates", () => MeshUngroupedPlates(change));
                AGConnectionInfo = Group(mCriteria.EnableConnectionDesign && mCriteria.AutoConnections, "connections", () => GroupUngroupedConnections(change));
            }))
                Report(cancel, change);
        }

        /// <summary>
        /// Checks the members of the design groups against the new results.
        /// </summary>
        private void RunDesignChecks(CancellationToken cancel, TriplePipelineProgress triple)
        {
            triple?.DesignTask.StartNew("Design checks");
            if (triple != null)
            {
                triple.DesignLevel = 0;
                triple.DesignStatus = "Design checks";
            }
            TaskInfo info;
            try
            {
                lock (mPipelineLock)
                {
                    cancel.ThrowIfCancellationRequested();
                    RunProjectDesignChecks();
                }
                info = new TaskInfo(mResults.Any() ? null : new[] { "There are no results to design with." });
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                info = new TaskInfo(new PipelineError("The design checks failed.", new[] { e.Message }));
            }
            if (!Commit(cancel, () => DesignInfo = info))
                return;
            if (triple != null)
            {
                triple.DesignLevel = 1;
                triple.DesignStatus = "Done";
                triple.DesignTask.Reset();
            }
            Report(cancel, info.Error != null ? new Change(ChangeType.DesignDone, info.Error.Heading) : new Change(ChangeType.DesignDone));
        }

        #endregion
    }
}
