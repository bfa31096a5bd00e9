/*
 * Wraps a native host document pointer as a managed Document and keeps one wrapper per pointer by
 * looking it up in, and registering it with, Application.DocumentManager. Per-document helpers are
 * either created once and cached (Editor, UserData) or rebuilt on every read (GraphicsManager,
 * TransactionManager). Most of the code is event plumbing. Twelve events each keep their handlers
 * in a private delegate field. When the first handler arrives they call reactorAddRef with a
 * number of their own, and when the last one leaves they call reactorRelease with the same number.
 * An internal Fire method then invokes the stored handlers with this Document as sender.
 */
using System;
using System.ComponentModel;
using System.Collections;
using Teigha.Runtime;
using HostMgd.EditorInput;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using HostMgd.Windows;
using System.Drawing;
using HostMgd.Internal.API;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Reflection;

namespace HostMgd.ApplicationServices
{
    [Wrapper("HostApDocument")]
    public sealed partial class Document : DisposableWrapper
    {
        /// <summary>
        /// Created on the first Editor read and reused after that, so every caller of this Document
        /// shares one Editor instance.
        /// </summary>
        private HostMgd.EditorInput.Editor m_editor = null;
        /// <summary>
        /// Each of these fields holds the combined handlers of one event; null means no
        /// subscribers, and only the changes to and from null call reactorAddRef and
        /// reactorRelease.
        /// </summary>
        private DocumentBeginCloseEventHandler m_pBeginDocumentCloseEvent = null;
        private EventHandler m_pCloseAbortedEvent = null;
        private EventHandler m_pCloseWillStartEvent = null;
        private CommandEventHandler m_pCommandCancelledEvent = null;
        private CommandEventHandler m_pCommandEndedEvent = null;
        private CommandEventHandler m_pCommandFailedEvent = null;
        private CommandEventHandler m_pCommandWillStartEvent = null;
        private EventHandler m_pImpliedSelectionChangedEvent = null;
        private UnknownCommandEventHandler m_pUnknownCommandEvent = null;
        private LispWillStartEventHandler m_pLispWillStartEvent = null;
        private EventHandler m_pLispEndedEvent = null;
        private EventHandler m_pLispCancelledEvent = null;
        private EventHandler m_pViewChangedEvent = null;
        /// <summary>
        /// Backing store for UserData, allocated only when UserData is first read.
        /// </summary>
        private Hashtable m_userData = null;
        unsafe CEditorReactorImpl* m_editorReactor = null;

        #region Constructors and Destructor
        /// <summary>
        /// Reinterprets the pointer held by the wrapper base as the native document type; no check
        /// is made that it really is one.
        /// </summary>
        internal unsafe HostApDocument* GetImpObj()
        {
            return (HostApDocument*)UnmanagedObject.ToPointer();
        }

        /// <summary>
        /// Returns the wrapper already registered for this pointer when LookupDocument finds one;
        /// otherwise it builds a new wrapper and registers it, so later lookups of the same pointer
        /// get this instance instead of a second wrapper.
        /// </summary>
        internal unsafe static Document Create(HostApDocument* pDoc)
        {
            Document doc;
            DocumentCollection dm = Application.DocumentManager;
            doc = dm.LookupDocument(pDoc);
            if (null == doc)
            {
                doc = new Document(pDoc);
                dm.AddDocument(pDoc, doc);
            }
            return doc;
        }

        /// <summary>
        /// Entry point for callers holding a raw IntPtr; it only casts and defers to the pointer
        /// overload, so the same lookup-or-register rule applies.
        /// </summary>
        public static unsafe Document Create(IntPtr unmanagedPointer)
        {
            return Document.Create((HostApDocument*)unmanagedPointer.ToPointer());
        }

        public void DowngradeDocOpen([MarshalAs(UnmanagedType.U1)] bool bPromptForSave)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Asks the four-argument overload for a Write lock, passing empty strings for both string
        /// arguments and true for the last one.
        /// </summary>
        public DocumentLock LockDocument()
        {
            string empty = "";
            return LockDocument(DocumentLockMode.Write, empty, empty, true);
        }

        /// <summary>
        /// Defers to the one-argument overload, passing true.
        /// </summary>
        public DocumentLockMode LockMode()
        {
            return LockMode(true);
        }

        public void UpgradeDocOpen()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
        #endregion

        #region Properties
        public object AcadDocument
        {
            get
            {
                return this.HostDocument;
            }
        }

