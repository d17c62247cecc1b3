using System;
using System.Globalization;
using System.Windows;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Remembers where the main window was: its position, size and whether it was maximized, kept
    /// per product and major version under the user's registry. A stored place that no longer lies
    /// on the screens (a monitor was removed) is dropped for the default.
    /// </summary>
    public class WinLocationManager
    {
        const string kLeft = "Left";
        const string kTop = "Top";
        const string kWidth = "Width";
        const string kHeight = "Height";
        const string kMaximized = "Maximized";

        readonly SimpleRegistry mRegistry;
        Rect mBounds;

        /// <summary>
        /// Reads the stored place of the product's window. <paramref name="defaultBounds"/> (or, when
        /// null, 80% of the work area, centred) is used when nothing is stored, when the stored
        /// place is off the screens, or when <paramref name="reset"/> is true (Shift held at start).
        /// </summary>
        public WinLocationManager(string productName, string majorVersion, Rect? defaultBounds, bool reset)
        {
            mRegistry = new SimpleRegistry($@"Software\IXRARIX\{productName}\{majorVersion}\Window", SimpleRegistry.Base.HKCU);
            Rect work = SystemParameters.WorkArea;
            Rect fallback = defaultBounds ?? new Rect(work.Left + work.Width * 0.1, work.Top + work.Height * 0.1, work.Width * 0.8, work.Height * 0.8);
            mBounds = fallback;
            IsMaximized = false;
            if (reset)
                return;

            double? left = Read(kLeft), top = Read(kTop), width = Read(kWidth), height = Read(kHeight);
            if (left == null || top == null || width == null || height == null || width <= 0 || height <= 0)
                return;
            Rect stored = new Rect(left.Value, top.Value, width.Value, height.Value);
            Rect screens = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            if (!screens.IntersectsWith(stored))
                return;
            mBounds = stored;
            IsMaximized = mRegistry.GetString(kMaximized) == bool.TrueString;
        }

        public double Left
        {
            get => mBounds.Left;
            set => mBounds.X = value;
        }

        public double Top
        {
            get => mBounds.Top;
            set => mBounds.Y = value;
        }

        public double Width
        {
            get => mBounds.Width;
            set => mBounds.Width = Math.Max(0, value);
        }

        public double Height
        {
            get => mBounds.Height;
            set => mBounds.Height = Math.Max(0, value);
        }

        /// <summary>
        /// Whether the window was maximized when its place was last saved.
        /// </summary>
        public bool IsMaximized { get; private set; }

        /// <summary>
        /// Stores the place. While maximized the window's Left/Top/Width/Height bindings keep the
        /// restored size, so that is what is stored beside the flag.
        /// </summary>
        public void SaveLocation(bool maximized)
        {
            IsMaximized = maximized;
            try
            {
                mRegistry.SetString(kLeft, mBounds.Left.ToString("R", CultureInfo.InvariantCulture));
                mRegistry.SetString(kTop, mBounds.Top.ToString("R", CultureInfo.InvariantCulture));
                mRegistry.SetString(kWidth, mBounds.Width.ToString("R", CultureInfo.InvariantCulture));
                mRegistry.SetString(kHeight, mBounds.Height.ToString("R", CultureInfo.InvariantCulture));
                mRegistry.SetString(kMaximized, maximized.ToString());
            }
            catch (Exception e)
            {
                Core.Utility.Log.Error("Failed to save the window location: {0}", e.Message);
            }
        }

        double? Read(string name)
        {
            try
            {
                string text = mRegistry.GetString(name);
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) && !double.IsNaN(value) ? value : (double?)null;
            }
            catch
            {
                // No registry (or no access): nothing stored.
                return null;
            }
        }
    }
}
