/*
 * Represents a publishing node with an integer id and a name, but neither constructor stores its
 * arguments. Both getters report through Logger.Report at error level and return 0 or null, and
 * both setters only report, so every instance reads the same values.
 */
namespace HostMgd.Publishing
{
    using HostMgd.Internal.API;
    using System.Reflection;

    public sealed class DwfNode
    {
        public DwfNode(int nodeId, string nodeName)
        {
        }

        public DwfNode()
        {
        }

        public int NodeId
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return 0;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public string NodeName
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }
    }
}
