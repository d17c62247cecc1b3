using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Generic
{
    /// <summary>
    /// Generic design: no code checks, only the parameters every code shares (bracing, size
    /// constraints and deflection limits).
    /// </summary>
    public static class GenericParameters
    {
        public class Builder : ParametersBuilder
        {
            /// <summary>
            /// With no code to pick, the load cases do not change the defaults.
            /// </summary>
            public Builder(LoadCaseSummary caseSummary)
            {
                Debugging.AssertObject(caseSummary, "caseSummary sent to GenericParameters.Builder");
            }

            public override MemberDesignType DesignType => MemberDesignType.Generic;
        }
    }
}
