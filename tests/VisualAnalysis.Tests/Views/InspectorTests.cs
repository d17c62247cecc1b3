using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Geometry;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Inspectors;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Views
{
    /// <summary>
    /// The Modify tab's inspectors over the selection, edited row by row as the property grid
    /// does: the grid asks the inspector for its rows, parses a typed text through the row and
    /// sets the value, and the row hands the edit to the inspector's OnObjectsModified.
    /// </summary>
    [Collection("VA controller")]
    public class InspectorTests : ControllerTest
    {
        /// <summary>The rows the grid shows for an inspector (the grid reads them by Inspector.Items).</summary>
        private static IXRARIXPropertyInfo Row(Inspector inspector, string id)
        {
            var items = (List<IXRARIXPropertyInfo>)typeof(Inspector).GetMethod("Items", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inspector, null);
            return items.Single(r => r.ID == id);
        }

        /// <summary>Parses a typed text through the row and sets it, as the grid commits a number.</summary>
        private static void Type(IXRARIXPropertyInfo row, string text)
        {
            double value = row.Parse(text, out string error);
            Assert.Null(error);
            row.SetValue(value);
        }

        private void Select(params BaseData[] items) => C.ChangeSelection(items);

        [Fact]
        public void NodeMassTypedForTwoSelectedNodesChangesBothInTheProject()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            Select(NodeAt(0, 0, 0), NodeAt(120, 0, 0));

            var inspector = NodeInspector.TryConstruct();
            Type(Row(inspector, "TranslationalMass"), "2.5");

            Assert.All(Model.Nodes, n => Assert.Equal(2.5, n.TranslationalMass, 9));
            Assert.Equal(2.5, (double)Row(NodeInspector.TryConstruct(), "TranslationalMass").GetRawValue(), 9);
        }

        [Fact]
        public void MemberBetaTypedInTheInspectorRotatesTheMemberInTheProject()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            var member = Model.Members.Single();
            Select(member);

            Type(Row(MemberInspector.TryConstruct(), "Beta"), "30");

            Assert.Equal(System.Math.PI / 6, Model.Members.Single().Beta, 9);
        }

        [Fact]
        public void NodeLoadTypeChangedOutsideTheLoadDialogChangesTheLoadInTheProject()
        {
            C.AddNode(0, 0, 0);
            var live = AddCase("Live");
            NodeForce(NodeAt(0, 0, 0), live, NodeLoadType.ForceY, -10);

            // Not only building (the load dialog's mode), so the edit is committed.
            var inspector = new NewNodeLoadInspector(new[] { new UINewNodeLoad(live.NodeLoads.Single()) }, false);
            Row(inspector, "Type").SetValue(UINewNodeLoad.NodeLoadBaseType.Moment);

            Assert.Equal(NodeLoadType.MomentZ, live.NodeLoads.Single().Type);
        }

        [Fact]
        public void UnitTextIsParsedAndRangeCheckedByTheRow()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            Select(Model.Members.Single());
            var inspector = MemberInspector.TryConstruct();
            var width = Row(inspector, "EndZoneWidth1");     // small length, not negative
            var percent = Row(inspector, "EndZonePercent1"); // greater than zero

            Assert.Equal(12, width.Parse("1 ft", out string error), 9);
            Assert.Null(error);
            width.Parse("-2", out error);
            Assert.Equal("The value must not be negative", error);
            width.Parse("3 yd", out error);
            Assert.Equal("Unknown unit", error);
            width.Parse("x ft", out error);
            Assert.Equal("Not a number", error);
            percent.Parse("0", out error);
            Assert.Equal("The value must be greater than zero", error);
            Assert.Equal(50, percent.Parse("50", out error), 9);
            Assert.Null(error);
        }
    }
}
