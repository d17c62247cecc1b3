using System.ComponentModel;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// The risk category as a property-grid and report row.
    /// </summary>
    [DisplayName("Risk Category")]
    public class RiskUI : UIObject
    {
        public RiskUI(RiskCategory risk)
        {
            Risk = risk;
        }

        /// <summary>The risk category of the structure.</summary>
        [Category("Risk Category")]
        [DisplayName("Risk Category")]
        [Description("The Risk Category assigned to the structure, per Table 1.5-1.")]
        public RiskCategory Risk { get; set; }
    }
}
