using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Results
{
    /// <summary>
    /// One unity check of a design plate: what was checked, where and in which case it is
    /// governed (null when no result governs it), and its unity.
    /// </summary>
    public class CheckResult : IUnityCheck
    {
        public CheckResult(string checkTitle, CheckUnity unity, CheckPoint point = null)
        {
            CheckTitle = checkTitle;
            Unity = unity;
            Point = point;
        }

        public string CheckTitle { get; }

        public CheckUnity Unity { get; }

        /// <summary>
        /// The place and result case that govern the check; null when none does (no steel
        /// required, or the check could not be made).
        /// </summary>
        public CheckPoint Point { get; }
    }
}
