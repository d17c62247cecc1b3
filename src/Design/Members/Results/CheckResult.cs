using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// The outcome of one member check: its kind, where it was made and its unity.
    /// </summary>
    public class CheckResult : IUnityCheck
    {
        private readonly CheckType mType;
        private readonly CheckPoint mPoint;
        private readonly CheckUnity mUnity;

        public CheckResult(CheckType type, CheckPoint point, CheckUnity unity)
        {
            mType = type;
            mPoint = point;
            mUnity = unity;
        }

        public CheckType Type => mType;

        public string CheckTitle => mType.Title;

        public CheckPoint Point => mPoint;

        public CheckUnity Unity => mUnity;
    }
}