        /// <summary>
        /// Lazy creation ties the Editor to this Document on first use; later reads return the
        /// cached object.
        /// </summary>
        public HostMgd.EditorInput.Editor Editor
        {
            get
            {
                if (m_editor == null)
                    m_editor = new HostMgd.EditorInput.Editor(this);

                return m_editor;
            }
        }

        /// <summary>
        /// A new Manager is built on every read, so two reads never return the same instance.
        /// </summary>
        public HostMgd.GraphicsSystem.Manager GraphicsManager
        {
            get
            {
                return new HostMgd.GraphicsSystem.Manager();
            }
        }

        /// <summary>
        /// Each read wraps the pointer taken from Database.TransactionManager in a new managed
        /// TransactionManager, so two reads are different objects even when they wrap the same
        /// native pointer.
        /// </summary>
        public unsafe TransactionManager TransactionManager
        {
            get
            {
                return new TransactionManager((IntPtr)
                Database.TransactionManager.UnmanagedObject.ToPointer(), false);
            }
        }

        /// <summary>
        /// Created on first read and kept in this wrapper, so entries stay available for as long as
        /// this Document object lives.
        /// </summary>
        public Hashtable UserData
        {
            get
            {
                if (null == m_userData)
                    m_userData = new Hashtable();

                return m_userData;
            }
        }
        #endregion

        /// <summary>
        /// Worked example with value 2: adding handler A while the field is null calls
        /// reactorAddRef(2) and stores A. Adding B scans [A], finds no match and stores A+B. Adding
        /// A again returns early. Removing A leaves B, and removing B leaves null and calls
        /// reactorRelease(2).
        /// </summary>
        public event DocumentBeginCloseEventHandler BeginDocumentClose
        {
            add
            {
                // reactorAddRef runs once for each change from no handlers to one, not once for
                // each handler added.
                if (null == m_pBeginDocumentCloseEvent)
                {
                    reactorAddRef(2);
                }
                else
                {
                    // Delegate equality compares target and method, so a handler that is already
                    // subscribed is ignored instead of being added twice, and it runs once per
                    // firing.
                    for (int i = 0; i < m_pBeginDocumentCloseEvent.GetInvocationList().Length; ++i)
                        if (value == m_pBeginDocumentCloseEvent.GetInvocationList()[i])
                            return;
                }

                // Combine returns a new delegate, so the field is reassigned rather than changed
                // in place.
                m_pBeginDocumentCloseEvent = (DocumentBeginCloseEventHandler)(
                    DocumentBeginCloseEventHandler.Combine(m_pBeginDocumentCloseEvent, value));
            }
            remove
            {
                m_pBeginDocumentCloseEvent = (DocumentBeginCloseEventHandler)(
                    DocumentBeginCloseEventHandler.Remove(m_pBeginDocumentCloseEvent, value));
                // Delegate.Remove gives null once the last handler is gone; only then is
                // reactorRelease called, with the same value used on add.
                if (null == m_pBeginDocumentCloseEvent)
                {
                    reactorRelease(2);
                }
            }
        }

        /// <summary>
        /// Invokes the handlers in subscription order. A handler that calls Veto on the shared args
        /// object leaves that flag set for the code that fired the event to read.
        /// </summary>
        internal void FireBeginDocumentClose(DocumentBeginCloseEventArgs e)
        {
            if (null != m_pBeginDocumentCloseEvent)
                m_pBeginDocumentCloseEvent(this, e);
        }

