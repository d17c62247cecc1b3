/*
 * Implements the ValSpring and GetSpring commands. A line has the same five-token form and check
 * order as the node command: command, spring, result case, result name, and expected value or
 * variable. The result name is parsed with the node result names. It only decides whether the
 * spring's local displacement or its local force is compared or stored.
 */
using System.Collections.Generic;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.Core.Utility.FunctionalExtensions;

namespace IXRARIX.VisualAnalysis.Validation
{
  public class ValidateSpringAction : BaseResultAction
  {
    /// <summary>
    /// False gives "ValSpring", which compares the result with the expected value; true gives
    /// "GetSpring", which stores it in a variable.
    /// </summary>
    public ValidateSpringAction(bool get)
      : base(get ? "GetSpring" : "ValSpring")
    {
    }

    protected override string Validate(IReadOnlyList<string> tokens)
    {
      // check #_1
      string fail = CheckNumberOfTokens(tokens, 5);
      if (!string.IsNullOrEmpty(fail))
      {
        return Fail(fail);
      }

      // check #_2
      bool? store = CheckTrueFalseInput(tokens[0], "ValSpring", "GetSpring");
      if (!store.HasValue)
      {
        return Fail("Unrecognized command in Validate Spring Command.");
      }
      // check #_3
      Spring spring = ObjectByName<Spring>(tokens[1]);
      if (spring == null)
      {
        return Fail("Spring '" + tokens[1] + "' does not exist.");
      }
      // check #_4
      ResultCase resultCase = GetResultCase(tokens[2]);
      if (resultCase == null)
      {
        return Fail("Unable to locate the result case '" + tokens[2] + "' in the project.");
      }
      // check #_5
      SpringResult result = GetResult<SpringResult>(resultCase, spring);
      if (result == null)
      {
        return Fail("Could not find results for " + spring.Name + " and " + resultCase.FullName + ".");
      }
      // check #_6
      var displacement = ValidateLocalDisplacement(tokens[3]);
      if (!displacement.HasValue)
      {
        return Fail("Result for direction '" + tokens[3] + "' is not supported.");
      }

      // Only the displacement-or-force choice from token 3 is used. Any displacement name reads
      // LocalDisplacement(), and any force name reads LocalForce.
      var resultValue = displacement.Value ? result.LocalDisplacement() : result.LocalForce;

      return ValidateOrStore(tokens[4], store.Value, resultValue);
    }

    /// <summary>
    /// Returns null for a name that is not a node result name. For a known name, it returns whether
    /// that result is a displacement.
    /// </summary>
    private static bool? ValidateLocalDisplacement(string forceOrDisplacement)
    {
      return ValidateNodeAction.ParseResult(forceOrDisplacement)
        .Map(result => result?.IsDisplacement());
    }
  }
}
