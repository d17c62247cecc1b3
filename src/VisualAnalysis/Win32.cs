namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Windows message numbers the program handles itself.
    /// </summary>
    public static class Win32
    {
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
