/*
 * Pairs a caller-computed period ta, tagged with equation 12_8_8 in the Period base, with the
 * story count n, which is exposed read-only.
 */
using System.ComponentModel;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Building Period")]
    public class MomentFramePeriodMethod : Period
    {
        private readonly int storyCount;

        public MomentFramePeriodMethod(double ta, int n) : base(PeriodCalculation.Eqn_12_8_8, ta)
        {
            storyCount = n;
        }

        [DisplayName("Number of stories")]
        [Category("Details")]
        [Description("The total number of stories in the structure.")]
        public int N => storyCount;
    }
}
