using System.IO;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// The user interface the controller reports to: it receives every change made to the project,
    /// the busy and ready states around commands, and writes and reads its own layout into the
    /// project file.
    /// </summary>
    /// <typeparam name="T">The change type the project's commands return.</typeparam>
    public interface IMessageBroadcaster<T> : IMessenger
    {
        /// <summary>
        /// Passes a change on to every view.
        /// </summary>
        void BroadcastChangeMessage(T change);

        /// <summary>
        /// A command has started; a long one shows a wait cursor and its progress.
        /// </summary>
        void BroadcastBusy(bool expectLong);

        /// <summary>
        /// The command has finished.
        /// </summary>
        void BroadcastReady();

        /// <summary>
        /// True if the object is visible, so that "Delete Selected" may remove it.
        /// </summary>
        bool IsVisibleForDelete(BaseData dataItem);

        /// <summary>
        /// Lets the user edit the preferences and settings.
        /// </summary>
        void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings);

        /// <summary>
        /// Writes the window layout after the project data.
        /// </summary>
        void WriteUI(BinaryWriter stream);

        /// <summary>
        /// Reads the window layout that <see cref="WriteUI"/> wrote.
        /// </summary>
        void ReadUI(BinaryReader stream);
    }
}
