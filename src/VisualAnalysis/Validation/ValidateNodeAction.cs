/*
 * Implements the ValNode and GetNode script commands. A line has five tokens: the command, a node
 * name, a result case, a result name and the expected value or variable. The tokens are checked in
 * order, and the first failure returns its message. Once all checks pass, the node's result for
 * that case is indexed by the parsed result name and handed to ValidateOrStore. The spring command
 * reuses the same result-name lookup through ParseResult.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using static IXRARIX.Core.Utility.FunctionalExtensions;

namespace IXRARIX.VisualAnalysis.Validation
{
  public class ValidateNodeAction : BaseResultAction
  {
    /// <summary>
    /// Built once per type from every NodeResults value, keyed by its ToString text. Because of the
    /// case-insensitive comparer, a token matches whatever its case. ImmutableDictionary.Add throws
    /// on a duplicate key with a different value, so two values whose text differs only in case
    /// would fail type initialization.
    /// </summary>
    private static readonly ImmutableDictionary<string, NodeResults> ResultLookUp
      = NodeResultExtensions.Results.Aggregate(
        ImmutableDictionary<string, NodeResults>.Empty
          .WithComparers(System.StringComparer.InvariantCultureIgnoreCase),
        (lookup, result) => lookup.Add(result.ToString(), result)
      );

    /// <summary>
    /// False gives "ValNode", which compares the result with the expected value; true gives
    /// "GetNode", which stores it in a variable.
    /// </summary>
    public ValidateNodeAction(bool get)
      : base(get ? "GetNode" : "ValNode")
    {
    }

    /// <summary>
    /// Token layout: [command, node, result case, result name, value or variable].
    /// </summary>
    protected override string Validate(IReadOnlyList<string> tokens)
    {
      // check #_1
      string fail = CheckNumberOfTokens(tokens, 5);
      if (!string.IsNullOrEmpty(fail))
      {
        return Fail(fail);
      }

      // check #_2
      bool? store = CheckTrueFalseInput(tokens[0], "ValNode", "GetNode");
      if (!store.HasValue)
      {
        return Fail("Unrecognized command in Validate Node Command.");
      }
      // check #_3
      Node node = ObjectByName<Node>(tokens[1]);
      if (node == null)
      {
        return Fail("Node '" + tokens[1] + "' does not exist.");
      }
      // check #_4
      ResultCase resultCase = GetResultCase(tokens[2]);
      if (resultCase == null)
      {
        return Fail("Unable to locate the result case '" + tokens[2] + "' in the project.");
      }
      // check #_5
      NodeResult result = GetResult<NodeResult>(resultCase, node);
      if (result == null)
      {
        return Fail("Could not find results for " + node.Name + " and " + resultCase.FullName + ".");
      }
      // check #_6
      var resultName = ParseResult(tokens[3]);
      if (!resultName.HasValue)
      {
        return Fail("Unrecognized nodal force/displacement '" + tokens[3] + "'.");
      }

      // The NodeResults value selects which component of the node result is compared or stored.
      return ValidateOrStore(tokens[4], store.Value, result[resultName.Value]);
    }

    public static NodeResults? ParseResult(string demandKey)
    {
      // Returns null for an unknown name instead of throwing, so each caller can report its own
      // message.
      return ResultLookUp.ContainsKey(demandKey) ? ResultLookUp[demandKey] : (NodeResults?) null;
    }
  }
}
