/*
 * Checks that the mesher options form sets each value only through its override switch. Switching
 * an override on fills in a default and shows that value's row, and switching it off leaves the
 * value null in the result. The algorithm is picked by its display name.
 */
using System;
using IXRARIX.Core.Mesher;
using IXRARIX.UI.Dialogs;
using Xunit;

namespace VisualAnalysis.Tests.UI
{
    public class MesherOptionsTests
    {
        [Fact]
        public void OverridesSetTheirDefaultsAndShowTheirValueRows()
        {
            var ui = new UIMesherOptions(MesherOptions.Default);
            Assert.False(ui.OverrideMaxAngle);
            // The value's row stays hidden while its override is off.
            Assert.False(ui.Visible(nameof(UIMesherOptions.MaximumAngle), null));
            Assert.Equal(3 * Math.PI / 4, ui.MaximumAngle);

            ui.OverrideMaxAngle = true;
            Assert.Equal(3 * Math.PI / 4, ui.GetResult().MaximumAngle);
            Assert.True(ui.Visible(nameof(UIMesherOptions.MaximumAngle), null));
            ui.MaximumAngle = 2;
            ui.OverrideMaxAngle = true;     // turning it on again resets the angle to 135 degrees
            Assert.Equal(3 * Math.PI / 4, ui.GetResult().MaximumAngle);
            ui.OverrideMaxAngle = false;
            Assert.Null(ui.GetResult().MaximumAngle);

            ui.OverrideSegmentConstraintSpacing = true;
            Assert.Equal(12, ui.GetResult().SegmentConstraintSpacing);
            Assert.True(ui.Visible(nameof(UIMesherOptions.SegmentConstraintSpacing), null));

            // The converter maps the display text Sweep Line to the enum value, which then shows
            // as the same text.
            ui.TriangulationAlgorithm = (MesherOptions.Algorithm)ui.EnumConverter(nameof(UIMesherOptions.TriangulationAlgorithm))["Sweep Line"];
            Assert.Equal("Sweep Line", ui.DisplayValue(nameof(UIMesherOptions.TriangulationAlgorithm), false));
            Assert.Equal(MesherOptions.Algorithm.SweepLine, ui.GetResult().TriangulationAlgorithm);
        }
    }
}
