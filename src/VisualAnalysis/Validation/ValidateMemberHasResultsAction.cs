/*
 * Handles the ValMemberHasResults command, which checks whether a member has results in a given
 * result case. tokens[3] must be "true" or "false" and gives the expected status. That status is
 * compared with whether GetResult found a MemberResult. Unlike the other member commands, no value
 * is read or stored; only the presence of the result matters.
 */
using System.Collections.Generic;
using System;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class ValidateMemberHasResultsAction : BaseResultAction
    {
        public ValidateMemberHasResultsAction() : base("ValMemberHasResults")
        {
        
        }
    
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            string sError = CheckNumberOfTokens(tokens, 4);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            Member member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail($"Unable to locate the member '{tokens[1]}' in the project.");

            ResultCase rc = GetResultCase(tokens[2]);
            if (rc == null)
                return Fail($"Unable to locate the result case '{tokens[2]}' in the project.");

            // The word is parsed into a nullable flag, and null means the token matched neither
            // word.
            var expectedResultStatus = CheckTrueFalseInput(tokens[3], "true", "false");
            if (expectedResultStatus == null)
                return Fail($"Could not recognize the input string '{tokens[3]}'. Use 'true' or 'false' instead.");
        
            var result = GetResult<MemberResult>(rc, member);
            // Having results means only that GetResult returned a non-null MemberResult; the
            // contents of the result are not inspected.
            var actualResultStatus = result != null;

            if (expectedResultStatus != actualResultStatus)
                return Fail($"The actual result status and expected result status do not match");

            // A match returns null and produces no failure message.
            return null;
        }
    }
}
