/*
 * Drives the controller's report commands on a live project and checks the reports and report
 * styles that result. Each test runs after the program's own table types are put back in the
 * program-wide TableFactory. The shared xUnit collection keeps these tests from running in
 * parallel with the other tests of that collection.
 */
using System;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Management;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Management;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Reports
{
    /// <summary>
    /// Reports of the open project and report styles, through the controller's report commands.
    /// </summary>
    [Collection("VA controller")]
    public class ProjectReportTests : ControllerTest
    {
        // Other tests give the program-wide table factory tables of their own; set the
        // program's back as start-up does.
        public ProjectReportTests()
            : base(() => TableFactory.InitializeTableFactory(VAReportTypeDefinitions.TableTypes))
        {
        }

        [Fact]
        public void AModelSummaryReportListsTheMembers()
        {
            // Two members meeting at (0, 120, 0), one running up the y axis and one along x.
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 120, 0), new Point3D(240, 120, 0), false));

            Assert.True(C.CreateReport(ReportStyleManager.Instance.FindStyleByName("Model Summary")));
            var tables = C.ActiveTextReport.GetGeneratedReportTables().ToList();
            // Only the tables with rows: no plates, springs, cables or areas.
            Assert.Equal(new[] { "Nodes", "Members" }, tables.Select(t => t.Title));

            // Each member's line starts with its name and a tab, and exactly one line starts that
            // way for each name.
            var members = tables[1].AsDelimitedText(C.ActiveTextReport, '\t').Split(Environment.NewLine);
            var names = C.Project.Model.Members.Select(m => m.Name).ToList();
            Assert.Equal(2, names.Count);
            foreach (var name in names)
            {
                Assert.Single(members, l => l.StartsWith(name + "\t"));
            }
            Assert.Contains("W", members.First(l => l.StartsWith(names[0] + "\t")).Split('\t')[3]);
        }

        [Fact]
        public void AReportSavedAsAStyleCanBeRemovedButABuiltInNameIsRefused()
        {
            Assert.True(C.CreateReport(ReportStyleManager.Instance.FindStyleByName("Loads Summary")));
            // A built-in style's name is refused, while a new name saves the active report as a
            // custom style.
            Assert.False(C.SaveActiveReportAsStyle("Model Summary"));
            Assert.True(C.SaveActiveReportAsStyle("bat test style"));

            var style = ReportStyleManager.Instance.CustomerList.Single(s => s.Name == "bat test style");
            // The saved style keeps the Loads Summary report's tables: Service Cases, then Nodal
            // Loads.
            Assert.Equal(new[] { "Service Cases", "Nodal Loads" }, style.IncludedTables.Select(t => t.Title));
            Assert.Same(style, ReportStyleManager.Instance.FindStyleByName("bat test style"));

            Assert.True(C.RemoveStyle(style));
            // Once removed, the style can no longer be found by name, while the built-in Model
            // Summary remains.
            Assert.Null(ReportStyleManager.Instance.FindStyleByName("bat test style"));
            Assert.NotNull(ReportStyleManager.Instance.FindStyleByName("Model Summary"));
        }
    }
}
