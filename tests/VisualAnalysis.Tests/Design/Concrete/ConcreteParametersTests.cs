/*
 * Edits a concrete column through its grid, switches the bars to metric, then saves and reads back
 * a builder with column reinforcement, splice and beam cover changed. The reader builder is
 * created with a different flag and still ends up a column, so the saved bytes, not the
 * constructor, decide the design type.
 */
using System.IO;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Concrete.Column;
using Xunit;

namespace VisualAnalysis.Tests.Design.Concrete
{
    public class ConcreteParametersTests
    {
        [Fact]
        public void TheColumnGridConvertsBarsAndTheParametersAreSavedAndReadBack()
        {
            var ui = new UIConcreteColumnParams(new ConcreteParametersBuilder(DesignParameterCriteria.Default, true), new double[0]);
            Assert.Equal("4-#6", ui.LongitBarDetails);
            Assert.Equal("Column Reinforcement", ui.Category(nameof(ui.UseMetricBars)));

            // #6 (19.1 mm) -> 20M (19.5 mm), #3 ties (9.5 mm) -> 10M (11.3 mm).
            ui.UseMetricBars = true;
            var metric = (ConcreteParametersBuilder)ui.Template;
            ui.ClearTemplate(metric);
            // Four #6 bars become four 20M, so the count stays the same and only the size changes.
            Assert.Equal("4-20M", ui.LongitBarDetails);
            Assert.Equal(RebarSize.Metric10, metric.ColumnReinforcement.ConfinementSize);

            // Changing the member type affects only the grid's current template. The metric
            // builder, still a column, is what gets written below.
            ui.MemberType = "Beam";
            Assert.Equal(MemberDesignType.ConcreteBeam, ui.Template.DesignType);

            // Eight #4 bars with spiral confinement at a spacing of 2.
            metric.ColumnReinforcement = RoundPattern.SixNumberFours.WithCount(8).WithSpiralConfinement(true).WithConfinementSpacing(2);
            metric.SpliceType = SpliceType.Radial;
            metric.BeamCover = metric.BeamCover.WithSide(2);
            var stream = new MemoryStream();
            metric.Write(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new ConcreteParametersBuilder(DesignParameterCriteria.Default, false);
            read.Read(new BinaryReader(stream), null);
            Assert.Equal(stream.Length, stream.Position);
            Assert.Equal(MemberDesignType.ConcreteColumn, read.DesignType);
            Assert.True(read.UseMetricBars);
            Assert.Equal(SpliceType.Radial, read.SpliceType);
            Assert.Equal(2, read.BeamCover.Side);
            Assert.Equal("8-#4", read.ColumnReinforcement.LongitudinalBarDetails());
            Assert.True(((RoundPattern)read.ColumnReinforcement).IsConfinementSpiral);
            // Beam reinforcement and shear were not edited, so they are compared through their
            // display text.
            Assert.Equal(metric.BeamReinforcement.Text(false), read.BeamReinforcement.Text(false));
            Assert.Equal(metric.BeamShear.SpacingDisplay, read.BeamShear.SpacingDisplay);
        }
    }
}
