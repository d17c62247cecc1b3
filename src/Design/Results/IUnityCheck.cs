namespace IXRARIX.Design.Results
{
    /// <summary>
    /// One unity check of a design object: what was checked and its unity.
    /// </summary>
    public interface IUnityCheck
    {
        string CheckTitle { get; }

        CheckUnity Unity { get; }
    }
}
