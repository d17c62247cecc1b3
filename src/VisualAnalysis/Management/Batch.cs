/*
 * Runs the program without a window from the command line. It parses two or three arguments into
 * an input text file, an output report path and an optional report style name, then drives the
 * shared controller through a fixed sequence of async steps. Each step returns null on success or
 * an error message. The first error is written to the output file and the process exits with -1;
 * otherwise it exits with 0 after writing a tab-separated report. A private UI object routes
 * failure and change messages to whatever callback DoIt has set, drops progress messages and
 * throws on any interactive prompt.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Report;
using IXRARIX.Core.Licensing;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;

namespace IXRARIX.VisualAnalysis.Management
{
    public class Batch
    {
        /// <summary>
        /// Holds the parsed arguments. Both paths are asserted non-empty, while a null style means
        /// the default "Node Results" table is reported instead of a named style.
        /// </summary>
        class Input
        {
            public string InputPath { get { return mInputPath; } }
            public string OutputPath { get { return mOutputPath; } }
            public string ReportStyle { get { return mReportStyle; } }

            public Input(string input, string output, string style)
            {
                Debugging.AssertString(input, "input sent to Batch ctor");
                Debugging.AssertString(output, "output sent to Batch ctor");
                mInputPath = input;
                mOutputPath = output;
                mReportStyle = style;
            }

            private readonly string mInputPath;
            private readonly string mOutputPath;
            private readonly string mReportStyle;
        }

        /// <summary>
        /// Window-free implementation of the controller's UI interfaces, installed in
        /// SetupController. Only failures and change errors are passed on, and only through Hook.
        /// </summary>
        private class UI: IMessageBroadcaster<Change>, IMessenger
        {
            public Action<string> Hook { get { return mHook; } set { mHook = value; } }

            public void BroadcastChangeMessage(Change change)
            {
                // Change notices forward just their ErrorMsg, so they reach the same hook as
                // failures.
                Hook?.Invoke(change.ErrorMsg);
            }

            public void BroadcastFailure(string message)
            {
                Hook?.Invoke(message);
            }
            
            public void BroadcastMessage(string format, params object[] args)
            {
                // eat it. We don't want this in batch mode. E.g. not from meshing.
            }

            public void BroadcastBusy(bool expectLong)
            {
                // eat it.
            }

            public void BroadcastReady()
            {
                // eat it.
            }

            public bool IsControlKeyDown { get { return false; } }
            public bool IsShiftKeyDown { get { return false; } }

            /// <summary>
            /// Batch mode has no user to answer prompts, so every question, dialog or UI-state
            /// read/write throws an IXRARIXException naming the call.
            /// </summary>
            public int? AskMultipleChoice(string question, string[] options)
                { throw Fail("AskMultipleChoice"); }
            public bool AskQuestion(string format, params object[] args)
                { throw Fail("AskQuestion"); }
            public bool IsVisibleForDelete(BaseData dataItem)
                { throw Fail("IsVisibleForDelete"); }
            public void ShowPreferencesUI(IXRARIX.Data.Preferences.UserPreferences prefs,
                                          IXRARIX.Data.Preferences.UserPreferences settings)
                { throw Fail("ShowPreferencesUI"); }
            public void WriteUI(System.IO.BinaryWriter stream)
                { throw Fail("WriteUI"); }
            public void ReadUI(System.IO.BinaryReader stream)
                { throw Fail("ReadUI"); }

            IXRARIXException Fail(string funcName)
            {
                return new IXRARIXException(Msg(funcName));
            }

            string Msg(string funcName)
            {
                return "Shouldn't call " + funcName + " during validation.";
            }
            private Action<string> mHook;
        }

        /// <summary>
        /// Uses the same parse as Run, so a caller can pick batch mode before calling Run. Null
        /// input means not batch.
        /// </summary>
        public static bool Wanted(string[] args)
        {
            return TryParse(args) != null;
        }

        /// <summary>
        /// Bad or missing arguments end the process with exit code -2 without touching any file.
        /// </summary>
        public static void Run(string[] args)
        {
            var input = TryParse(args);
            if (input != null)
                new Batch(input).Run();
            else
                Environment.Exit(-2);
        }

        private Batch(Input input)
        {
            Debugging.AssertObject(input, "input sent to Batch ctor");
            mInput = input;
            mUI = new UI();
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first incomplete await. The process
        /// ends only through Environment.Exit, with 0 after all steps or -1 after the first failing
        /// one.
        /// </summary>
        private async void Run()
        {
            var exitCode = 0;
            foreach (var step in Steps())
            {
                var err = await step();
                if (err != null)
                {
                    FinishWithError(err);
                    exitCode = -1;
                    break;
                }
            }
            Environment.Exit(exitCode);
        }

        /// <summary>
        /// The order matters, because each step reads state left on VA.Controller by the ones
        /// before it: the UI, the loaded shapes, the merged project, the pipeline task info and the
        /// active report.
        /// </summary>
        private IEnumerable<Func<Task<string>>> Steps()
        {
            yield return DeleteExisting;
            yield return SetupController;
            yield return SetupProject;
            yield return ImportProject;
            yield return RunAnalysis;
            yield return Report;
        }

        private Task<string> DeleteExisting()
        {
            try
            {
                // Removing the old output first means no earlier report is left behind if this run
                // ends before writing.
                File.Delete(mInput.OutputPath);
            }
            catch
            {
                // don't care if this fails (like if the file doesn't even exist)
            }
            return TaskMessage(null);
        }

        private async Task<string> SetupController()
        {
            // The UI is installed before Startup so any prompt during start-up throws instead of
            // waiting for a user.
            VA.Controller.SetUI(mUI);
            var action = VA.Controller.Startup(null);
            // The import looks up sections in the shape database, which start-up reads in the background.
            await VA.Controller.ShapesLoaded;
            // Any launch action other than Start counts as failure.
            var result = action == LaunchAction.Start ? null : "Failed to initialize the program.";
            return result;
        }

        private Task<string> SetupProject()
        {
            // With ??, service cases are cleared only if clearing combos raised no failure
            // message.
            var error = DoIt(TurnOffCombos) ?? // batch doesn't use combos, (too niche type of customizable analysis)
                        DoIt(TurnOffServiceCases);

            return TaskMessage(error);
        }

        private void TurnOffCombos()
        {
            VA.Controller.ClearBldgCodes();
        }

        private void TurnOffServiceCases()
        {
            VA.Controller.ClearServiceCases();
        }

        private Task<string> ImportProject()
        {
            try
            {
                var txt = File.ReadAllText(mInput.InputPath);
                if (!TextImport.CouldImportText(txt))
                    return ImportError("The input file is not formatted correctly.");
                // Parses against the controller's current project; parse problems are collected in
                // Errors rather than thrown.
                var importer = new TextImport(txt, VA.Controller.Project, null);

                if (importer.Errors.Any())
                    return ImportError(String.Join(Environment.NewLine, importer.Errors));

                // Failures from the merge arrive through the UI hook, so DoIt turns them into a
                // return value. A thrown exception, such as a missing input file, is caught below.
                var error = DoIt(() => VA.Controller.MergeProject(importer.Project)); // Merge, not Load.
                if (error != null)
                    return ImportError(error);

                return TaskMessage(null);
            }
            catch (Exception ex)
            {
                return ImportError(ex.Message);
            }
        }

        private Task<string> ImportError(string details)
        {
            // For details "bad row", the step error is the fixed sentence, a newline, then
            // "Details: bad row".
            var msg = "Failed to create project from text file data." + Environment.NewLine +
                      "Details: " + details;

            return TaskMessage(msg);
        }

        private async Task<string> RunAnalysis()
        {
            try
            {
                // Polls every 500 ms. It stops with the first error heading found, or succeeds
                // once AnalysisInfo is set.
                do // wait for analysis - which seems to take a tick or two
                {
                    await Task.Delay(500);

                    // Walks the task infos from meshing to analysis, skipping null entries, so the
                    // earliest failing stage is the one reported.
                    var fail = Pipeline().Select(t => t?.Error?.Heading)
                                         .FirstOrDefault(err => err != null);

                    if (fail != null)
                    {
                        var msg = fail;
                        // Turns "\r\n", a lone "\r" and a lone "\n" each into Environment.NewLine.
                        msg = Regex.Replace(msg, @"\r\n?|\n", Environment.NewLine); // normalize newlines.
                        return "Analysis failed: " + msg;
                    }
                }
                while (Project.AnalysisInfo == null);
                return null;
            }
            catch (Exception ex)
            {
                return "Analysis failed: " + ex.Message;
            }
        }

        // return the task info, starting with Meshing and proceeding 'forward' through the analysis steps.
        // AKA.. The 'analysis history'.
        private IEnumerable<TaskInfo> Pipeline()
        {
            // Entries are null for stages that have not produced info yet, so callers must use
            // null-conditional access.
            yield return Project.MeshingInfo;
            yield return Project.MemberMeshInfo;
            yield return Project.LoadGenerationInfo;
            yield return Project.AnalysisInfo;
        }

        private Task<string> Report()
        {
            var err = (string)null;

            try
            {
                // The report is written only when SetReport reported no error.
                err = SetReport() ?? WriteReport();
            }
            catch (Exception ex)
            {
                err = "Failed to create report. Details: " + ex.Message;
            }

            return TaskMessage(err);
        }

        private string SetReport()
        {
            if (mInput.ReportStyle == null)
            {
                // With no style given, the first table titled exactly "Node Results" is added to
                // the active report.
                var table = ActiveReport.AvailableTables.FirstOrDefault(t => t.Title == "Node Results");
                return DoIt(() => VA.Controller.ActiveReportAddTable(table, -1));
            }
            // Style names match exactly and case-sensitively, and the first match wins.
            var style = IXRARIX.VisualAnalysis.Data.Reporting.ReportStyleManager.Instance.FullList.FirstOrDefault(r => r.Name == mInput.ReportStyle);
            if (style == null)
                return "Unable to find report style '" + mInput.ReportStyle + "'";
            return DoIt(() => VA.Controller.CreateReport(style));
        }

        private string WriteReport()
        {
            var report = GetReport();
            // Whitespace-only text is treated as a failure, so the output file gets the failure
            // message instead.
            if (string.IsNullOrWhiteSpace(report))
                return "Report is empty.";

            File.WriteAllText(mInput.OutputPath, report);
            return null;
        }

        private string GetReport()
        {
            // Puts the header in front of the table texts and joins them with two newlines. Since
            // the header already ends in a newline, two blank lines follow it and one separates
            // each pair of tables.
            return MoreLinq.cons(Header(), Tables())
                            .Map(report => String.Join(Environment.NewLine + Environment.NewLine, report));
        }

        private IEnumerable<string> Tables()
        {
            // Each generated table is rendered as delimited text using a tab.
            return ActiveReport.GetGeneratedReportTables().Select(table => table.AsDelimitedText(ActiveReport, '\t')); // tab separated
        }

        private string Header()
        {
            var header = new StringBuilder();

            // The header identifies the input file, the licensee, the product build and the local
            // time of the run, followed by any pipeline warnings.
            header.AppendLine("Input File: " + mInput.InputPath);
            header.AppendLine("Company: " + LicenseeInformation.Company);
            header.AppendLine("Engineer: " + LicenseeInformation.Engineer);
            header.AppendLine(Product.Information.ProductNameAndVersion);
            header.AppendLine(DateTime.Now.ToString());
            var warnings = Warnings();
            if (warnings != null)
            {
                header.AppendLine();
                header.AppendLine(warnings);
            }

            return header.ToString();
        }

        private string Warnings()
        {
            // Null task infos contribute nothing. The lazy query is enumerated twice, once by Any
            // and once by the loop.
            var warnings = Pipeline().SelectMany(task => task?.Warnings ?? Enumerable.Empty<string>());
            if (warnings.Any())
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendLine("Warnings:");
                foreach (var w in warnings)
                    sb.AppendLine(w);
                return sb.ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Both properties read the controller on every access, so they always reflect its current
        /// project and report.
        /// </summary>
        private IReadOnlyVAProject Project { get { return VA.Controller.Project; } }
        private IVATextReport ActiveReport { get { return VA.Controller.ActiveTextReport; } }

        /// <summary>
        /// Runs the action synchronously and returns the first message the UI hook received during
        /// it, or null. The hook clears itself after one message, so later messages are dropped. If
        /// no message arrives, the hook stays set until the next DoIt replaces it.
        /// </summary>
        private string DoIt(Action action)
        {
            var message = (string)null;
            mUI.Hook = msg =>
            {
                mUI.Hook = null; // we only need the error from the first action. Drop any additional.
                message = msg;
            };
            action();
            return message;
        }

        /// <summary>
        /// Wraps a synchronous result in a completed task so every step fits the
        /// Func&lt;Task&lt;string&gt;&gt; shape.
        /// </summary>
        private Task<string> TaskMessage(string errorMsg)
        {
            return Task.FromResult(errorMsg);
        }

        private void FinishWithError(string error)
        {
            try
            {
                // Replaces the output file with the failure text. Write errors are ignored because
                // the exit code still signals failure.
                File.WriteAllText(mInput.OutputPath, "Batch Analysis Failed.\r\n" + error); // NOi18n - unlocalized strings!
            }
            catch
            {
                // swallow it. Can't do much about this.
            }
        }

        /// <summary>
        /// Gives null when args is null, the count is not 2 or 3, the input or output is blank, or
        /// anything throws. For example, ["in.txt", " out.txt "] gives input "in.txt", output
        /// "out.txt" and no style.
        /// </summary>
        private static Input TryParse(string[] args)
        {
            try
            {
                // Invoke the application with the following command-line arguments:
                //     argument 1 - input text file path
                //     argument 2 - output report text file path
                //     argument 3 (optional) - report format style name (per ReportStyleManager Instance.FullList)
                if (args != null)
                {
                    if (args.Length == 2 || args.Length == 3)
                    {
                        var input = Arg(args[0]);
                        var output = Arg(args[1]);
                        var style = args.Length == 3 ? Arg(args[2]) : null;
                        if (input != null && output != null) // style can be null and be ok
                            return new Input(input, output, style);
                    }
                }
            }
            catch
            {
                // don't care. return null input.
            }
            return null;
        }

        private static string Arg(string arg)
        {
            // Blank or whitespace arguments become null; others are trimmed at both ends.
            return string.IsNullOrWhiteSpace(arg) ? null : arg.Trim();
        }

        private readonly Input mInput;
        private readonly UI mUI;
    }
}
