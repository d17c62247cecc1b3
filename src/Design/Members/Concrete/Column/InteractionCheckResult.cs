/*
 * Pairs a check result's type, point and unity with the InteractionDemand behind it, asserting the
 * demand is present before storing it for read-only access.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core;
using IXRARIX.Core.Interfaces;
using SharpDX;
using IXRARIX.Design.Members;
using IXRARIX.Design.Results;
using IXRARIX.Design.Members.Results;

namespace IXRARIX.Design.Members.Concrete.Column
{
    public class InteractionCheckResult : CheckResult
    {
        private readonly InteractionDemand mDemand;
        public InteractionDemand Demand => mDemand;

        public InteractionCheckResult(CheckType type, CheckPoint point, CheckUnity unity, InteractionDemand demand)
            : base(type: type, point: point, unity: unity)
        {
            Debugging.AssertObject(demand, "demand sent to InteractionCheckResult");
            mDemand = demand;
        }
    }
}
