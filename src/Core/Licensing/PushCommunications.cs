// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the messages (news, updates) the maker's web
// service sends a licensed copy at start. The web service is not rebuilt: the stand-in calls no web address and
// receives nothing.

using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// Messages from the maker to a licensed copy.
    /// </summary>
    public static class PushCommunications
    {
        /// <summary>
        /// Fetches the maker's messages once a licence is in force. The stand-in web service refuses without network,
        /// so there are none.
        /// </summary>
        public static void OnStartup()
        {
            Log.Information("No messages from the maker: the web service is not reachable.");
        }
    }
}
