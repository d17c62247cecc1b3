using IXRARIX.Data;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Loading;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Plates;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Commands;
using IXRARIX.VisualAnalysis.Data.Model;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Management.VA.Controller;
using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Pipeline;
using IXRARIX.Core.Pipeline;
using IXRARIX.Data.DesignCheckCriteria;
using IXRARIX.Design;
using IXRARIX.VisualAnalysis.Management.VA.Commands;
using IXRARIX.Data.Members;
using IXRARIX.Data.ReinforcedConcrete;
using IXRARIX.Data.Timber;
using Point = IXRARIX.Core.Geometry.Point;

namespace IXRARIX.VisualAnalysis.Validation
{
    public class UnityCheckAction : SynchronousActionCommand
    {
        public UnityCheckAction()
            : base("UnityCheck")
        {
        }

        /// <summary>
        /// Passes only when design info exists and has no error; the failure message uses the error
        /// heading. Tokens are ignored.
        /// </summary>
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            if (DesignInfo != null)
            {
                return DesignInfo.Error == null ? null : "Design checks failed. " + DesignInfo.Error.Heading;
            }
            return "No design checks to validate.";
        }

        private static TaskInfo DesignInfo => VA.Controller.Project.DesignInfo;
    }
}
