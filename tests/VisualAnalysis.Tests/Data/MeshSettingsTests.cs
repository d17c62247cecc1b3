/*
 * MeshSettings behaves as a value: every With call returns a new object, and equality and hash
 * codes follow the contents rather than identity. Edited builds the same chain afresh on each
 * call, so two separately built results can be compared. The binary test writes through a writer
 * that leaves the MemoryStream open, rewinds it, and reads it through the MeshSettings
 * constructor. UIMeshSettings wraps a settings value for the grid and replaces it with a new one
 * as its properties change.
 */
using System.IO;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using Xunit;

namespace VisualAnalysis.Tests
{
    /// <summary>
    /// An area's mesh settings: each With call changes one value in a copy, equal settings compare
    /// equal, the settings are written and read back unchanged, and the property grid edits them.
    /// </summary>
    public class MeshSettingsTests
    {
        /// <summary>
        /// Every value differs from the default, so a With call that changed the wrong field, or
        /// none, would show up in the checks below.
        /// </summary>
        private static MeshSettings Edited()
            => MeshSettings.Default.WithThickness(8).WithMaterial(new Material("4000 psi")).WithMembraneOnly(true)
                .WithWeightless(true).WithStiffnessFactor(0.75).WithOverrideSize(true).WithElementArea(72)
                .WithCreateSoilSprings(true).WithSoilSpringsBottomFace(false).WithSoilSubgrade(0.2);

        [Fact]
        public void WithChangesOneValueInACopy()
        {
            var settings = Edited();
            Assert.Equal(8, settings.Thickness);
            Assert.Equal("4000 psi", settings.Material.ShortName);
            Assert.True(settings.MembraneOnly);
            Assert.True(settings.Weightless);
            Assert.Equal(0.75, settings.StiffnessFactor);
            Assert.True(settings.OverrideSize);
            Assert.Equal(72, settings.MaxElementArea);
            Assert.True(settings.CreateSoilSprings);
            Assert.False(settings.SoilSpringBottomFace);
            Assert.Equal(0.2, settings.SoilSubgrade);

            // The default is untouched.
            Assert.Equal(6, MeshSettings.Default.Thickness);
            Assert.False(MeshSettings.Default.OverrideSize);
            // Two separately built copies compare equal and hash alike, so equality is by value
            // and not by reference.
            Assert.NotEqual(MeshSettings.Default, settings);
            Assert.Equal(Edited(), settings);
            Assert.Equal(Edited().GetHashCode(), settings.GetHashCode());
        }

        [Fact]
        public void WrittenSettingsReadBackEqual()
        {
            var settings = Edited();
            var stream = new MemoryStream();
            // leaveOpen is true so that disposing the writer flushes it without closing the
            // stream, which is then rewound and read.
            using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
                settings.Write(writer);
            stream.Position = 0;
            using (var reader = new BinaryReader(stream))
            {
                var read = new MeshSettings(reader);
                Assert.Equal(settings, read);
                // The position reaching the length shows the constructor consumed exactly the
                // bytes Write produced, no more and no fewer.
                Assert.Equal(stream.Length, stream.Position);
            }
        }

        [Fact]
        public void TheGridShowsStiffnessAsAPercentAndHidesUnusedRows()
        {
            var ui = new UIMeshSettings(MeshSettings.Default.WithStiffnessFactor(0.75));
            // The grid shows the factor times 100: 0.75 shows as 75, and entering 60 stores 0.6.
            Assert.Equal(75, ui.StiffnessFactor, 9);
            ui.StiffnessFactor = 60;
            Assert.Equal(0.6, ui.Settings.StiffnessFactor, 9);

            // The element-area row stays hidden until OverrideCount is on, and the soil rows stay
            // hidden until CreateSoilSprings is on.
            Assert.False(ui.Visible(nameof(UIMeshSettings.ElementArea), "Meshing"));
            Assert.False(ui.Visible(nameof(UIMeshSettings.SoilSubgrade), "Meshing"));
            ui.OverrideCount = true;
            ui.CreateSoilSprings = true;
            Assert.True(ui.Visible(nameof(UIMeshSettings.ElementArea), "Meshing"));
            Assert.True(ui.Visible(nameof(UIMeshSettings.SoilSpringOnBottomFace), "Meshing"));

            // Setting the subgrade to its current value keeps the same settings object.
            var before = ui.Settings;
            ui.SoilSubgrade = before.SoilSubgrade;
            // Assert.Same checks identity: an unchanged value does not replace the settings with a
            // new copy.
            Assert.Same(before, ui.Settings);
        }
    }
}
