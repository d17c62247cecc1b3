/*
 * Handles the cable script commands ValCable and GetCable, which read the peak axial force of a
 * cable under one result case. The command word selects whether ValidateOrStore compares the value
 * with tokens[4] or stores it. Only the single component "Fx" is accepted. The value used is the
 * largest of the cable's force values, not a value at a chosen point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class ValidateCableAction : BaseResultAction
    {
        /// <summary>
        /// False gives "ValCable", which compares the force with the expected one; true gives
        /// "GetCable", which stores it in a variable.
        /// </summary>
        public ValidateCableAction(bool get)
            : base(get ? "GetCable" : "ValCable")
        {
        }

        /// <summary>
        /// Expects five tokens: command, cable name, result case, "Fx", and the expected value or
        /// variable name.
        /// </summary>
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            string sError =  CheckNumberOfTokens(tokens, 5);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValCable", "GetCable");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Cable Command.");

            Cable cable = ObjectByName<Cable>(tokens[1]);
            if (cable == null)
                return Fail($"Unable to locate the cable '{tokens[1]}' in the project.");

            ResultCase rc = GetResultCase(tokens[2]);
            if (rc == null)
                return Fail($"Unable to locate the result case '{tokens[2]}' in the project.");

            sError = CheckSingleInputToken(tokens[3], new[] { "Fx" });
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            var cableResult = GetResult<CableResult>(rc, cable);

            if (cableResult == null)
                return Fail($"Could not find cable results for {cable.Name} and {rc.FullName}.");

            // Takes the maximum over all force values of the result; the null-conditional turns a
            // null value sequence into a null maximum, which is reported as a failure.
            double? maxFx = cableResult.Values<CableResults>(CableResults.Force)?.Max();
            if (maxFx == null)
                return Fail($"Could not find cable results for {cable.Name}, {rc.FullName}, and {tokens[3]}.");

            return ValidateOrStore(tokens[4], validateInput.Value, maxFx.Value);
        }
    }
}
