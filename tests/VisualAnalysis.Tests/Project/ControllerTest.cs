using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Xunit;

namespace VisualAnalysis.Tests.Project
{
    /// <summary>
    /// A test class of the controller's commands: the controller is started once (as
    /// <see cref="VAStart"/> does) and each test gets a new project, discarded when it ends.
    /// The helpers build and analyse models the way the program's commands do.
    /// </summary>
    public abstract class ControllerTest : IDisposable
    {
        protected readonly TestUI mUI = new TestUI();

        /// <param name="started">Run after the controller is started, before the new project is made.</param>
        protected ControllerTest(Action started = null)
        {
            VA.Controller.SetUI(mUI);
            VAStart.Once(mUI);
            started?.Invoke();
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            Assert.True(VA.Controller.NewProject());
        }

        public virtual void Dispose()
        {
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
        }

        protected static VA C => VA.Controller;

        protected static VAProject Project => (VAProject)C.Project;

        protected static VAModel Model => C.Project.Model;

        /// <summary>Runs the analysis as the program's command does and waits for the pipeline.</summary>
        protected static void Analyze(double seconds = 120)
        {
            C.RunAnalysis();
            Assert.True(Project.PipelineTask.Wait(TimeSpan.FromSeconds(seconds)), "The analysis did not finish in time.");
        }

        /// <summary>
        /// Writes the open project as a .vap the way the program saves it (header, body, no layout,
        /// with the background work paused), so that it can be opened through the controller.
        /// </summary>
        internal static void WriteProjectFile(string path)
        {
            var project = (VAProject)VA.Controller.Project;
            project.PauseWork();
            using (var w = new BinaryWriter(File.Create(path)))
            {
                VAProject.WriteHeader(w);
                project.Write(w);
                w.Write(false);
            }
            project.ResumeWork();
        }

        /// <summary>Changes a copy of the project's criteria and sets it by the controller's command.</summary>
        protected static void Criteria(Action<VACriteria> change)
        {
            var criteria = new VACriteria(C.Project.Criteria);
            change(criteria);
            Assert.True(C.ModifyCriteria(criteria));
        }

        protected static ResultCase Case(string name)
        {
            var rc = C.Project.Results.FirstOrDefault(r => r.FullName == name);
            Assert.True(rc != null, $"No result case {name}: {Project.AnalysisInfo?.Error?.Heading} {string.Join(" ", Project.ModelCheck?.ErrorMessages ?? new List<string>())}");
            return rc;
        }

        protected static ServiceCase AddCase(string name, LoadSource source = LoadSource.Live_Loads)
        {
            Assert.True(C.AddServiceCase(new ServiceCase(name, source, false, true, false)));
            return C.Project.LoadManager.ServiceCases.Single(s => s.Name == name);
        }

        protected static Node NodeAt(double x, double y, double z) => Model.Nodes.Single(n => n.IsClose(new Point3D(x, y, z), 1e-6));

        protected static void Support(Node node, SupportDOFs dofs)
            => Assert.True(C.ModifyNodes(ModificationSet.Create(node, new Node(node) { Support = new SupportCondition(dofs) })));

        protected static void NodeForce(Node node, ServiceCase sc, NodeLoadType type, double magnitude)
            => Assert.True(C.AddLoad(new NodeLoad(node, sc) { Type = type, Magnitude = magnitude }, sc));

        protected static NodeResult ResultOf(ResultCase rc, Node node) => rc.NodeResults.Single(r => r.DataObject == node);
    }
}
