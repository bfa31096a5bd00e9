/*
 * Describes a named property bag with an id, a namespace URL and location, a property collection
 * and a list of references. Neither constructor keeps its arguments. Every getter reports the
 * access through Logger.Report at error level and returns null, and every setter only reports, so
 * all values read back as null whatever was assigned.
 */
namespace HostMgd.Publishing
{
    using HostMgd.Internal.API;
    using System.Collections.Specialized;
    using System.Reflection;

    public sealed class EPlotPropertyBag
    {
        /// <summary>
        /// The three arguments are accepted and dropped; Id, NamespaceUrl and NamespaceLocation
        /// still read null afterwards.
        /// </summary>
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
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public string NamespaceLocation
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

        public string NamespaceUrl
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

        /// <summary>
        /// Read-only with no setter, and the getter returns null, so callers must check for null
        /// before adding properties through it.
        /// </summary>
        public EPlotPropertyCollection Properties
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        /// <summary>
        /// Assigning a StringCollection here does not store it; the getter still returns null.
        /// </summary>
        public StringCollection References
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
