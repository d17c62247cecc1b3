// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the state of an educational copy.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// An educational copy runs only once the licence server has unlocked it.
    /// </summary>
    public enum EduState
    {
        Locked,
        Unlocked
    }
}
