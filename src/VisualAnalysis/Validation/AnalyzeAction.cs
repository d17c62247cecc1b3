/*
 * Runs a project analysis from a scripted validation command and reports whether the run ended as
 * the command expected. The number of tokens picks a validator, which checks the keywords and may
 * parse a maximum duration and an expected-failure flag before awaiting AnalyzeAsync. That method
 * subscribes to the UI message stream, maps each change to a RunState through OnChange, and
 * completes one task with either null or an error string.
 */
using IXRARIX.Core.Utility;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class AnalyzeAction : ActionCommand
    {
        public AnalyzeAction(): base("Analyze")
        {
        }
        /// <summary>
        /// Pairs a maximum run time with an optional parse error. A zero MaxTime, as in NoLimit,
        /// adds nothing to the timeout and is passed to ValidateTimeSpan as the limit.
        /// </summary>
        private class TimeToFinish
        {
            public static TimeToFinish NoLimit = new TimeToFinish(TimeSpan.Zero, null);
            private readonly TimeSpan timeLimit;
            private readonly string error;

            public TimeSpan MaxTime => timeLimit;
            public string Error => error;
            public TimeToFinish(TimeSpan timeLimit, string error = null)
            {
                this.timeLimit = timeLimit;
                this.error = error;
            }
        }
        private enum RunState
        {
            Waiting,
            Failed,
            Success,
        }
        /// <summary>
        /// Token count selects the form: Analyze alone; Analyze followed by either Fail or a
        /// duration; or Analyze, a duration and Fail, in that order. Any other count is rejected.
        /// </summary>
        public override async Task<string> ValidateAsync(IReadOnlyList<string> tokens)
        {
            switch (tokens.Count)
            {
                case 1: return await Validate(tokens, TimeToFinish.NoLimit);
                case 2: return await Validate2Tokens(tokens);
                case 3: return await Validate3Tokens(tokens);
                default: return Fail("Input string not recognized. Check the syntax.");
            }
        }
        async Task<string> Validate(IReadOnlyList<string> tokens, TimeToFinish timeLimit)
        {
            var error = CheckSingleInputToken(tokens.FirstOrDefault(), "Analyze");
            if (!string.IsNullOrWhiteSpace(error)) return Fail(error);

            var r = await Analyze(timeLimit);
            return FailOrNull(r);
        }
        async Task<string> Validate2Tokens(IReadOnlyList<string> tokens)
        {
            // A last token that passes the Fail check means failure is expected and no duration
            // applies. Any other last token must parse as a TimeSpan, so an unknown word is
            // reported as a parse error.
            var exceptionExpected = string.IsNullOrEmpty(CheckSingleInputToken(tokens.LastOrDefault(), "Fail"));
            var timeLimit = exceptionExpected ? TimeToFinish.NoLimit : ParseTimeSpan(tokens.LastOrDefault());
            if (!string.IsNullOrEmpty(timeLimit.Error)) return Fail(timeLimit.Error);

            var r = await Validate(tokens, timeLimit);
            // When failure is expected, an empty result becomes an error and any failure becomes
            // success. Otherwise the analysis result passes through unchanged.
            return exceptionExpected ?  string.IsNullOrEmpty(r) ? Fail("Analysis succeeded unexpectedly") : null : r;
        }
        async Task<string> Validate3Tokens(IReadOnlyList<string> tokens)
        {
            var error = CheckSingleInputToken(tokens.LastOrDefault(), "Fail");
            if (!string.IsNullOrEmpty(error)) return Fail(error);

            var timeLimit = ParseTimeSpan(tokens[1]);
            if (!string.IsNullOrEmpty(timeLimit.Error)) return Fail(timeLimit.Error);

            var r = await Validate(tokens, timeLimit);
            // The result is inverted whatever the failure was, so a time-limit overrun also counts
            // as the expected failure.
            return string.IsNullOrEmpty(r) ? Fail("Analysis succeeded unexpectedly") : null;
        }
        /// <summary>
        /// Allows two minutes beyond the time limit before giving up.
        /// </summary>
        async Task<string> Analyze(TimeToFinish timeLimit) => await AnalyzeAsync(timeLimit, 2);
        /// <summary>
        /// The handler is subscribed before RunAnalysis starts, so a completion event raised during
        /// that call is seen. If no final state arrives within timeOutMinutes beyond the time limit,
        /// the task completes with a timeout error.
        /// </summary>
        Task<string> AnalyzeAsync(TimeToFinish timeLimit, int timeOutMinutes)
        {
            // Timing starts before subscribing and running, so Elapsed covers the whole run up to
            // the first final state.
            var clock = Stopwatch.StartNew();

            var tcs = new TaskCompletionSource<string>();
            EventHandler<Change> handler = null;
            handler = (s, change) =>
            {
                var result = OnChange(change);
                if (result != RunState.Waiting)
                {
                    clock.Stop();
                    // An overrun of the time limit is reported in preference to the run's own
                    // outcome. A successful run within the limit yields null.
                    var timeLimitError = ValidateTimeSpan(clock.Elapsed, timeLimit.MaxTime);
                    VAValidationUI.Instance.MessageEvent -= handler;
                    tcs.TrySetResult(timeLimitError ?? (result == RunState.Failed ? "Analysis failed." : null));
                }
            };
            VAValidationUI.Instance.MessageEvent += handler;
            // Either this timeout or the handler may finish first, and TrySetResult lets only the
            // first result stand. With a five-minute limit the timeout fires after 5 + 2 = 7
            // minutes; with NoLimit it fires after 2.
            Task.Delay(TimeSpan.FromMinutes(timeOutMinutes) + timeLimit.MaxTime).ContinueWith(_ =>
            {
                VAValidationUI.Instance.MessageEvent -= handler;
                tcs.TrySetResult("Analysis timed out.");
            });
            VA.Controller.RunAnalysis();
            return tcs.Task;
        }
        /// <summary>
        /// Stage completion events end the run only when they carry an error. Design or
        /// result-check events end it successfully only once both DesignInfo and CheckResultsInfo
        /// exist, so whichever of them arrives first keeps waiting. Unrelated change types keep
        /// waiting.
        /// </summary>
        static RunState OnChange(Change change)
        {
            switch (change.Type)
            {
                case ChangeType.MeshingDone:
                case ChangeType.MemberMeshingDone:
                case ChangeType.AreaLoadsDone:
                case ChangeType.ModelCheckDone:
                    return change.HasError ? RunState.Failed : RunState.Waiting;
                case ChangeType.AnalysisDone: return AnalysisDone(change.ErrorMsg);
                case ChangeType.DesignDone:
                case ChangeType.ResultCheckDone:
                    return change.ErrorMsg != null ? RunState.Failed
                        : VA.Controller.Project.DesignInfo != null && VA.Controller.Project.CheckResultsInfo != null
                                ? RunState.Success
                                : RunState.Waiting;
                case ChangeType.Project:
                case ChangeType.Criteria:
                case ChangeType.Data:
                case ChangeType.Selection:
                case ChangeType.Window:
                case ChangeType.Grid:
                case ChangeType.Units:
                case ChangeType.ReportSettings:
                case ChangeType.ReportTableSelect:
                case ChangeType.ReportCreated:
                default: break;
            }
            return RunState.Waiting;
        }
        /// <summary>
        /// A clean analysis still waits for the design and result checks. An error message, a
        /// convergence failure or mechanism results ends the run as failed.
        /// </summary>
        static RunState AnalysisDone(string error)
        {
            return error is null && !ConvergenceFailure() && !VA.Controller.Project.HasMechanismResults()
                ? RunState.Waiting : RunState.Failed;
        }
        /// <summary>
        /// Reports a convergence failure when results exist, some have a Scale below 1, and none
        /// includes geometric stiffness at full scale.
        /// </summary>
        static bool ConvergenceFailure() =>
            VA.Controller.Project.Results.Map(results => results.Any()
                            && results.Any(r => r.Scale < 1)
                            && !results.Any(r => r.IncludesGeometricK && r.Scale == 1));
        TimeToFinish ParseTimeSpan(string maxTimeToken)
        {
            // On a failed parse ts stays TimeSpan.Zero, and the returned error makes callers stop
            // before analyzing.
            var timeOk = TimeSpan.TryParse(maxTimeToken, out var ts);
            var error = timeOk ? null : Fail("Failed to parse a valid TimeSpan. Check the syntax.");
            return new TimeToFinish(ts, error);
        }
    }
}
