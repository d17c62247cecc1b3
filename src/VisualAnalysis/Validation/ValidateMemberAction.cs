/*
 * Handles the member script commands ValMember and GetMember. Validate routes each command to one
 * of five handlers based on the token count and on whether tokens[2] parses as a number. One
 * handler reads analysis results: displacement, stress or force values along the member, reduced
 * to one value at a chosen location. The other four read design checks: the unity ratio or an
 * intermediate value, either the worst over the whole member or the worst at a given offset. All
 * handlers end in ValidateOrStore, which compares with or stores into the last token. The four
 * lookup maps are built once in the constructor and shared by every handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using Member = IXRARIX.VisualAnalysis.Data.Structure.Member;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class ValidateMemberAction : BaseResultAction
    {
        /// <summary>
        /// The three result maps each tie a token to a member result component, and their combined
        /// keys form MemberDOFOptions.
        /// </summary>
        private ImmutableDictionary<string, MemberDisplacement> DisplacementTypeMap;
        private ImmutableDictionary<string, MemberForce> ForceTypeMap;
        private ImmutableDictionary<string, MemberStress> StressTypeMap;
        /// <summary>
        /// Maps location tokens to the OffsetLocation that GetResultValue uses to reduce a value
        /// sequence to one number.
        /// </summary>
        private ImmutableDictionary<string, OffsetLocation> OffsetMap;

        /// <summary>
        /// False gives "ValMember", which compares the value with the expected one; true gives
        /// "GetMember", which stores it in a variable.
        /// </summary>
        public ValidateMemberAction(bool get)
            : base(get ? "GetMember" : "ValMember")
        {
            DisplacementTypeMap = GetMap<MemberDisplacement>();
            ForceTypeMap = GetMap<MemberForce>();
            StressTypeMap = GetMap<MemberStress>();
            OffsetMap = GetMap<OffsetLocation>();
        }

        /// <summary>
        /// Routing depends on whether tokens[2] parses: a number there means an offset, anything
        /// else means a result case or unity token. For example, "ValMember Mem1 1.2 Interaction
        /// true" has five tokens and a numeric third token, so it goes to ValidateDesignAtOffset. A
        /// six-token command whose result case name is itself numeric would be routed to the offset
        /// design handler instead of ValidateAnalysisResult.
        /// </summary>
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            switch (tokens.Count)
            {
                case 6:
                    double d;
                    if (!Double.TryParse(tokens[2], out d))
                        return ValidateAnalysisResult(tokens);
                    return ValidateIntermediateDesignAtOffset(tokens);
                case 5:
                    double d1;
                    if (!Double.TryParse(tokens[2], out d1))
                        return ValidateIntermediateDesign(tokens);
                    return ValidateDesignAtOffset(tokens);
                case 4:
                    return ValidateDesign(tokens);
                default:
                    return "The Validate Member Command could not recognize the input string. Check the syntax.";
            }
        }

        /// <summary>
        /// Tokens: command, member, result case, component from MemberDOFOptions, location key from
        /// OffsetMap, and the expected value or variable name.
        /// </summary>
        private string ValidateAnalysisResult(IReadOnlyList<string> tokens)
        {
            string sError = CheckNumberOfTokens(tokens, 6);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValMember", "GetMember");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Member Command.");

            Member member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail($"Unable to locate the member '{tokens[1]}' in the project.");

            ResultCase rc = GetResultCase(tokens[2]);
            if (rc == null)
                return Fail($"Unable to locate the result case '{tokens[2]}' in the project.");

            sError = CheckSingleInputToken(tokens[3], MemberDOFOptions);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            sError = CheckSingleInputToken(tokens[4], OffsetMap.Keys);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            // Safe to index directly because the token was just checked against OffsetMap's keys.
            var location = OffsetMap[tokens[4]];

            MemberResult memberResult = GetResult<MemberResult>(rc, member);

            if (memberResult == null)
                return Fail($"Could not find member results for {member.Name} and {rc.FullName}.");

            double? desiredResult = GetSingleMemberResultValue(tokens[3], memberResult, location);

            if (desiredResult == null)
                return Fail($"Could not find member results for {member.Name}, {rc.FullName}, and {tokens[3]}.");

            return ValidateOrStore(tokens[5], validateInput.Value, desiredResult.Value);
        }

        /// <summary>
        /// Tokens: command, member, unity token, intermediate value name, and the expected value or
        /// variable name; the check used is the worst one for the member, not one at a set offset.
        /// </summary>
        private string ValidateIntermediateDesign(IReadOnlyList<string> tokens)
        {
            string sError = CheckNumberOfTokens(tokens, 5);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValMember", "GetMember");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Member Command.");

            Member member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail($"Unable to locate the member '{tokens[1]}' in the project.");

            sError = CheckUnityTokenForError(tokens[2]);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            var checkResult = GetSingleCheckResult(member, tokens[2]);
            if (checkResult == null)
                return Fail($"Unable to locate the check result.");

            // Uses this class's override, so names the base class cannot resolve are looked up in
            // the unity detail values.
            double? calcValue = GetIntermediateValue(checkResult, tokens[3]);
            if (calcValue == null)
                return Fail("Unable to located the intermediate value based on the given string token.");

            return ValidateOrStore(tokens[4], validateInput.Value, calcValue.Value);
        }

        /// <summary>
        /// Reads only the unity ratio of the worst matching check for the whole member.
        /// </summary>
        private string ValidateDesign(IReadOnlyList<string> tokens)
        {
            // "ValMember Mem1 Interaction true"
            // "GetMember Mem1 UnityCheckAISCECCBeamPortion BeamScriptCommands.txt"

            string sError = CheckNumberOfTokens(tokens, 4);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValMember", "GetMember");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Member Command.");

            Member member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail($"Unable to locate the member '{tokens[1]}' in the project.");

            sError = CheckUnityTokenForError(tokens[2]);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            // This null test covers a member with no design entry; a design entry with no matching
            // check is not an error here.
            var memberDesign = GetMemberCheck(member);
            if (memberDesign == null)
                return Fail("Member design checks are null.");

            // When no check or no unity is found, the ratio falls back to 10, so the comparison or
            // stored value then uses 10.
            double designResult = GetSingleCheckResult(member, tokens[2])?.Unity?.Ratio ?? 10;

            return ValidateOrStore(tokens[3], validateInput.Value, designResult);
        }

        /// <summary>
        /// Same as ValidateDesign, except that only checks whose point lies at the offset in
        /// tokens[2] are considered.
        /// </summary>
        private string ValidateDesignAtOffset(IReadOnlyList<string> tokens)
        {
            // "ValMember Mem1 1.2 Interaction true"
            // "GetMember Mem1 1.2 UnityCheckAISCECCBeamPortion BeamScriptCommands.txt"
            string sError = CheckNumberOfTokens(tokens, 5);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValMember", "GetMember");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Member Command.");

            var member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail($"Unable to locate the member '{tokens[1]}' in the project.");

            sError = CheckUnityTokenForError(tokens[3]);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            // The check must be confirmed non-null here because GetSingleCheckResultAtOffset
            // dereferences it without a null test.
            var memberDesign = GetMemberCheck(member);
            if (memberDesign == null)
                return Fail("Member design checks are null.");

            double? offset = DoubleUtility.TryParse(tokens[2]);

            if (offset == null)
                return Fail("Failed to parse offset.");

            // As in ValidateDesign, a missing check at this offset gives the fallback ratio 10
            // instead of a failure.
            double designResult = GetSingleCheckResultAtOffset(member, tokens[3], offset.Value)?.Unity?.Ratio ?? 10;

            return ValidateOrStore(tokens[4], validateInput.Value, designResult);
        }

        /// <summary>
        /// Tokens: command, member, offset, unity token, intermediate value name, and the expected
        /// value or variable name.
        /// </summary>
        private string ValidateIntermediateDesignAtOffset(IReadOnlyList<string> tokens)
        {
            string sError = CheckNumberOfTokens(tokens, 6);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            bool? validateInput = CheckTrueFalseInput(tokens[0], "ValMember", "GetMember");
            if (validateInput == null)
                return Fail($"Unrecognized command in Validate Member Command.");

            var member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail($"Unable to locate the member '{tokens[1]}' in the project.");

            sError = CheckUnityTokenForError(tokens[3]);
            if (!String.IsNullOrEmpty(sError))
                return sError;

            var memberDesign = GetMemberCheck(member);
            if (memberDesign == null)
                return Fail("Member design checks are null.");

            var offset = DoubleUtility.TryParse(tokens[2]);

            if (offset == null)
                return Fail("Failed to parse offset.");

            // Unlike ValidateDesignAtOffset, a missing check here is reported as a failure rather
            // than replaced by a default.
            var checkResult =
                GetSingleCheckResultAtOffset(member, tokens[3], offset.Value);

            if (checkResult == null)
                return Fail("Unable to locate the check result.");

            double? calcValue = GetIntermediateValue(checkResult, tokens[4]);

            if (calcValue == null)
                return Fail("Unable to located the intermediate value based on the given string token.");

            return ValidateOrStore(tokens[5], validateInput.Value, calcValue.Value);
        }

        /// <summary>
        /// A new list is built on every access by joining the displacement, stress and force keys
        /// in that order.
        /// </summary>
        private ImmutableList<string> MemberDOFOptions => ImmutableList<string>.Empty
            .AddRange(DisplacementTypeMap.Keys)
            .AddRange(StressTypeMap.Keys)
            .AddRange(ForceTypeMap.Keys);

        /// <summary>
        /// The maps are tested in a fixed order (displacement, then stress, then force), so a token
        /// present in more than one map resolves to the first of these; a token in none gives null.
        /// </summary>
        private double? GetSingleMemberResultValue(string dofToken, MemberResult memberResult, OffsetLocation location)
        {
            bool isDisplacementType = DisplacementTypeMap.ContainsKey(dofToken);
            bool isStressType = StressTypeMap.ContainsKey(dofToken);
            bool isForceType = ForceTypeMap.ContainsKey(dofToken);

            if (isDisplacementType)
                return GetResultValue(DisplacementAtLocation(dofToken, memberResult), location);
            if (isStressType)
                return GetResultValue(StressAtLocation(dofToken, memberResult), location);
            if (isForceType)
                return GetResultValue(ForceAtLocation(dofToken, memberResult), location);
            return null;
        }

        /// <summary>
        /// Start and End take the first and last values in sequence order, while Max and Min scan
        /// all of them; any other enum value throws.
        /// </summary>
        private double GetResultValue(IEnumerable<double> values, OffsetLocation location)
        {
            switch (location)
            {
                case OffsetLocation.Start:
                    return values.First();
                case OffsetLocation.End:
                    return values.Last();
                case OffsetLocation.Max:
                    return values.Max();
                case OffsetLocation.Min:
                    return values.Min();
                default:
                    throw new IXRARIXException("Unexpected offset location enum value in Validate Member Command.  Did you add a new enum value?");
            }
        }

        private IEnumerable<double> DisplacementAtLocation(string sDisp, MemberResult mr)
        {
            return mr.Values(DisplacementTypeMap[sDisp]);
        }

        private IEnumerable<double> StressAtLocation(string sStress, MemberResult mr)
        {
            return mr.Values(StressTypeMap[sStress]);
        }

        private IEnumerable<double> ForceAtLocation(string sForce, MemberResult mr)
        {
            return mr.Values(ForceTypeMap[sForce]);
        }

        /// <summary>
        /// Once the unity prefix is stripped, the bare title "Unity" in any letter case selects the
        /// worst check overall, and any other title selects the worst check with that title.
        /// </summary>
        private CheckResult GetSingleCheckResult(Member member, string unityToken)
        {
            var crTitle = StripUnityFromToken(unityToken);

            if (!String.Equals(crTitle, "Unity", StringComparison.InvariantCultureIgnoreCase))
                return GetMemberCheck(member)?.WorstCheck(crTitle);

            // Worst overall check result considering all offsets
            return  GetMemberCheck(member)?.WorstCheck();
        }

        /// <summary>
        /// Filters the member's checks to those at the exact offset, by DoubleUtility.Equals, and
        /// to the title unless it is "Unity", then picks the highest unity with CheckUnityComparer.
        /// GetMemberCheck is dereferenced without a null test, so callers check it first.
        /// </summary>
        private CheckResult GetSingleCheckResultAtOffset(Member member, string unityToken, double offset)
        {
            var crTitle = StripUnityFromToken(unityToken);

            return GetMemberCheck(member).
                Checks
                .Where(c => String.Equals(crTitle, "Unity", StringComparison.InvariantCultureIgnoreCase) || c.CheckTitle.EqualTitle(crTitle))
                .Where(c => DoubleUtility.Equals(c.Point.Location.Offset, offset))
                .MaxBy(c => c.Unity, CheckUnityComparer.Instance);
        }

        /// <summary>
        /// Matches the design member by reference to the given member and returns its Check; if no
        /// design member matches, the result is null.
        /// </summary>
        private static MemberCheck GetMemberCheck(Member member)
        {
            return Controller
                .Project
                .Design
                .DesignMembers
                .FirstOrDefault(m => m.Member == member)?
                .Check;
        }

        /// <summary>
        /// Tries the base lookup first; only when it gives null is the name, after SwitchIVValue,
        /// looked up in the unity detail values.
        /// </summary>
        protected override double? GetIntermediateValue(CheckResult checkResult, string sIV)
        {
            double? result = base.GetIntermediateValue(checkResult, sIV);

            if (result == null)
                return checkResult.Unity.TryGetDetailValue(SwitchIVValue(checkResult, sIV));
            return result;
        }

        /// <summary>
        /// "kl" in any letter case maps to "KLz" when at least one of KLz and KLy exists and the
        /// two are equal by DoubleUtility.Equals; for example, KLz = 12 and KLy = 12 give "KLz". In
        /// every other case the name passes through unchanged.
        /// </summary>
        private string SwitchIVValue(CheckResult checkResult, string intermediateValue)
        {
            if (intermediateValue.Equals("kl", StringComparison.CurrentCultureIgnoreCase))
            {
                var z = checkResult.Unity.TryGetDetailValue("KLz");
                var y = checkResult.Unity.TryGetDetailValue("KLy");

                if ((z != null || y != null) && DoubleUtility.Equals(z, y))
                    return "KLz";
            }

            return intermediateValue;
        }
    }
}
