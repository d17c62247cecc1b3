using System.Collections.Generic;

namespace IXRARIX.Core.Localisation
{
    /// <summary>
    /// The texts the user sees, looked up by key. Only English is held.
    /// </summary>
    public static class TM
    {
        private static readonly Dictionary<string, string> mEnglish = new Dictionary<string, string>
        {
            { "feedback-title", "Beta Test Feedback" },
            // The first entry of each list means no choice; 10 feature areas and 5 report types follow it.
            { "feedback-areas", "Select a feature area|General|Modeling|Loads|Graphics|Analysis|Results|Design|Reports|Import and export|Other" },
            { "feedback-types", "Select a report type|Problem|Suggestion|Question|Compliment|Other" },
            { "feedback-send-project", "Send the project file" },
            { "feedback-send-graphics", "Send a picture of the graphics" },
            { "feedback-submit", "Submit" },
            { "feedback-cancel", "Cancel" },
            { "feedback-error-select-area", "Please select a feature area." },
            { "feedback-error-select-type", "Please select a report type." },
            { "feedback-error-no-message", "Please describe the issue in at least 15 characters." },
            { "feedback-characters-remaining", "{0} characters remaining" },
            { "feedback-message-failed", "Your feedback could not be sent. Please check your internet connection and try again." },
            { "beta-welcome-loading", "Loading..." },
            { "beta-welcome-expires", "This beta test expires {0}." },
            { "beta-welcome-run", "Run" },
        };

        /// <summary>
        /// The text for a key; an unknown key is shown as it is.
        /// </summary>
        public static string S(string key)
        {
            return mEnglish.TryGetValue(key, out var text) ? text : key;
        }
    }
}
