using System.IO;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using Xunit;

namespace VisualAnalysis.Tests.Design.Concrete
{
    public class SlabReinforcementTests
    {
        [Fact]
        public void TwoMatsGiveDepthsBarsAFitAndConvert()
        {
            // Default: covers 1, #4 (db 0.5) at 12 each way; top mat x-bars outside, bottom mat y-bars inside.
            var reinf = TwoMatReinforcement.Default;

            // Top tension, t = 8: x-bars 8 - 1 - 0.25 = 6.75; y-bars under them 8 - 1 - 0.5 - 0.25 = 6.25.
            Assert.Equal(6.75, reinf.GetD(1, true, 8), 6);
            Assert.Equal(6.25, reinf.GetD(1, false, 8), 6);
            Assert.Equal(6.25, reinf.MinD(true, 8), 6);
            // Bottom tension: the bottom x-bars are outside, 8 - 1 - 0.25 = 6.75.
            Assert.Equal(6.75, reinf.GetD(-1, true, 8), 6);

            // Bars for a moment: + top, - bottom; at zero the mat with more steel (#5@12 = 0.0258 > #4@12 = 0.0167).
            var top = reinf.WithTopMat(ReinforcingMat.FoursAtTwelve.WithXBars(new SlabRebarSet(RebarSize.Number5, 12)));
            Assert.Equal(RebarSize.Number5, top.GetBars(2, true).Size);
            Assert.Equal(RebarSize.Number4, top.GetBars(-2, true).Size);
            Assert.Equal(RebarSize.Number5, top.GetBars(0, true).Size);

            // Fit: covers 2 + 2 + 4 x 0.5 = 6 > 4; covers 1 -> 4 fits, bars kept.
            var fit = (TwoMatReinforcement)reinf.WithTopCover(2).WithBottomCover(2).TryFitToThickness(4);
            Assert.Equal(1, fit.TopCover);
            Assert.Equal(RebarSize.Number4, fit.Top.XBars.Size);
            // t = 2: #3 bars (4 x 0.375 = 1.5) need covers 0.25 (0.5 + 1.5 = 2); t = 1.5 cannot fit (0.2 + 1.5).
            fit = (TwoMatReinforcement)reinf.TryFitToThickness(2);
            Assert.Equal(0.25, fit.BottomCover);
            Assert.Equal(RebarSize.Number3, fit.Bottom.YBars.Size);
            Assert.Null(reinf.TryFitToThickness(1.5));

            // #4 (12.7 mm) -> 10M (11.3 mm, 100 mm2 = 0.155 in2) and back.
            var metric = (TwoMatReinforcement)reinf.ToMetric();
            Assert.Equal(RebarSize.Metric10, metric.Top.XBars.Size);
            Assert.Equal(0.155, metric.Top.XBars.AreaPerInch * 12, 3);
            Assert.True(reinf == (TwoMatReinforcement)metric.ToImperial());

            var stream = new MemoryStream();
            top.Write(new BinaryWriter(stream));
            stream.Position = 0;
            Assert.True(top == new TwoMatReinforcement(new BinaryReader(stream)));
            Assert.False(reinf == top);
        }

        [Fact]
        public void TheSlabGridSwitchesMatsAndBarSystems()
        {
            var ui = new UISlabParameters(new ConcreteSlabParameterBuilder(false), 8);
            Assert.False(ui.Visible(nameof(ui.EnviroParameters), "Concrete"));
            Assert.False(ui.IsPropertyReadOnly(nameof(ui.TopCover)));

            // One mat keeps the bottom mat and cover; its top cover is what is left: 8 - 1 - 0.5 - 0.5 = 6.
            ui.BarConfiguration = "Single Mat";
            var single = ui.Template;
            var mat = Assert.IsType<SingleMatReinforcement>(single.Reinforcement);
            Assert.False(mat.Mat.IsXOnTop);
            ui.ClearTemplate(single);
            Assert.Equal(6, ui.TopCover, 6);
            Assert.True(ui.IsPropertyReadOnly(nameof(ui.TopCover)));
            Assert.True(ui.Bars.Visible(nameof(ui.Bars.SingleXSize), null));
            Assert.False(ui.Bars.Visible(nameof(ui.Bars.TopXSize), null));

            // Metric bars: #4 -> 10M, offered sizes metric, search range #4..#8 -> 10M..25M.
            ui.UseMetricBars = true;
            var metric = ui.Template;
            Assert.Equal(RebarSize.Metric10, metric.Reinforcement.GetBars(1, true).Size);
            Assert.Equal(RebarSize.Metric25, metric.OptimizationSettings.MaxBarSize);
            ui.ClearTemplate(metric);
            Assert.Same(Rebar.MetricSizeMap, ui.Bars.EnumConverter(nameof(ui.Bars.SingleXSize)));

            // A bar edit in the grid becomes the template's reinforcement.
            ui.Bars.SingleXSpacing = 6;
            Assert.Equal(6, ui.Template.Reinforcement.GetBars(1, true).Spacing);

            ui.CodeType = ConcreteCodes.Specification.ACI350_06;
            ui.ClearTemplate(ui.Template);
            Assert.True(ui.Visible(nameof(ui.EnviroParameters), "Concrete"));
            Assert.Equal("ACI 350-06 10.5 Min Steel", ui.DisplayName(nameof(ui.CheckFlexuralAsMin)));
        }
    }
}
