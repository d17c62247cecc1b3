using System;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The library's way to tell the user something or ask a yes/no question. The UI sets
    /// <see cref="Answerer"/> at start-up; while it is unset nothing blocks: messages are only
    /// logged and every question is answered no.
    /// </summary>
    public static class MessageBoxLink
    {
        public enum Kind
        {
            Information,
            Warning,
            Error,
            YesOrNo
        }

        /// <summary>
        /// Shows (message, caption) as the given kind of box and returns true for a yes answer.
        /// </summary>
        public static Func<string, string, Kind, bool> Answerer { get; set; }

        public static bool AskYesOrNo(string message, string caption) => Show(message, caption, Kind.YesOrNo);

        public static void ShowInfo(string message, string caption) => Show(message, caption, Kind.Information);

        public static void ShowWarning(string message, string caption) => Show(message, caption, Kind.Warning);

        public static void ShowError(string message, string caption) => Show(message, caption, Kind.Error);

        private static bool Show(string message, string caption, Kind kind)
        {
            if (Answerer != null)
                return Answerer(message, caption, kind);

            if (kind == Kind.Error)
                Log.Error(caption + ": " + message);
            else if (kind == Kind.Warning)
                Log.Warning(caption + ": " + message);
            else
                Log.Information(caption + ": " + message);
            return false;
        }
    }
}
