/*
 * Reports the outcome of the project's design checks. It returns null when the design task info
 * holds no error, and the error heading after "Design checks failed." when it does. When no design
 * info exists it returns a message.
 */
using IXRARIX.Data;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data.Results;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Pipeline;
using IXRARIX.Design;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class UnityCheckAction : SynchronousActionCommand
    {
        public UnityCheckAction()
            : base("UnityCheck")
        {
        }

        protected override string Validate(IReadOnlyList<string> tokens)
        {
            if (DesignInfo != null)
            {
                return DesignInfo.Error == null ? null : "Design checks failed. " + DesignInfo.Error.Heading;
            }
            return "No design checks to validate.";
        }

        /// <summary>
        /// Read afresh from the project on each access.
        /// </summary>
        private static TaskInfo DesignInfo => VA.Controller.Project.DesignInfo;
    }
}
