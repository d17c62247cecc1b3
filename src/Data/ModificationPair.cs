namespace IXRARIX.Data
{
    /// <summary>
    /// Builds <see cref="ModificationPair{T}"/>s, inferring the type from the objects.
    /// </summary>
    public static class ModificationPair
    {
        /// <summary>
        /// The pair (original, template): the project object and the copy holding its new values.
        /// </summary>
        public static ModificationPair<T> Create<T>(T original, T modified) => new ModificationPair<T>(original, modified);
    }
}
