using System.Collections.Generic;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// The outcome of a design member's unity checks: every check made, with the warnings and
    /// errors the design gave. A design run makes it; a member has none until then.
    /// </summary>
    public class MemberCheck : DesignCheck<CheckResult>
    {
        public MemberCheck(IEnumerable<CheckResult> checks, IEnumerable<string> warnings, IEnumerable<string> errors)
            : base(checks, warnings, errors)
        {
        }
    }
}
