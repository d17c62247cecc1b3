using System.IO;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// An object that writes itself to a binary file and reads itself back.
    /// </summary>
    public interface IReadWrite
    {
        void Read(BinaryReader stream);

        void Write(BinaryWriter stream);
    }
}
