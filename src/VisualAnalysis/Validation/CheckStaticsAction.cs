/*
 * Reads the statics check of every result case that has one. It reports whether any degree of
 * freedom's percent error exceeds 0.05, and compares that with the expectation set by the tokens.
 * With no statics checks at all it returns a message instead of passing.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.FEA.Results;
using IXRARIX.UI.Validation;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class CheckStaticsAction : SynchronousActionCommand
    {
        public CheckStaticsAction()
            : base("CheckStatics")
        {
        }

        protected override string Validate(IReadOnlyList<string> tokens)
        {
            return Validate(GetChecks(), tokens);
        }

        private static string Validate(IEnumerable<StaticsCheck> checks, IReadOnlyList<string> tokens)
        {
            if(!checks.Any())
                return "No statics checks to validate.";

            return ValidateMsg(Failed(checks), ExpectedFailure(tokens));
        }

        private static string ValidateMsg(bool failed, bool expecedFailure)
        {
            if (failed == expecedFailure)
                return null;

            if (!failed)
                return @"Statics check was expected to fail but didn't";

            return @"Statics check failed.";
        }

        private static IEnumerable<StaticsCheck> GetChecks()
        {
            // Result cases without a statics check are skipped; the query is lazy and runs again
            // for each caller.
            return VA.Controller.Project.Results.Select(r => r.StaticsCheck).Where(check => check != null);
        }

        /// <summary>
        /// One value above 5E-2 in any check and any DOF is enough: an error of 0.06 fails, while
        /// 0.05 passes.
        /// </summary>
        private static bool Failed(IEnumerable<StaticsCheck> checks)
        {
            return checks.SelectMany(check => PercentErrors(check)).Any(error => BeyondThreshold(error));
        }

        private static IEnumerable<double> PercentErrors(StaticsCheck check)
        {
            return DegreesOfFreedom.DOFs.Select(dof => check.PercentError(dof));
        }

        private static bool BeyondThreshold(double error)
        {
            return error > 5E-2;
        }

        /// <summary>
        /// Two or more tokens mean failure is expected, so a passing check then returns a message.
        /// </summary>
        private static bool ExpectedFailure(IReadOnlyList<string> tokens)
        {
            return tokens.Count > 1;
        }
    }
}
