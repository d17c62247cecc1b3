using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Windows message numbers the program handles itself, and the GDI bitmaps it shows in WPF.
    /// </summary>
    public static class Win32
    {
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The part of the bitmap inside the rectangle as a WPF image. The GDI bitmap handle and
        /// the cropped copy made on the way are freed again.
        /// </summary>
        public static BitmapSource CroppedBitmapSource(System.Drawing.Bitmap bitmap, System.Drawing.Rectangle area)
        {
            using (System.Drawing.Bitmap crop = bitmap.Clone(area, bitmap.PixelFormat))
            {
                IntPtr hBitmap = crop.GetHbitmap();
                try
                {
                    return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }

        /// <summary>
        /// The messages Windows sends to the windows of the clipboard viewer chain.
        /// </summary>
        public enum ClipboardMessages
        {
            /// <summary>The clipboard's content changed.</summary>
            WM_DRAWCLIPBOARD = 0x0308,

            /// <summary>A window is leaving the clipboard viewer chain.</summary>
            WM_CHANGECBCHAIN = 0x030D
        }
    }
}
