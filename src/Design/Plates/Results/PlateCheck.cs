using System.Collections.Generic;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Results
{
    /// <summary>
    /// The outcome of a design plate's unity checks, with the warnings and errors the design gave.
    /// A design run makes it; a plate has none until then.
    /// </summary>
    public class PlateCheck : DesignCheck<CheckResult>
    {
        public PlateCheck(IEnumerable<CheckResult> checks, IEnumerable<string> warnings, IEnumerable<string> errors)
            : base(checks, warnings, errors)
        {
        }
    }
}
