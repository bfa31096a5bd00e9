/*
 * Presents an ICollection of EPlotProperty values that holds no storage of its own. Each member
 * reports the call through Logger.Report at error level. Add, Clear and CopyTo then do nothing
 * further. Count reads 0, IsSynchronized reads false, and the indexer getter, GetEnumerator and
 * SyncRoot all return null.
 */
namespace HostMgd.Publishing
{
    using HostMgd;
    using HostMgd.Internal.API;
    using HostMgd.Publishing;
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    public sealed class EPlotPropertyCollection : ICollection, IEnumerable
    {
        public EPlotPropertyCollection()
        {
        }

        /// <summary>
        /// The value is not kept, so Count still reads 0 after any number of adds.
        /// </summary>
        public void Add(EPlotProperty value)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void Clear()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Neither array nor index is checked, and nothing is written into the array.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public int Count
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return 0;
            }
        }

        public IEnumerator GetEnumerator()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public bool IsSynchronized
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// Returns null, so it cannot be used as the object of a lock statement.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        /// <summary>
        /// The index is not range-checked: any value, negative included, returns null without
        /// throwing, and assignments are dropped.
        /// </summary>
        public EPlotProperty this[int index]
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
