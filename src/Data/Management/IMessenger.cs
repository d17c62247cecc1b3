namespace IXRARIX.Data.Management
{
    /// <summary>
    /// How the program talks to the user: messages, failures, questions, and the state of the
    /// modifier keys that change what a command does (for example how a selection is changed).
    /// </summary>
    public interface IMessenger
    {
        /// <summary>
        /// Shows a message. With arguments the text is a composite format ("{0}").
        /// </summary>
        void BroadcastMessage(string format, params object[] args);

        /// <summary>
        /// Shows that something failed.
        /// </summary>
        void BroadcastFailure(string message);

        /// <summary>
        /// Asks a yes/no question; true for yes.
        /// </summary>
        bool AskQuestion(string format, params object[] args);

        /// <summary>
        /// Asks the user to pick one of the options; the index of the choice, or null if cancelled.
        /// </summary>
        int? AskMultipleChoice(string question, string[] options);

        bool IsControlKeyDown { get; }

        bool IsShiftKeyDown { get; }
    }
}
