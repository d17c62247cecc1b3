namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The outcome of an operation that can fail: the item, or an error message saying why there
    /// is none. Both convert implicitly, so a method returns either its item or its message.
    /// </summary>
    public class Return<T>
    {
        private Return(T item, string error)
        {
            Item = item;
            Error = error;
        }

        public T Item { get; }

        /// <summary>
        /// Null when the operation succeeded.
        /// </summary>
        public string Error { get; }

        public static implicit operator Return<T>(T item) => new Return<T>(item, null);

        public static implicit operator Return<T>(string error) => new Return<T>(default(T), error);
    }
}
