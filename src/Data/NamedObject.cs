namespace IXRARIX.Data
{
    /// <summary>
    /// An item with the name it is to be given, such as a shape read from a CAD layer.
    /// </summary>
    public class NamedObject<T>
    {
        public NamedObject(string name, T item)
        {
            Name = name;
            Item = item;
        }

        public string Name { get; }

        public T Item { get; }
    }
}
