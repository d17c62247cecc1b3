using System.IO;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The version checks of <see cref="ReadFile"/> as extension methods (stream.CheckVersion).
    /// </summary>
    public static class ReadFileExtensions
    {
        public static int CheckVersion(this BinaryReader stream, string name, int version) => ReadFile.CheckVersion(stream, name, version);

        public static void DoubleCheckVersion(this BinaryReader stream, int version) => ReadFile.DoubleCheckVersion(stream, version);
    }
}
