/*
 * Runs the program's batch mode in a child process and checks its exit code and the output file it
 * writes. RunBatch starts the test assembly itself through the dotnet host's exec command, with
 * that assembly named as the startup hook and VA_BATCH_TEST set, so the batch path runs as it does
 * in a real launch. Each test writes its input into a temporary folder owned by the instance, and
 * Dispose deletes that folder with everything in it. Exit codes are compared by their low byte
 * only, so a negative code still matches after the operating system truncates it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using static VisualAnalysis.Tests.Project.TextModels;
using Xunit;

namespace VisualAnalysis.Tests.Batch
{
    /// <summary>
    /// Batch mode (input.txt output.txt [style]) run as the program runs it, in a process of its
    /// own (see StartupHook): it ends its process with 0, -1 or -2.
    /// </summary>
    public class BatchTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own empty folder and no
        /// test sees another's files.
        /// </summary>
        private readonly string mFolder = Directory.CreateTempSubdirectory("bat").FullName;

        public void Dispose() => Directory.Delete(mFolder, true);

        /// <summary>Runs batch mode with these arguments; returns its exit code.</summary>
        private static int RunBatch(params string[] args)
        {
            var test = typeof(BatchTests).Assembly.Location;
            // DOTNET_HOST_PATH points at the running host when it is set; otherwise "dotnet" is
            // looked up on the PATH. UseShellExecute must be false, or the Environment entries set
            // below cannot be applied.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { UseShellExecute = false };
            start.ArgumentList.Add("exec");
            start.ArgumentList.Add(test);
            foreach (var arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            // Both variables are set only in the child's environment, so this test process is
            // unaffected.
            start.Environment["DOTNET_STARTUP_HOOKS"] = test;
            start.Environment["VA_BATCH_TEST"] = "1";
            using (var process = Process.Start(start))
            {
                // Waits up to 120000 ms, two minutes. A hung batch run fails this assertion
                // instead of blocking the test run forever.
                Assert.True(process.WaitForExit(120000), "batch run did not end");
                return process.ExitCode;
            }
        }

        [Fact]
        public void ABatchRunOfAFrameWritesTheNodeResultsTable()
        {
            var input = Path.Combine(mFolder, "input.txt");
            var output = Path.Combine(mFolder, "output.txt");
            File.WriteAllText(input, Cantilever);

            var code = RunBatch(input, output);
            // The output is read even on failure, so a failed assertion shows what the run wrote.
            var text = File.Exists(output) ? File.ReadAllText(output) : "(no output)";
            Assert.True(code == 0, $"exit code {code}: {text}");
            Assert.True(text.StartsWith("Input File: " + input), text);
            var lines = text.Split(Environment.NewLine);
            // Values are looked up by header name rather than by fixed position, so the test keeps
            // working if the table's column order or count changes.
            var columns = lines.FirstOrDefault(l => l.StartsWith("Node\t"))?.Split('\t').ToList();
            var top = lines.SingleOrDefault(l => l.StartsWith("N2\t"))?.Split('\t');
            var bottom = lines.SingleOrDefault(l => l.StartsWith("N1\t"))?.Split('\t');
            Assert.True(columns != null && top != null && bottom != null, text);
            Assert.Equal(new[] { "Node", "Result Case", "DX (in)" }, columns.Take(3));
            // PL^3/3EI = 10 * 120^3 / (3 * 29000 * 204) in at the top; the base takes the 10 kip
            // and its 100 k-ft moment.
            Assert.Equal("L", top[1]);
            // 10 * 1,728,000 = 17,280,000 divided by 3 * 29000 * 204 = 17,748,000 gives 0.97363,
            // which is printed to four places.
            Assert.Equal("0.9736", top[columns.IndexOf("DX (in)")]);
            // The reaction opposes the applied 10 kip, so it is negative. The moment is 10 kip *
            // 120 in = 1200 kip-in, which is 100 kip-ft.
            Assert.Equal("-10", bottom[columns.IndexOf("FX (kips)")]);
            Assert.Equal("100", bottom[columns.IndexOf("MZ (k-ft)")]);
        }

        [Fact]
        public void BadArgumentsEndWithMinusTwoAndAFailedStepWithMinusOne()
        {
            // On Unix only the low 8 bits of an exit status survive, so -2 can come back as 254.
            // Masking both sides makes the check hold on every platform.
            Assert.Equal(-2 & 0xFF, RunBatch("only-one.txt") & 0xFF);

            var input = Path.Combine(mFolder, "input.txt");
            var output = Path.Combine(mFolder, "output.txt");
            // Text with no recognisable table makes a step fail. The output file is still written,
            // and it starts with the failure line checked below.
            File.WriteAllText(input, "not a table");
            Assert.Equal(-1 & 0xFF, RunBatch(input, output) & 0xFF);
            var text = File.ReadAllText(output);
            Assert.True(text.StartsWith("Batch Analysis Failed."), text);

            // A style that is neither the user's nor built in fails the report step.
            File.WriteAllText(input, Cantilever);
            var code = RunBatch(input, output, "No Such Style");
            text = File.ReadAllText(output);
            Assert.True((code & 0xFF) == (-1 & 0xFF), $"exit code {code}: {text}");
            Assert.True(text.Contains("Unable to find report style 'No Such Style'"), text);
        }
    }
}
