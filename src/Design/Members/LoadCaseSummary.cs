namespace IXRARIX.Design.Members
{
    public class LoadCaseSummary
    {
        private static readonly LoadCaseSummary mDefault = new LoadCaseSummary(false, false, false, false);
        private readonly bool mHaveStrengthResults;
        private readonly bool mHaveAllowableResults;
        private readonly bool mHaveStrengthLoads;
        private readonly bool mHaveAllowableLoads;

        public static LoadCaseSummary Default { get { return mDefault; } }

        public LoadCaseSummary(bool haveStrengthResults, bool haveAllowableResults, bool haveStrengthLoads, bool haveAllowableLoads)
        {
            mHaveStrengthResults = haveStrengthResults;
            mHaveAllowableResults = haveAllowableResults;
            mHaveStrengthLoads = haveStrengthLoads;
            mHaveAllowableLoads = haveAllowableLoads;
        }

        public bool HaveStrengthResults { get { return mHaveStrengthResults; } }
        public bool HaveAllowableResults { get { return mHaveAllowableResults; } }

        // For a design, we need to know what the steel code combinations were
        public bool HaveStrengthLoads { get { return mHaveStrengthLoads; } }
        public bool HaveAllowableLoads { get { return mHaveAllowableLoads; } }

        //
        // If we have strength results or if we don't have allowable loads,
        // then LRFD design makes sense 
        //
        public bool LRFDDesignMakesSense { get { return HaveStrengthResults || !HaveAllowableLoads; } }

        //
        // If we have allowable results or if we don't have strength loads,
        // then ASD design makes sense 
        //
        public bool ASDDesignMakesSense { get { return HaveAllowableResults || !HaveStrengthLoads; } }
    }
}
