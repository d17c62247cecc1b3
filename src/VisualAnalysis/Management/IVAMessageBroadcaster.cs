/*
 * Combines a Change broadcaster with a messenger, and adds a SelectGroup call returning bool.
 */
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Core.Utility;
namespace IXRARIX.VisualAnalysis.Management
{
    public interface IVAMessageBroadcaster : IMessageBroadcaster<Change>, IMessenger
    {
        bool SelectGroup();
    }
}
