/*
 * Handles the dynamics script commands ValDynamics and GetDynamics, which read the modal mass of a
 * mode shape result case in one direction. The case is found by its case name among the project
 * results of type ModeShape. The direction token is checked against a Cartesian map built in the
 * constructor. The modal mass is scaled by 386.4 before ValidateOrStore compares or stores it.
 */
using System;
using IXRARIX.Core.Interfaces;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Results;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class ValidateDynamicsAction : BaseResultAction
    {
        /// <summary>
        /// Maps each accepted direction token to the Cartesian value passed to ModalMass.
        /// </summary>
        private ImmutableDictionary<string, Cartesian> ModalMassMap;

        /// <summary>
        /// False gives "ValDynamics", which compares the modal mass with the expected one; true
        /// gives "GetDynamics", which stores it in a variable.
        /// </summary>
        public ValidateDynamicsAction(bool get)
            : base(get ? "GetDynamics" : "ValDynamics")
        {
            ModalMassMap = GetMap<Cartesian>();
        }

        /// <summary>
        /// Expects four tokens: command, mode shape case name, direction, and the expected value or
        /// variable name.
        /// </summary>
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            string sError = CheckNumberOfTokens(tokens, 4);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValDynamics", "GetDynamics");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Dynamics Command.");

            var rc = GetModeShapeResultCase(tokens[1]);
            if (rc == null)
                return Fail($"Unable to locate the result case '{tokens[1]}' in the project.");

            sError = CheckSingleInputToken(tokens[2], ModalMassMap.Keys);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            var massCartesian = rc.ModalMass(ModalMassMap[tokens[2]]);

            // The modal mass is multiplied by 386.4, so a modal mass of 0.5 is validated or stored
            // as 193.2.
            var result = massCartesian * 386.4;

            return ValidateOrStore(tokens[3], validateInput.Value, result);
        }

        /// <summary>
        /// Returns the first ModeShape result whose CaseName equals the token exactly, or null; the
        /// cast inside the lambda only runs after the type test succeeds, because &amp;&amp;
        /// short-circuits.
        /// </summary>
        private ModeShapeResultCase GetModeShapeResultCase(string token)
        {
            return Controller.Project.Results.FirstOrDefault(rc =>
                rc.ResultCaseType == ResultCaseType.ModeShape &&
                ((ModeShapeResultCase) rc).CaseName == token) as ModeShapeResultCase;
        }
    }
}
