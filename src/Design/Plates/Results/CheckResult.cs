using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Results
{
    /// <summary>
    /// One unity check of a design plate: what was checked and its unity.
    /// </summary>
    public class CheckResult : IUnityCheck
    {
        public CheckResult(string checkTitle, CheckUnity unity)
        {
            CheckTitle = checkTitle;
            Unity = unity;
        }

        public string CheckTitle { get; }

        public CheckUnity Unity { get; }
    }
}
