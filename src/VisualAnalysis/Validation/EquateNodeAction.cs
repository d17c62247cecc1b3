/*
 * Validates a node script command by reading one node result value for each of two nodes under a
 * single result case and comparing the two. The tokens are the command, the first node, the result
 * case name, a NodeResults name, and the second node. Each lookup fails with its own message
 * before the next one runs. The two values then go to ValidateValue, so the command checks two
 * nodes against each other rather than a node against a literal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members;
using IXRARIX.Design.Results;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class EquateNodeAction : BaseResultAction
    {
        public EquateNodeAction() : base("EqNode")
        {
            
        }

        /// <summary>
        /// Token order is fixed: [1] first node, [2] result case, [3] result type, [4] second node,
        /// as in "EqNode N1 Case1 &lt;type&gt; N2".
        /// </summary>
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            string sError = CheckNumberOfTokens(tokens, 5);
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            Node node1 = ObjectByName<Node>(tokens[1]);
            if (node1 == null)
                return Fail($"Unable to located the node {tokens[1]} in the project.");
            Node node2 = ObjectByName<Node>(tokens[4]);
            if (node2 == null)
                return Fail($"Unable to located the node {tokens[4]} in the project.");
            ResultCase rc = GetResultCase(tokens[2]);

            if (rc == null)
                return Fail($"Unable to locate the result case '{tokens[2]}' in the project.");
            // A missing node result for either node is reported as a failure.
            NodeResult nr1 = GetResult<NodeResult>(rc, node1);
            if (nr1 == null)
                return Fail($"Unable to locate results for the node {tokens[1]} in the result case '{tokens[2]}'.");
            NodeResult nr2 = GetResult<NodeResult>(rc, node2);
            if (nr2 == null)
                return Fail($"Unable to locate results for the node {tokens[4]} in the result case '{tokens[2]}'.");

            // The type name is checked against the NodeResults names before GetResultValue runs,
            // because Enum.Parse throws on a name that matches no member.
            sError = CheckSingleInputToken(tokens[3], Enum.GetNames(typeof(NodeResults)));
            if (!String.IsNullOrEmpty(sError))
                return Fail(sError);

            // Both values use the same result type and case, so only the node differs between
            // them.
            double nr1Val = GetResultValue(tokens[3], nr1);
            double nr2Val = GetResultValue(tokens[3], nr2);

            return ValidateValue(nr1Val, nr2Val);
        }

        private double GetResultValue(string token, NodeResult nodeResult)
        {
            var type = GetNodeResultType(token);
            return nodeResult[type];
        }

        /// <summary>
        /// The parse ignores case, so a token differing from an enum name only in letter case still
        /// resolves.
        /// </summary>
        private static NodeResults GetNodeResultType(string token)
        {
            return (NodeResults)Enum.Parse(typeof(NodeResults), token, true);
        }
    }
}
