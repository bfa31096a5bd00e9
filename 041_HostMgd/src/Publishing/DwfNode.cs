namespace HostMgd.Publishing
{
    using HostMgd.Internal.API;
    using System.Reflection;

    /// <summary>
    /// Node id and name given to the constructor are not stored; NodeId always reads 0 and NodeName
    /// null.
    /// </summary>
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
                Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
                return 0;
            }
            set
            {
                Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
            }
        }

        public string NodeName
        {
            get
            {
                Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
                return null;
            }
            set
            {
                Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
            }
        }
    }
}
