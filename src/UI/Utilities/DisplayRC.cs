namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Class that is used to represent a ServiceCase in a combo box while being able
    /// to see the full, and not truncated, name of the ServiceCase.
    /// </summary>
    public class DisplayRC<T>
    {
        /// <summary>
        /// Holds the untruncated name so a combo box can show it while Case carries the underlying
        /// item.
        /// </summary>
        private readonly string _mFullName;
        private T _mCase;

        public string FullName => _mFullName;
        public T Case { get => _mCase; set => _mCase = value; }

        public DisplayRC(T rc, string fullName)
        {
            _mFullName = fullName;
            this.Case = rc;
        }
    }
}
