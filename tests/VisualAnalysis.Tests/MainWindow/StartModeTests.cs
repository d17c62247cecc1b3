using System;
using System.IO;
using IXRARIX.UI.Validation;
using BatchMode = IXRARIX.VisualAnalysis.Management.Batch;
using Xunit;

namespace VisualAnalysis.Tests.MainWindow
{
    /// <summary>
    /// How App.OnStartup picks the mode from the command line: validation mode when
    /// Validator.Process.WantValidationMode accepts the arguments, else batch mode when
    /// Batch.Wanted does, else the normal window (which opens a .vap path given alone).
    /// </summary>
    public class StartModeTests : IDisposable
    {
        private readonly string mFolder = Directory.CreateTempSubdirectory("mode").FullName;

        public void Dispose() => Directory.Delete(mFolder, true);

        [Fact]
        public void ValidationModeWantsTheSwitchAndAnExistingFile()
        {
            string file = Path.Combine(mFolder, "check.txt");
            File.WriteAllText(file, "Analyze");
            string missing = Path.Combine(mFolder, "missing.txt");

            // Either switch, in any case; without a report file the report goes beside the file.
            Assert.True(Validator.Process.WantValidationMode(new[] { "/VALIDATE", file }));
            Assert.Equal(Path.Combine(mFolder, "check.results.txt"), Validator.Process.ReportFile);
            // Two arguments also read as a batch input and output, which is why App asks for
            // validation mode first.
            Assert.True(BatchMode.Wanted(new[] { "-validate", file }));

            Assert.False(Validator.Process.WantValidationMode(new[] { "-validate", missing }));
            Assert.False(Validator.Process.WantValidationMode(new[] { "validate", file }));
            Assert.False(Validator.Process.WantValidationMode(new[] { "-validate" }));
            Assert.False(Validator.Process.WantValidationMode(new[] { "-validate", file, "r.txt", "extra" }));
            Assert.False(Validator.Process.WantValidationMode(new[] { "project.vap" }));
        }

        [Fact]
        public void BatchModeWantsAnInputAndAnOutputAndAnOptionalStyle()
        {
            Assert.True(BatchMode.Wanted(new[] { "in.txt", "out.txt" }));
            Assert.True(BatchMode.Wanted(new[] { "in.txt", "out.txt", "Full" }));
            // A blank style picks the default table.
            Assert.True(BatchMode.Wanted(new[] { "in.txt", "out.txt", " " }));

            Assert.False(BatchMode.Wanted(new[] { "in.txt", " " }));
            Assert.False(BatchMode.Wanted(new[] { "", "out.txt" }));
            Assert.False(BatchMode.Wanted(new[] { "in.txt", "out.txt", "Full", "extra" }));
            // A project path alone, or nothing, starts the window.
            Assert.False(BatchMode.Wanted(new[] { "project.vap" }));
            Assert.False(BatchMode.Wanted(Array.Empty<string>()));
        }
    }
}
