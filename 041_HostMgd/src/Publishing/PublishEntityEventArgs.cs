/*
 * Carries the per-entity publishing event data: the entity, its DWF node map, property bags and
 * the cancellation state. Every member reports the call through Logger.Report at error level and
 * then returns a fixed value, with false from each Add and Set method, 0 or null from the node
 * queries, null from Entity and PlotLogger, and the default ObjectId from EffectiveBlockLayerId.
 * Cancel and Flush only report. Nothing is stored between calls, so no call's result depends on an
 * earlier one.
 */
namespace HostMgd.Publishing
{
    using HostMgd;
    using HostMgd.Internal.API;
    using HostMgd.PlottingServices;
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Teigha.DatabaseServices;

    public class PublishEntityEventArgs : EventArgs
    {
        public PublishEntityEventArgs()
        {
        }

        /// <summary>
        /// Returns false for any category, name and value, including nulls, and nothing is
        /// recorded.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add3DDwfProperty(string category, string name, string value)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        /// <summary>
        /// Returns false and builds no mapping, so a following GetEntityNode for the same entity
        /// still returns 0.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddNodeToMap(ObjectId entityId, ObjectIdCollection objIds, int nodeId)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddPropertiesIds(EPlotPropertyBag properties, DwfNode node)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        /// <summary>
        /// The bag is not kept, and neither the argument nor its Properties is read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddPropertyBag(EPlotPropertyBag properties)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        /// <summary>
        /// Only reports; IsCancelled keeps reading false after this call.
        /// </summary>
        public void Cancel()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Returns default(ObjectId) rather than an id read from any database.
        /// </summary>
        public ObjectId EffectiveBlockLayerId
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return default(ObjectId);
            }
        }

        /// <summary>
        /// Returns null, so handlers must check for null before reading entity data.
        /// </summary>
        public Entity Entity
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public void Flush()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public DwfNode GetCurrentEntityNode(ObjectIdCollection objIds)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public ObjectIdCollection getEntityBlockRefPath()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        /// <summary>
        /// Returns 0 for any entity and path, the same value GetNextAvailableNode gives.
        /// </summary>
        public int GetEntityNode(ObjectId entityId, ObjectIdCollection objIds)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return 0;
        }

        /// <summary>
        /// Returns null, not an empty array, so callers must check for null before reading the
        /// length.
        /// </summary>
        public int[] GetGraphicIDs()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public int GetNextAvailableNode()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return 0;
        }

        /// <summary>
        /// Returns null for every id, including ids passed to SetNodeName.
        /// </summary>
        public DwfNode GetNode(int nodeId)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        /// <summary>
        /// Reads false whether or not Cancel was called.
        /// </summary>
        public bool IsCancelled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public PlotLogger PlotLogger
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        /// <summary>
        /// Returns false for any id and path, and GetCurrentEntityNode still returns null
        /// afterwards.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCurrentNode(int nodeId, ObjectIdCollection objIds)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        /// <summary>
        /// Returns false and the name is not stored anywhere.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetNodeName(int nodeId, string nodeName)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        /// <summary>
        /// Returns null for every entity.
        /// </summary>
        public string UniqueEntityId
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }
    }
}
