/*
 * Runs the analysis and completes a task once the project's model check exists. It then compares
 * whether the check reported errors with what the tokens expect. Completion comes from a
 * ModelCheckDone change raised through VAValidationUI's MessageEvent, or at once when a model
 * check is already present. The handler unsubscribes itself, so it reacts only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class CheckModelAction : ActionCommand
    {
        public CheckModelAction()
            : base("CheckModel")
        {
        }

        public override Task<string> ValidateAsync(IReadOnlyList<string> tokens)
        {
            VA.Controller.RunAnalysis();

            var tcs = new TaskCompletionSource<string>();

            EventHandler<Change> handler = null;
            handler = (s, change) =>
            {
                // The handler and the direct check may both try to finish the task; TrySetResult
                // keeps only the first result.
                if (OnChange(change))
                {
                    VAValidationUI.Instance.MessageEvent -= handler;
                    tcs.TrySetResult(Validate(tokens));
                }
            };

            VAValidationUI.Instance.MessageEvent += handler;

            // Checked after subscribing, so a ModelCheckDone sent before that is not missed.
            if (ModelCheck != null)
            {
                VAValidationUI.Instance.MessageEvent -= handler;
                tcs.TrySetResult(Validate(tokens));
            }

            return tcs.Task;
        }

        private static bool OnChange(Change change)
        {
            return change.Type == ChangeType.ModelCheckDone;
        }

        private string Validate(IReadOnlyList<string> tokens)
        {
            if (ModelCheck != null)
                return ValidateMsg(HasProblems, ExpectedToFail(tokens));

            return @"No model check to validate.";
        }

        private string ValidateMsg(bool failed, bool expectedToFail)
        {
            // Null means the outcome matched the expectation. An unexpected failure appends the
            // first error message, which is null when the check holds none.
            if (failed == expectedToFail)
                return null;

            if (!failed)
                return @"Model check passed but was expected to fail.";

            return @"Model check failed but wasn't expected to. " + FistMessage;
        }

        /// <summary>
        /// A check has problems when it holds at least one error message.
        /// </summary>
        private static bool HasProblems => ModelCheck.ErrorMessages.Any();

        private static string FistMessage => ModelCheck.ErrorMessages.FirstOrDefault();

        private static ModelCheckInformation ModelCheck => VA.Controller.Project.ModelCheck;

        /// <summary>
        /// Two or more tokens mean the model check is expected to fail.
        /// </summary>
        private static bool ExpectedToFail(IReadOnlyList<string> tokens)
        {
            return tokens.Count > 1;
        }
    }
}
