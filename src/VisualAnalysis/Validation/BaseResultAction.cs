/*
 * Shared helpers for validation commands that read analysis results. They parse command tokens,
 * find a result case and a model object by name, and pull a typed result or a design-check detail
 * value. A number is then either compared with an expected token or stored as a validator
 * variable. GetResultCase does most of the work: it tries an exact name match against the
 * project's result cases, then rewrites the name through a fixed series of alternate forms until
 * one matches. Helpers that report problems return a message string, and return null when the
 * input is acceptable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Plates.Results;
using IXRARIX.FEA;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data.Results;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using ResultRange = IXRARIX.Core.Engineering.Results.ResultRange;
using System.Collections.Immutable;

namespace IXRARIX.VisualAnalysis.Validation
{
    public abstract class BaseResultAction : SynchronousActionCommand
    {
        #region Constructors

        public BaseResultAction(string command)
            : base(command)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Comparison is case-insensitive via ToLower. A null checkString, or one that matches
        /// neither word, gives null; trueString and falseString must not be null. If both words are
        /// equal, true wins.
        /// </summary>
        protected bool? CheckTrueFalseInput(string checkString, string trueString, string falseString)
        {
            if (checkString?.ToLower() == trueString.ToLower())
                return true;
            else if (checkString?.ToLower() == falseString.ToLower())
                return false;
            else
                return null;
        }

        /// <summary>
        /// Returns null when the token is non-blank and begins with "Unity" in any case; otherwise
        /// it returns the message from Fail.
        /// </summary>
        protected string CheckUnityTokenForError(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                return Fail(@"No valid string parameters available to check.");

            if (!token.StartsWith(@"Unity", StringComparison.InvariantCultureIgnoreCase))
                return Fail(@"Unknown parameter. Expected token to start with 'Unity' but got " + token + @" instead.");

            return null;
        }

        /// <summary>
        /// A bare "Unity" comes back unchanged. Anything else is lowercased and every "unity " is
        /// removed, so "Unity Max" becomes "max".
        /// </summary>
        protected string StripUnityFromToken(string tokenWithUnity)
        {
            if (string.Equals(tokenWithUnity, @"Unity", StringComparison.InvariantCultureIgnoreCase))
                return tokenWithUnity;

            return tokenWithUnity.ToLower().Replace(@"unity ", @"");
        }

        /// <summary>
        /// Returns null when no step matches. The while body runs at most once: each break leaves
        /// as soon as a step finds something, and caseName carries every rewrite into the later
        /// steps.
        /// </summary>
        protected ResultCase GetResultCase(string resultCaseName)
        {
            var caseName = resultCaseName;
            // The queries are lazy and capture caseName, so each Count() re-reads Project.Results
            // and filters by the value caseName holds at that moment.
            var matches = VA.Controller.Project.Results.Where(c => c.FullName == caseName);

            while (matches == null || matches.Count() < 1)
            {
                // P-Delta becomes "Second Order" when the project uses the P-Delta static method,
                // otherwise "D.A.M.".
                if(caseName.Contains(@"P-Delta"))
                {
                    if (VA.Controller.Project.Criteria.StaticAnalysisMethod == StaticAnalysisMethod.PDelta)
                        caseName = caseName.Replace(@"P-Delta", @"Second Order");
                    else
                        caseName = caseName.Replace(@"P-Delta", @"D.A.M.");

                    matches =  VA.Controller.Project.Results.Where(rc => rc.FullName == caseName);
                }

                if (matches != null && matches.Count() > 0)
                    break;

                if (caseName.Contains("Mode #"))
                {
                    double frequency = 0;
                    bool wantFrequency = false;

                    // Example: "Mode # 2 (12.5 Hz)" becomes "Mode Shape Set 1 Mode 2 (12.5 Hz)".
                    // The text after '(' up to its first space, "12.5", is parsed as the
                    // frequency, and the space before '(' and everything after it are removed. The
                    // text after '(' must contain a space for the Substring call.
                    caseName = caseName.Replace("Mode #", "Mode Shape Set 1 Mode");

                    var index = caseName.IndexOf('(');

                    if (index > 0)
                    {
                        var remainder = caseName.Substring(index + 1);
                        var spaceIndex = remainder.IndexOf(' ');

                        if(double.TryParse(remainder.Substring(0, spaceIndex), out frequency))
                        {
                            wantFrequency = true;
                        }

                        caseName = caseName.Remove(index - 1, caseName.Length - index + 1);
                    }

                    // Matching uses Contains here, so any case whose full name includes the
                    // trimmed name counts.
                    matches = VA.Controller.Project.Results.Where(rc => rc.FullName.Contains(caseName));

                    // The frequency test applies only to a single match, which is cast to
                    // ModeShapeResultCase. With 12.5 requested and 12.0 actual, 0.5 / 12.0 ≈ 0.042
                    // exceeds 0.01, so the match is dropped.
                    if(matches != null && matches.Count() == 1 && wantFrequency)
                    {
                        var freq = ((ModeShapeResultCase)matches.ElementAt(0)).Frequency;
                        if (Math.Abs(frequency - freq) / freq > 0.01)
                        {       //if the given frequency is not within 1 percent of the actual frequency
                            matches = new List<ResultCase>();   //make the matches list empty so it gets rejected
                            caseName = caseName + @" with frequency " + frequency.ToString() + @", actual frequency is " + freq.ToString();
                        }
                    }
                }

                if (matches != null && matches.Count() > 0)
                    break;

                // Both rewrites can apply to one name, and the second query replaces the first.
                if (caseName.Contains("Superposition"))
                {
                    caseName = caseName.Replace("Superposition", "Low Extreme");
                    matches = VA.Controller.Project.Results.Where(rc => rc.FullName == caseName);
                }

                if (caseName.Contains("Serviceabilty"))
                {
                    caseName = caseName.Replace(@"Serviceabilty", @"Serviceability");
                    matches = VA.Controller.Project.Results.Where(rc => rc.FullName == caseName);
                }

                if (matches != null && matches.Count() > 0)
                    break;

                if (caseName.Contains(@"@ t="))
                {
                    // Example "Quake (Run 1 @ t=2.5)": tString is the text after "@ t=" without
                    // its final character, "2.5". name is the text before the space ahead of '(',
                    // "Quake", so a '(' must sit at index 1 or later.
                    var index = caseName.IndexOf(@"@ t=");
                    var tString = caseName.Substring(index + 4, caseName.Length - index - 5);
                    var parenIndex = caseName.IndexOf('(');
                    var name = caseName.Substring(0, parenIndex - 1);

                    if (double.TryParse(tString, out var t))
                    {
                        // Only a TimeHistoryResultCase whose name contains name and whose Time
                        // equals t under DoubleUtility.Equals qualifies.
                        matches = VA.Controller.Project.Results.Where(rc =>
                            rc is TimeHistoryResultCase && rc.FullName.Contains(name) &&
                            DoubleUtility.Equals(((TimeHistoryResultCase)rc).Time, t));
                    }
                }

                if (matches != null && matches.Count() > 0)
                    break;

                if (caseName.Contains("D.A.M."))
                {
                    // Rewrites "0.9" to ".9" and drops semicolons before an exact match that skips
                    // null entries.
                    caseName = caseName.Replace(@"0.9", @".9");
                    caseName = caseName.Replace(@";", "");
                    matches = VA.Controller.Project.Results.Where(rc => rc != null && rc.FullName == caseName);
                }

                if (matches != null && matches.Count() > 0)
                    break;

                if (caseName.Contains(@" Nonlinear"))
                {
                    caseName = caseName.Replace(@" Nonlinear", @" Second Order");
                    // Only NonLinearStaticResultCase entries qualify once " Nonlinear" becomes "
                    // Second Order".
                    matches = VA.Controller.Project.Results.Where(rc => (rc is NonLinearStaticResultCase) && rc.FullName == caseName);
                }

                if (matches != null && matches.Count() > 0)
                    break;

                break;
            }

            if (matches.Count() > 0)
            {
                //Prefer a static result case, then a full-scale one
                if (matches.Count() > 1)
                {
                    // A lone Static case wins, and with no Static case the first match is
                    // returned. Otherwise the order is a Scale 1.0 Static case with nonlinear
                    // elements, then any Scale 1.0 Static case, then the first match overall.
                    var staticResults = matches.Where(rc => rc.ResultCaseType == ResultCaseType.Static);
                    if (staticResults.Count() == 1)
                        return staticResults.ElementAt(0);
                    else if (staticResults.Count() == 0)
                        return matches.ElementAt(0);

                    var nonlinearResult = staticResults.Where(rc => rc.Scale == 1.0 && rc.HasNonlinearElements);
                    if (nonlinearResult.Count() > 0)
                        return nonlinearResult.ElementAt(0);

                    var validResult = staticResults.Where(rc => rc.Scale == 1.0);
                    if (validResult.Count() > 0)
                        return validResult.ElementAt(0);
                }
                return matches.ElementAt(0);
            }

            return null;
        }

        /// <summary>
        /// Returns the first selectable project object of type T that NameComparer.AreEqual accepts
        /// for name, or the default when none does.
        /// </summary>
        protected T ObjectByName<T>(string name) where T : BaseData
        {
            return VA.Controller.Project.AllSelectableObjects.OfType<T>().FirstOrDefault(obj => NameComparer.AreEqual(obj, name, false));
        }

        /// <summary>
        /// Returns the first result of type T in the case whose DataObject equals modelObject by
        /// ==, or the default when there is none.
        /// </summary>
        protected T GetResult<T>(ResultCase resultCase, BaseData modelObject) where T : Result
        {
            var matches = resultCase.Results.OfType<T>();

            var result = matches.FirstOrDefault(r => r.DataObject == modelObject);
            return result;
        }

        /// <summary>
        /// Keys are compared ignoring case under the invariant culture. For an enum the map holds
        /// each value under its name.
        /// </summary>
        protected static ImmutableDictionary<string, T> GetMap<T>()
        {
            var map = ImmutableDictionary.Create<string, T>(StringComparer.InvariantCultureIgnoreCase);
            // A non-enum T gives an empty map that still uses the case-insensitive comparer.
            return typeof(T).IsEnum ? map.AddRange(Enum.GetValues(typeof(T)).Cast<T>().Select(v => new KeyValuePair<string, T>(v.ToString(), v))) : map;
        }

        protected double GetExtremeResult(ResultRange results, bool wantMax)
        {
            return wantMax ? results.Max : results.Min;
        }

        /// <summary>
        /// A blank detail name or a null check result gives null; otherwise Unity.TryGetDetailValue
        /// supplies the value. The plate overload below follows the same rules.
        /// </summary>
        protected virtual double? GetIntermediateValue(IXRARIX.Design.Members.Results.CheckResult checkResult, string sIV)
        {
            if (string.IsNullOrWhiteSpace(sIV))
                return null;

            if (checkResult == null)
                return null;

            return checkResult.Unity.TryGetDetailValue(sIV);
        }

        protected virtual double? GetIntermediateValue(IXRARIX.Design.Plates.Results.CheckResult checkResult, string sIV)
        {
            if (string.IsNullOrWhiteSpace(sIV))
                return null;

            if (checkResult == null)
                return null;

            return checkResult.Unity.TryGetDetailValue(sIV);
        }

        /// <summary>
        /// In validate mode expectedToken is parsed by DoubleUtility.TryParse and compared with
        /// actual through ValidateValue. Otherwise it is a variable name, checked by
        /// Validator.Process and given actual as its value.
        /// </summary>
        protected string ValidateOrStore(string expectedToken, bool validate, double actual)
        {
            if (validate)
            {
                var expected = DoubleUtility.TryParse(expectedToken);
                if (!expected.HasValue)
                    return Fail($"Unable to parse the expected value ({expectedToken}).");

                return ValidateValue(expected.Value, actual);
            }
            else
            {
                if (Validator.Process.IsVariableNameInvalid(expectedToken))
                    return Fail($"Invalid variable name ({expectedToken})");

                Validator.Process.StoreVariable(expectedToken, actual);
                return null;
            }
        }

        #endregion
    }
}
