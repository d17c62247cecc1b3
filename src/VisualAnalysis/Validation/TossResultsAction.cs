/*
 * Deletes every result from the project through the controller. It always returns null, which
 * reports success whatever tokens are given.
 */
using System.Collections.Generic;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.UI.Validation;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class TossResultsAction : SynchronousActionCommand
    {
        #region Constructors

        public TossResultsAction()
            : base("TossResults")
        {
        }

        #endregion

        protected override string Validate(IReadOnlyList<string> tokens)
        {
            VA.Controller.DeleteAllResults();
            return null;
        }
    }
}
