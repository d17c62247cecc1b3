/*
 * Records what the controller broadcasts so tests can inspect it: change messages, failures and
 * formatted messages each go into their own list. Busy, ready, preferences and reading or writing
 * the UI do nothing, and every yes-or-no question gets the value of Answer.
 */
using System.Collections.Generic;
using System.IO;
using IXRARIX.Data;
using IXRARIX.Data.Preferences;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;

namespace VisualAnalysis.Tests.Project
{
    /// <summary>
    /// The user interface the tests hand to the controller: it keeps what it is told and answers
    /// every question with <see cref="Answer"/>.
    /// </summary>
    public class TestUI : IVAMessageBroadcaster
    {
        public List<Change> Changes { get; } = new List<Change>();
        public List<string> Failures { get; } = new List<string>();
        public List<string> Messages { get; } = new List<string>();
        public bool Answer { get; set; }

        public void BroadcastChangeMessage(Change change) => Changes.Add(change);
        public void BroadcastBusy(bool expectLong) { }
        public void BroadcastReady() { }
        public bool IsVisibleForDelete(BaseData dataItem) => true;
        public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings) { }
        public void WriteUI(BinaryWriter stream) { }
        public void ReadUI(BinaryReader stream) { }
        /// <summary>
        /// The message is formatted here with string.Format, so a format whose placeholders
        /// outnumber the arguments throws in the test instead of being stored.
        /// </summary>
        public void BroadcastMessage(string format, params object[] args) => Messages.Add(string.Format(format, args));
        public void BroadcastFailure(string message) => Failures.Add(message);
        public bool AskQuestion(string format, params object[] args) => Answer;
        /// <summary>
        /// No option is ever chosen: a multiple-choice question always gets null.
        /// </summary>
        public int? AskMultipleChoice(string question, string[] options) => null;
        public bool IsControlKeyDown => false;
        public bool IsShiftKeyDown => false;
        public bool SelectGroup() => false;
    }
}
