/*
 * Wraps host document and transaction objects for application code. DocumentLock holds a Document
 * and releases it through QUnlock when it is disposed, and only code inside this assembly can
 * create one. WhoHasInfo answers every query with null or false after logging the call.
 * AppTransaction ties a Teigha transaction to this namespace's TransactionManager, so Commit first
 * commits through the base class and then asks that manager to flush graphics.
 */
using System;
using System.Windows;
using System.Reflection;
using Teigha.Runtime;
using HostMgd.Internal.API;

namespace HostMgd.ApplicationServices
{
    /// <summary>
    /// This class expresses ownership over a document's database. Disposing it
    /// unlocks the document.
    /// </summary>
    public sealed class DocumentLock : IDisposable
    {
        /// <summary>
        /// The document whose QUnlock runs on disposal; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        Document m_pDoc;

        internal DocumentLock(Document documentToBeLocked)
        {
            m_pDoc = documentToBeLocked;
        }

        /// <summary>
        /// Unlocks only when disposing is true; this class declares no finalizer that would call it
        /// with false, so a lock that is never disposed is not released by the collector.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_pDoc.QUnlock();
            }
        }

        /// <summary>
        /// unlocks the document
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Each property logs its own name through Logger with the not-implemented message and then
    /// returns null or false, so no lock details are ever reported.
    /// </summary>
    public class WhoHasInfo
    {
        public string ComputerName
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }
        public bool IsFileLocked
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public string OpenTime
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }
        public string UserName
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }
    }

    public sealed class TransactionManager : Teigha.DatabaseServices.TransactionManager
    {
        /// <summary>
        /// The unmanaged pointer and the autoDelete flag go to the base wrapper unchanged; this
        /// class adds no state of its own.
        /// </summary>
        internal TransactionManager(IntPtr unmanagedPointer, bool autoDelete)
            : base(unmanagedPointer, autoDelete)
        {
        }

        /// <summary>
        /// The body is empty, so the call AppTransaction.Commit makes after each commit returns at
        /// once; EnableGraphicsFlush likewise ignores doEnable.
        /// </summary>
        public void FlushGraphics()
        {
        }

        public void EnableGraphicsFlush(bool doEnable)
        {
        }

        /// <summary>
        /// Defers entirely to the base deletion, and sealing it means no subclass can change how
        /// the unmanaged object is freed.
        /// </summary>
        protected sealed override void DeleteUnmanagedObject()
        {
            base.DeleteUnmanagedObject();
        }
    }
    /// <summary>
    /// Subclass of Transaction. Not visible outside of ApplicationServices.
    /// </summary>
    internal sealed class AppTransaction : Teigha.DatabaseServices.Transaction
    {
        protected internal AppTransaction(IntPtr unmanagedPointer, bool autoDelete, TransactionManager mgr)
            : base(unmanagedPointer, autoDelete)
        {
            m_mgr = mgr;
        }
        private TransactionManager m_mgr;
        /// <summary>
        /// Returns the manager given to the constructor rather than anything the base wrapper
        /// holds, so callers reach this namespace's TransactionManager.
        /// </summary>
        public override Teigha.DatabaseServices.TransactionManager TransactionManager
        {

            get 
            {
                return m_mgr;
            }
        }

        public sealed override void Commit()
        {
            // The property is typed as the Teigha base class, and the cast recovers this
            // namespace's subclass, which declares FlushGraphics.
            TransactionManager mgr = (TransactionManager)TransactionManager;
            // first do a real commit...
            base.Commit();

            // then flush graphics
            mgr.FlushGraphics();
        }
    }
}