        /// <summary>
        /// Same add-once, release-when-empty pattern as BeginDocumentClose, using 4 for both
        /// reactor calls.
        /// </summary>
        public event EventHandler CloseAborted
        {
            add
            {
                if (null == m_pCloseAbortedEvent)
                {
                    reactorAddRef(4);
                }
                else
                {
                    // Duplicate handlers are rejected here as well, so one remove detaches a
                    // handler however many times it was added.
                    for (int i = 0; i < m_pCloseAbortedEvent.GetInvocationList().Length; ++i)
                        if (value == m_pCloseAbortedEvent.GetInvocationList()[i])
                            return;
                }

                m_pCloseAbortedEvent = (EventHandler)(
                    EventHandler.Combine(m_pCloseAbortedEvent, value));
            }
            remove
            {
                m_pCloseAbortedEvent = (EventHandler)(
                    EventHandler.Remove(m_pCloseAbortedEvent, value));
                // Release happens only when the list becomes empty, with the same 4 used on add.
                if (null == m_pCloseAbortedEvent)
                {
                    reactorRelease(4);
                }
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise it calls each handler with this
        /// Document as sender.
        /// </summary>
        internal void FireCloseAborted(EventArgs e)
        {
            if (null != m_pCloseAbortedEvent)
                m_pCloseAbortedEvent(this, e);
        }

        /// <summary>
        /// Uses 8 for both reactorAddRef and reactorRelease, so this event's subscription is
        /// counted apart from the others.
        /// </summary>
        public event EventHandler CloseWillStart
        {
            add
            {
                if (null == m_pCloseWillStartEvent)
                {
                    reactorAddRef(8);
                }
                else
                {
                    // Stops before Combine when the handler is already in the list.
                    for (int i = 0; i < m_pCloseWillStartEvent.GetInvocationList().Length; ++i)
                        if (value == m_pCloseWillStartEvent.GetInvocationList()[i])
                            return;
                }

                m_pCloseWillStartEvent = (EventHandler)(
                    EventHandler.Combine(m_pCloseWillStartEvent, value));
            }
            remove
            {
                m_pCloseWillStartEvent = (EventHandler)(
                    EventHandler.Remove(m_pCloseWillStartEvent, value));
                // Only the last removal reaches reactorRelease(8); removing one of several
                // handlers does not.
                if (null == m_pCloseWillStartEvent)
                {
                    reactorRelease(8);
                }
            }
        }

        /// <summary>
        /// The null test makes firing safe when nothing is subscribed.
        /// </summary>
        internal void FireCloseWillStart(EventArgs e)
        {
            if (null != m_pCloseWillStartEvent)
                m_pCloseWillStartEvent(this, e);
        }

        /// <summary>
        /// Paired on 16: the first handler calls reactorAddRef(16) and the removal of the last
        /// calls reactorRelease(16).
        /// </summary>
        public event CommandEventHandler CommandCancelled
        {
            add
            {
                if (null == m_pCommandCancelledEvent)
                {
                    reactorAddRef(16);
                }
                else
                {
                    // Handlers already subscribed are not added again.
                    for (int i = 0; i < m_pCommandCancelledEvent.GetInvocationList().Length; ++i)
                        if (value == m_pCommandCancelledEvent.GetInvocationList()[i])
                            return;
                }

                m_pCommandCancelledEvent = (CommandEventHandler)(
                    CommandEventHandler.Combine(m_pCommandCancelledEvent, value));
            }
            remove
            {
                m_pCommandCancelledEvent = (CommandEventHandler)(
                    CommandEventHandler.Remove(m_pCommandCancelledEvent, value));
                // Release is tied to the field becoming null, not to the number of remove calls.
                if (null == m_pCommandCancelledEvent)
                {
                    reactorRelease(16);
                }
            }
        }

        /// <summary>
        /// Handlers receive the CommandEventArgs unchanged; GlobalCommandName is null if the args
        /// came from the public constructor.
        /// </summary>
        internal void FireCommandCancelled(CommandEventArgs e)
        {
            if (null != m_pCommandCancelledEvent)
                m_pCommandCancelledEvent(this, e);
        }

        /// <summary>
        /// Paired on 32 for both reactor calls; for example, two handlers added and then one
        /// removed leaves the reactor reference in place.
        /// </summary>
        public event CommandEventHandler CommandEnded
        {
            add
            {
                if (null == m_pCommandEndedEvent)
                {
                    reactorAddRef(32);
                }
                else
                {
                    // Skips a handler equal to one already in the list.
                    for (int i = 0; i < m_pCommandEndedEvent.GetInvocationList().Length; ++i)
                        if (value == m_pCommandEndedEvent.GetInvocationList()[i])
                            return;
                }

                m_pCommandEndedEvent = (CommandEventHandler)(
                    CommandEventHandler.Combine(m_pCommandEndedEvent, value));
            }
            remove
            {
                m_pCommandEndedEvent = (CommandEventHandler)(
                    CommandEventHandler.Remove(m_pCommandEndedEvent, value));
                // reactorRelease(32) runs only when no CommandEnded handlers remain.
                if (null == m_pCommandEndedEvent)
                {
                    reactorRelease(32);
                }
            }
        }

        /// <summary>
        /// Invokes every CommandEnded handler with this Document as sender, or does nothing if none
        /// exist.
        /// </summary>
        internal void FireCommandEnded(CommandEventArgs e)
        {
            if (null != m_pCommandEndedEvent)
                m_pCommandEndedEvent(this, e);
        }

        /// <summary>
        /// Paired on 64 for both reactor calls.
        /// </summary>
        public event CommandEventHandler CommandFailed
        {
            add
            {
                if (null == m_pCommandFailedEvent)
                {
                    reactorAddRef(64);
                }
                else
                {
                    // Keeps each handler in the list at most once.
                    for (int i = 0; i < m_pCommandFailedEvent.GetInvocationList().Length; ++i)
                        if (value == m_pCommandFailedEvent.GetInvocationList()[i])
                            return;
                }

                m_pCommandFailedEvent = (CommandEventHandler)(
                    CommandEventHandler.Combine(m_pCommandFailedEvent, value));
            }
            remove
            {
                m_pCommandFailedEvent = (CommandEventHandler)(
                    CommandEventHandler.Remove(m_pCommandFailedEvent, value));
                // Release happens only on the change to no handlers.
                if (null == m_pCommandFailedEvent)
                {
                    reactorRelease(64);
                }
            }
        }

        /// <summary>
        /// The null check covers the case with no subscribers.
        /// </summary>
        internal void FireCommandFailed(CommandEventArgs e)
        {
            if (null != m_pCommandFailedEvent)
                m_pCommandFailedEvent(this, e);
        }

        /// <summary>
        /// Paired on 128 for both reactor calls.
        /// </summary>
        public event CommandEventHandler CommandWillStart
        {
            add
            {
                if (null == m_pCommandWillStartEvent)
                {
                    reactorAddRef(128);
                }
                else
                {
                    // A repeated subscription returns here without changing the list.
                    for (int i = 0; i < m_pCommandWillStartEvent.GetInvocationList().Length; ++i)
                        if (value == m_pCommandWillStartEvent.GetInvocationList()[i])
                            return;
                }

                m_pCommandWillStartEvent = (CommandEventHandler)(
                    CommandEventHandler.Combine(m_pCommandWillStartEvent, value));
            }
            remove
            {
                m_pCommandWillStartEvent = (CommandEventHandler)(
                    CommandEventHandler.Remove(m_pCommandWillStartEvent, value));
                // reactorRelease(128) is reached only after the last handler is removed.
                if (null == m_pCommandWillStartEvent)
                {
                    reactorRelease(128);
                }
            }
        }

        /// <summary>
        /// Invokes the handlers in the order they were added.
        /// </summary>
        internal void FireCommandWillStart(CommandEventArgs e)
        {
            if (null != m_pCommandWillStartEvent)
                m_pCommandWillStartEvent(this, e);
        }

        /// <summary>
        /// Paired on 256 for both reactor calls.
        /// </summary>
        public event EventHandler ImpliedSelectionChanged
        {
            add
            {
                if (null == m_pImpliedSelectionChangedEvent)
                {
                    reactorAddRef(256);
                }
                else
                {
                    // Rejects a handler equal to one already subscribed.
                    for (int i = 0; i < m_pImpliedSelectionChangedEvent.GetInvocationList().Length; ++i)
                        if (value == m_pImpliedSelectionChangedEvent.GetInvocationList()[i])
                            return;
                }

                m_pImpliedSelectionChangedEvent = (EventHandler)(
                    EventHandler.Combine(m_pImpliedSelectionChangedEvent, value));
            }
            remove
            {
                m_pImpliedSelectionChangedEvent = (EventHandler)(
                    EventHandler.Remove(m_pImpliedSelectionChangedEvent, value));
                if (null == m_pImpliedSelectionChangedEvent)
                {
                    // Release only when the handler list becomes empty.
                    reactorRelease(256);
                }
            }
        }

        /// <summary>
        /// No-op without subscribers.
        /// </summary>
        internal void FireImpliedSelectionChanged(EventArgs e)
        {
            if (null != m_pImpliedSelectionChangedEvent)
                m_pImpliedSelectionChangedEvent(this, e);
        }

        internal void FireUnknownCommand(UnknownCommandEventArgs e)
        {
            if (null != m_pUnknownCommandEvent)
                m_pUnknownCommandEvent(this, e);
        }

        /// <summary>
        /// Paired on 1024 for both reactor calls.
        /// </summary>
        public event LispWillStartEventHandler LispWillStart
        {
            add
            {
                if (null == m_pLispWillStartEvent)
                {
                    reactorAddRef(1024);
                }
                else
                {
                    // Ignores a handler that is already subscribed.
                    for (int i = 0; i < m_pLispWillStartEvent.GetInvocationList().Length; ++i)
                        if (value == m_pLispWillStartEvent.GetInvocationList()[i])
                            return;
                }

                m_pLispWillStartEvent = (LispWillStartEventHandler)(
                    LispWillStartEventHandler.Combine(m_pLispWillStartEvent, value));
            }
            remove
            {
                m_pLispWillStartEvent = (LispWillStartEventHandler)(
                    LispWillStartEventHandler.Remove(m_pLispWillStartEvent, value));
                if (null == m_pLispWillStartEvent)
                {
                    // reactorRelease(1024) only when no LispWillStart handlers remain.
                    reactorRelease(1024);
                }
            }
        }

        /// <summary>
        /// FirstLine reaches the handlers exactly as it was stored in the args.
        /// </summary>
        internal void FireLispWillStart(LispWillStartEventArgs e)
        {
            if (null != m_pLispWillStartEvent)
                m_pLispWillStartEvent(this, e);
        }

        /// <summary>
        /// Paired on 2048 for both reactor calls.
        /// </summary>
        public event EventHandler LispEnded
        {
            add
            {
                if (null == m_pLispEndedEvent)
                {
                    reactorAddRef(2048);
                }
                else
                {
                    // A duplicate handler leaves the list unchanged.
                    for (int i = 0; i < m_pLispEndedEvent.GetInvocationList().Length; ++i)
                        if (value == m_pLispEndedEvent.GetInvocationList()[i])
                            return;
                }

                m_pLispEndedEvent = (EventHandler)(
                    EventHandler.Combine(m_pLispEndedEvent, value));
            }
            remove
            {
                m_pLispEndedEvent = (EventHandler)(
                    EventHandler.Remove(m_pLispEndedEvent, value));
                if (null == m_pLispEndedEvent)
                {
                    // Release only on the change to no handlers.
                    reactorRelease(2048);
                }
            }
        }

        /// <summary>
        /// Calls the handlers only if at least one is subscribed.
        /// </summary>
        internal void FireLispEnded(EventArgs e)
        {
            if (null != m_pLispEndedEvent)
                m_pLispEndedEvent(this, e);
        }

        /// <summary>
        /// Paired on 4096 for both reactor calls.
        /// </summary>
        public event EventHandler LispCancelled
        {
            add
            {
                if (null == m_pLispCancelledEvent)
                {
                    reactorAddRef(4096);
                }
                else
                {
                    // Subscribing the same handler twice has no effect the second time.
                    for (int i = 0; i < m_pLispCancelledEvent.GetInvocationList().Length; ++i)
                        if (value == m_pLispCancelledEvent.GetInvocationList()[i])
                            return;
                }

                m_pLispCancelledEvent = (EventHandler)(
                    EventHandler.Combine(m_pLispCancelledEvent, value));
            }
            remove
            {
                m_pLispCancelledEvent = (EventHandler)(
                    EventHandler.Remove(m_pLispCancelledEvent, value));
                if (null == m_pLispCancelledEvent)
                {
                    // reactorRelease(4096) only once the list is empty.
                    reactorRelease(4096);
                }
            }
        }

        /// <summary>
        /// No-op when nothing is subscribed.
        /// </summary>
        internal void FireLispCancelled(EventArgs e)
        {
            if (null != m_pLispCancelledEvent)
                m_pLispCancelledEvent(this, e);
        }

        /// <summary>
        /// Paired on 8192 for both reactor calls.
        /// </summary>
        public event EventHandler ViewChanged
        {
            add
            {
                if (null == m_pViewChangedEvent)
                {
                    reactorAddRef(8192);
                }
                else
                {
                    // Returns early for a handler already in the list.
                    for (int i = 0; i < m_pViewChangedEvent.GetInvocationList().Length; ++i)
                        if (value == m_pViewChangedEvent.GetInvocationList()[i])
                            return;
                }

                m_pViewChangedEvent = (EventHandler)(
                    EventHandler.Combine(m_pViewChangedEvent, value));
            }
            remove
            {
                m_pViewChangedEvent = (EventHandler)(
                    EventHandler.Remove(m_pViewChangedEvent, value));
                if (null == m_pViewChangedEvent)
                {
                    // Release only when the last ViewChanged handler is removed.
                    reactorRelease(8192);
                }
            }
        }

        internal void FireViewChanged(EventArgs e)
        {
            // Invokes each handler with this Document as sender and the args passed in.
            if (null != m_pViewChangedEvent)
                m_pViewChangedEvent(this, e);
        }

        public event UnknownCommandEventHandler UnknownCommand
        {
            add
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
            remove
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// The empty body means this override frees no native object when the wrapper releases it.
        /// </summary>
        protected sealed override void DeleteUnmanagedObject()
        {
        }

        public System.Drawing.Bitmap CapturePreviewImage(uint width, uint height)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public static Document FromAcadDocument(object acadDocument)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public void PopDbmod()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void PushDbmod()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public Teigha.DatabaseServices.Database TryGetDatabase()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public HostMgd.Windows.StatusBar StatusBar
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }
    }
}
