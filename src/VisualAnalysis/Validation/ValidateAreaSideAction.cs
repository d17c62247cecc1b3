/*
 * Handles the area side script commands ValSide and GetSide. Each one reads a single resultant or
 * overturning moment from an area side result under one result case. The command word in tokens[0]
 * is parsed into a flag. ValidateOrStore then uses that flag to either compare the value with
 * tokens[4] or store it under that name. The lookup map of side result keys is built once in the
 * constructor and reused by each Validate call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class ValidateAreaSideAction : BaseResultAction
    {
        /// <summary>
        /// Maps each accepted component token to its SideUnitResult; GetDesiredASResult uses it to
        /// pick which resultant to read.
        /// </summary>
        private ImmutableDictionary<string, SideUnitResult> SideUnitMap;

        /// <summary>
        /// False gives "ValSide", which compares the result with the expected value; true gives
        /// "GetSide", which stores it in a variable.
        /// </summary>
        public ValidateAreaSideAction(bool get)
            : base(get ? "GetSide" : "ValSide")
        {
            SideUnitMap = GetMap<SideUnitResult>();
        }

        /// <summary>
        /// Expects five tokens: command, area side name, result case, component or "overturning",
        /// and the expected value or variable name.
        /// </summary>
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            string sError =  CheckNumberOfTokens(tokens, 5);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValSide", "GetSide");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Area Side Command.");

            AreaSide areaSide = ObjectByName<AreaSide>(tokens[1]);
            if (areaSide == null)
                return Fail($"Unable to locate the area side '{tokens[1]}' in the project.");

            ResultCase rc = GetResultCase(tokens[2]);
            if (rc == null)
                return Fail($"Unable to locate the result case '{tokens[2]}' in the project.");

            AreaSideResult areaSideResult = GetResult<AreaSideResult>(rc, areaSide);

            if (areaSideResult == null)
                return Fail($"Could not find member results for {areaSide.Name} and {rc.FullName}.");

            // The accepted tokens are the map keys plus the extra word "overturning", which has no
            // map entry.
            var validTokens = SideUnitMap.Keys.ToArray().Append("overturning");
            sError = CheckSingleInputToken(tokens[3], validTokens);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            // The token is lowered before the lookup, so the map keys are matched in lower case.
            double? desiredResult = GetDesiredASResult(tokens[3].ToLower(), areaSideResult);

            if (desiredResult == null)
                return Fail($"Could not find area side results for {areaSide.Name}, {rc.FullName}, and {tokens[3]}.");

            return ValidateOrStore(tokens[4], validateInput.Value, desiredResult.Value);
        }

        /// <summary>
        /// Any token that is not a map key, such as "overturning", falls to OverturningMoment; a
        /// key like a component name returns the resultant for that SideUnitResult.
        /// </summary>
        private double? GetDesiredASResult(string token, AreaSideResult areaSideResult)
        {
            return SideUnitMap.ContainsKey(token) ? areaSideResult.Resultant(SideUnitMap[token]) : areaSideResult.OverturningMoment;
        }
    }
}
