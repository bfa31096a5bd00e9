/*
 * Exposes a long-transaction manager surface that holds no state of its own. Every event accessor
 * and public method passes an error to Logger.Report, naming itself through
 * MethodBase.GetCurrentMethod with Logger.MsgNotImplemented, and then returns a fixed value. Event
 * handlers are never kept. CheckOut and CurrentLongTransactionFor return a default-constructed
 * ObjectId, and IsFiltered returns false. Callers therefore cannot rely on any check-out, check-in
 * or abort having taken place.
 */
using System;
using System.Reflection;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;

namespace HostMgd.ApplicationServices
{
    public sealed class LongTransactionManager : RXObject
    {
        /// <summary>
        /// Being internal, only code in this assembly can create the manager. It passes IntPtr.Zero
        /// to the RXObject base, so the instance wraps no native pointer.
        /// </summary>
        internal LongTransactionManager()
            : base(IntPtr.Zero, true) { }

        public event LongTransactionEventHandler Aborted
        {
            // Neither accessor keeps the delegate, so a handler added to any event here is never
            // called. The reported name is the accessor's own, for example add_Aborted or
            // remove_Aborted.
            add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
            remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
        }

        public event LongTransactionEventHandler CheckedIn
        {
            add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
            remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
        }

        public event LongTransactionEventHandler CheckedOut
        {
            add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
            remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
        }

        public event LongTransactionEventHandler CheckingIn
        {
            add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
            remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
        }

        public event LongTransactionEventHandler CheckingOut
        {
            add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
            remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
        }

        public void AddClassFilter(RXClass filter)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Whatever the arguments, the result is a default-constructed ObjectId, and errorMap is
        /// left untouched.
        /// </summary>
        public ObjectId CheckOut(ObjectIdCollection checkoutSet, ObjectId toBlock, IdMapping errorMap, ObjectId blkRef)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return new ObjectId();
        }

        public ObjectId CurrentLongTransactionFor(Document doc)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return new ObjectId();
        }

        public bool IsFiltered(RXClass rXClass)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            // Returning false makes every class read as unfiltered, even one just passed to
            // AddClassFilter.
            return false;
        }

        public void AbortLongTransaction(ObjectId transId, bool keepObjs)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void CheckIn(ObjectId transId, IdMapping errorMap, bool keepObjs)
        {
            // Only the report happens, so transId, errorMap and keepObjs have no effect.
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
    }
}
