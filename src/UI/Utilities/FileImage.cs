using System.IO;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The preview picture stored at the end of a project file's window layout: a version number,
    /// then the PNG bytes with their length first.
    /// </summary>
    public static class FileImage
    {
        const int kVersion = 1;

        /// <summary>
        /// Writes the image as PNG.
        /// </summary>
        public static void WriteImageUI(BinaryWriter stream, BitmapSource image)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (MemoryStream png = new MemoryStream())
            {
                encoder.Save(png);
                byte[] bytes = png.ToArray();
                stream.Write(kVersion);
                stream.Write(bytes.Length);
                stream.Write(bytes);
            }
        }
    }
}
