namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Text and unit vectors for <see cref="VectorDirection"/>.
    /// </summary>
    public static class VectorDirectionExtensions
    {
        /// <summary>
        /// "+X", "-Y", … or "Skewed".
        /// </summary>
        public static string PrintDirection(this VectorDirection direction)
        {
            switch (direction)
            {
                case VectorDirection.PlusX: return "+X";
                case VectorDirection.MinusX: return "-X";
                case VectorDirection.PlusY: return "+Y";
                case VectorDirection.MinusY: return "-Y";
                case VectorDirection.PlusZ: return "+Z";
                case VectorDirection.MinusZ: return "-Z";
                default: return "Skewed";
            }
        }
    }
}
