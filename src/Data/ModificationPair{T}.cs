namespace IXRARIX.Data
{
    /// <summary>
    /// One edit of a model object: the object as it is in the project (Original) and a copy that
    /// holds the wanted values (Template). The project copies the template's values onto the
    /// original, so the original keeps its identity.
    /// </summary>
    public class ModificationPair<T>
    {
        public ModificationPair(T original, T template)
        {
            Original = original;
            Template = template;
        }

        /// <summary>
        /// The object in the project that is changed.
        /// </summary>
        public T Original { get; }

        /// <summary>
        /// The copy holding the new values.
        /// </summary>
        public T Template { get; }
    }
}
