namespace HostMgd.Publishing
{
    using HostMgd.Internal.API;
    using System.Collections.Specialized;
    using System.Reflection;

    /// <summary>
    /// Both constructors ignore their arguments, and every property getter returns null, so values
    /// passed in are never read back.
    /// </summary>
    public sealed class EPlotPropertyBag
    {
        public EPlotPropertyBag(string id, string namespaceUrl, string namespaceLocation)
        {
        }

        public EPlotPropertyBag()
        {
        }

        public string Id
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

        public string NamespaceLocation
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

        public string NamespaceUrl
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

        /// <summary>
        /// Null, not an empty collection; callers must check before adding properties.
        /// </summary>
        public EPlotPropertyCollection Properties
        {
            get
            {
                Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
                return null;
            }
        }

        public StringCollection References
        {
            get
            {
                Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
                return null;
            }
            // Assigned collections are discarded; the getter still returns null afterwards.
            set
            {
                Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
            }
        }
    }
}
