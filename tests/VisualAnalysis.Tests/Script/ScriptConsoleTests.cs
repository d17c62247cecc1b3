/*
 * Runs the script console against the shared controller, each test starting from a fresh empty
 * project. A test either calls Evaluate, runs the script text directly through the C# scripting
 * API with a VAScript as its globals, or calls FindSide. The script builds a fixed base node, a
 * free node and a member between them, then returns the free node's Y. ScriptUI answers every
 * dialog request with nothing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Script
{
    /// <summary>
    /// The script console (VAScript): its product-level check, and script commands run the way
    /// Evaluate runs them once past that check (the same imports and the VAScript object as the
    /// globals). The tests have no licence, so Evaluate itself refuses.
    /// </summary>
    [Collection("VA controller")]
    public class ScriptConsoleTests : IDisposable
    {
        /// <summary>
        /// The last expression, Y("B"), has no semicolon, so its value becomes the script's return
        /// value: 10 in feet, the display unit.
        /// </summary>
        private const string Script =
            "AddNode(\"A\", 0, 0, 0, true, true, true, true, true, true);" +
            "AddNode(\"B\", 0, 10, 0);" +
            "AddMember(\"M1\", \"A\", \"B\", \"W12X26\", \"A992\");" +
            "Y(\"B\")";

        public ScriptConsoleTests()
        {
            var ui = new TestUI();
            VA.Controller.SetUI(ui);
            VAStart.Once(ui);
            // The script's member names W12X26 and A992, which these databases supply.
            ShapeDatabase.LoadDatabase();
            MaterialDatabase.LoadDatabase();
            // Discarding and reopening gives every test an empty model, which the empty-node check
            // after Evaluate relies on.
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            Assert.True(VA.Controller.NewProject());
        }

        public void Dispose() => VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);

        [Fact]
        public async Task EvaluateRefusesWithoutTheAdvancedLevel()
        {
            // Without the Advanced Level, Evaluate returns the upgrade message and runs none of
            // the script.
            string answer = await new VAScript(new ScriptUI()).Evaluate(Script);

            Assert.Equal("Upgrade to the Advanced Level of VisualAnalysis to use this feature.", answer);
            Assert.Empty(VA.Controller.Project.Model.Nodes);
        }

        [Fact]
        public async Task ScriptCommandsAddNodesAndAMemberInDisplayUnits()
        {
            // References VAScript's assembly and uses Evaluate's imports, so AddNode, AddMember
            // and Y resolve as members of the globals object.
            var options = ScriptOptions.Default.AddReferences(typeof(VAScript).Assembly)
                .WithImports("IXRARIX.VisualAnalysis.Management", "System", "System.Linq");

            var state = await CSharpScript.RunAsync(Script, options, new VAScript(new ScriptUI()));

            var model = VA.Controller.Project.Model;
            Assert.Equal(new[] { "A", "B" }, model.Nodes.Select(n => n.Name));
            // B was given as 10 ft and is stored in inches: 10 x 12 = 120.
            Assert.Equal(120, model.Nodes.Single(n => n.Name == "B").Y, 9);
            var member = Assert.Single(model.Members);
            Assert.Equal("M1", member.Name);
            // The member's nodes are the script's nodes, not copies.
            Assert.Same(model.Nodes.First(), member.Node1);
            // The script returns Y in display units, so 10.0 rather than 120.
            Assert.Equal(10.0, state.ReturnValue);
        }

        [Fact]
        public void FindSideTakesItsPointInDisplayUnits()
        {
            // A 10 ft square area in the XZ plane; the point (10, 0, 5) ft is on its side at x = 120 in.
            Assert.True(VA.Controller.AddArea(new IPoint3D[] { new Point3D(0, 0, 0), new Point3D(120, 0, 0), new Point3D(120, 0, 120), new Point3D(0, 0, 120) }));
            // The side holding the point (120, 0, 60) in is the side at x = 120 in.
            var side = VA.Controller.Project.Model.AreaSides.Single(s => s.IsOnSegment(new Point3D(120, 0, 60)));

            // FindSide's (10, 0, 5) ft converts to (120, 0, 60) in, so it should name that same
            // side.
            Assert.Equal(side.Name, new VAScript(new ScriptUI()).FindSide(10, 0, 5));
        }

        /// <summary>
        /// Does nothing and returns null for every request, so no dialog opens during a test.
        /// </summary>
        internal sealed class ScriptUI : IScriptUI
        {
            public void ZoomToObject(BaseData data) { }

            public string PickMaterial() => null;

            public string PickDatabaseSection() => null;

            public string PickParametricSection() => null;

            public LoadCase VisibleCase() => null;

            public string ExportReport(string path) => null;
        }
    }
}
