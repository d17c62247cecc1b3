using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members
{
    public class DesignParameterCriteria
    {
        private static readonly DesignParameterCriteria mDefault = new DesignParameterCriteria(LoadCaseSummary.Default, false);
        private readonly LoadCaseSummary mCaseSummary;
        private readonly bool mUseMetricRebar;

        public static DesignParameterCriteria Default { get { return mDefault; } }

        public DesignParameterCriteria(LoadCaseSummary caseSummary, bool useMetricRebar)
        {
            Debugging.AssertObject(caseSummary, "caseSummary sent to DesignParameterCriteria");

            mCaseSummary = caseSummary;
            mUseMetricRebar = useMetricRebar;
        }

        //
        // Summary of what is available in the current file
        //
        public LoadCaseSummary CaseSummary { get { return mCaseSummary; } }

        //
        // Should design checks show Metric Rebar sizes (25mm, 30mm, etc) or US Rebar sizes (#5, #6,...)
        //
        public bool UseMetricRebar { get { return mUseMetricRebar; } }
    }
}
