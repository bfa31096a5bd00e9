/*
 * Holds the application's static events and the internal Fire* methods that raise them, each with
 * a null sender. Two sets of overloads feed the same events. The managed overloads take
 * McDocument, McObjectId or string. The native overloads take raw pointers from the engine and
 * wrap them in the event argument types. The mcsWorkID* object overloads convert to McObjectId and
 * call the managed overloads, so both paths build the same ObjectEventArgs. Handlers run
 * synchronously inside the Fire* call, so an exception thrown by a handler reaches the caller of
 * Fire*.
 */
using System;
using Pelvira.DatabaseServices;

namespace Pelvira.AplicationServices
{
    /// <summary>
    /// Events of the application: documents, commands, objects of the documents and selection.
    /// The native engine's notifications (Module1.On*) and the managed object manager both raise
    /// them through the Fire* methods.
    /// </summary>
    public static class GlobalEvents
    {
        /// <summary>
        /// Both FireDocumentOpened overloads raise this. With the managed overload, the args are
        /// built from a null native pointer and carry the McDocument in m_doc.
        /// </summary>
        public static event EventHandler<DocumentEventArgs> DocumentOpened;
        public static event EventHandler<DocumentEventArgs> ActivateDocument;
        public static event EventHandler<DocumentEventArgs> ActivateSheet;
        public static event EventHandler<DocumentEventArgs> DeactivateDocument;
        public static event EventHandler<DocumentEventArgs> CloseDocument;
        public static event EventHandler<DocumentEventArgs> SaveDocument;
        public static event EventHandler<DocumentEventArgs> DocumentSaved;
        /// <summary>
        /// Carries only the closed document's path as a string, since FireDocumentClosed receives
        /// no document pointer.
        /// </summary>
        public static event EventHandler<StringEventArgs> DocumentClosed;
        public static event EventHandler<StringEventArgs> CommandStart;
        public static event EventHandler<StringEventArgs> CommandEnded;
        /// <summary>
        /// Raised by FireResolvePath with the native string value it is given.
        /// </summary>
        public static event EventHandler<StringEventArgs> ResolvePath;
        public static event EventHandler<ObjectEventArgs> ObjectAppended;
        public static event EventHandler<ObjectEventArgs> ObjectChanged;
        public static event EventHandler<ObjectEventArgs> ObjectErased;
        public static event EventHandler<ObjectEventArgs> PreselectObject;
        /// <summary>
        /// The parameterless FireSelectionChanged raises this with args built from a null id array
        /// rather than from the engine's selection.
        /// </summary>
        public static event EventHandler<SelChangedEventArgs> SelectionChanged;
        public static event EventHandler<ParamEventArgs> ParamChanged;
        /// <summary>
        /// Raised by FireUpdateAll, whose args are built from a null session-info pointer.
        /// </summary>
        public static event EventHandler<ChangesEventsArgs> ChangesCompleted;
        public static event EventHandler<CustomEventEventArgs> CustomEvent;
        public static event EventHandler<IsolationStateChangedEventArgs> IsolationStateChanged;
        public static event EventHandler<EditObjectArgs> EditObject;
        public static event EventHandler<EditObjectsArgs> EditObjects;
        public static event EventHandler<SolidBodyFeatureIsBuiltArgs> SolidBodyFeatureIsBuilt;
        public static event EventHandler Undo;
        public static event EventHandler Redo;
        public static event EventHandler Regenerate;
        public static event EventHandler BlockOpCompleted;

        /// <summary>
        /// Managed documents have no native pointer, so the args are made from a null IMcDocument*
        /// and then given the McDocument through m_doc.
        /// </summary>
        private static unsafe DocumentEventArgs DocArgs(McDocument doc)
        {
            var args = new DocumentEventArgs((IMcDocument*)null);
            args.m_doc = doc;
            return args;
        }

        private static unsafe StringEventArgs StrArgs(string s)
        {
            // A null string is replaced by the empty string, so fixed always has a string to pin.
            // The pointer is valid only inside the fixed statement, which is why the args are
            // constructed there.
            fixed (char* p = s ?? string.Empty)
                return new StringEventArgs(p);
        }

        /// <summary>
        /// Each Fire* invokes through ?., which reads the delegate once. With no subscribers, or
        /// when the last one unsubscribes meanwhile, the call does nothing instead of throwing.
        /// </summary>
        internal static void FireDocumentOpened(McDocument doc) { DocumentOpened?.Invoke(null, DocArgs(doc)); }
        internal static void FireActivateDocument(McDocument doc) { ActivateDocument?.Invoke(null, DocArgs(doc)); }
        internal static void FireDeactivateDocument(McDocument doc) { DeactivateDocument?.Invoke(null, DocArgs(doc)); }
        internal static void FireCloseDocument(McDocument doc) { CloseDocument?.Invoke(null, DocArgs(doc)); }
        internal static void FireCommandStart(string name) { CommandStart?.Invoke(null, StrArgs(name)); }
        internal static void FireCommandEnded(string name) { CommandEnded?.Invoke(null, StrArgs(name)); }
        /// <summary>
        /// A new ObjectEventArgs is made per event with only m_id set; the mcsWorkID* overloads
        /// below funnel into these three.
        /// </summary>
        internal static void FireObjectAppended(McObjectId id) { ObjectAppended?.Invoke(null, new ObjectEventArgs { m_id = id }); }
        internal static void FireObjectChanged(McObjectId id) { ObjectChanged?.Invoke(null, new ObjectEventArgs { m_id = id }); }
        internal static void FireObjectErased(McObjectId id) { ObjectErased?.Invoke(null, new ObjectEventArgs { m_id = id }); }
        internal static unsafe void FireSelectionChanged() { SelectionChanged?.Invoke(null, new SelChangedEventArgs((mcsWorkIDArray*)null)); }
        internal static unsafe void FireUpdateAll() { ChangesCompleted?.Invoke(null, new ChangesEventsArgs((McSessionObjectInfo*)null)); }

        // Notifications of the native engine.
        internal static unsafe void FireDocumentOpened(IMcDocument* doc) { DocumentOpened?.Invoke(null, new DocumentEventArgs(doc)); }
        internal static unsafe void FireCloseDocument(IMcDocument* doc) { CloseDocument?.Invoke(null, new DocumentEventArgs(doc)); }
        internal static unsafe void FireActivateDocument(IMcDocument* doc) { ActivateDocument?.Invoke(null, new DocumentEventArgs(doc)); }
        internal static unsafe void FireActivateSheet(IMcDocument* doc) { ActivateSheet?.Invoke(null, new DocumentEventArgs(doc)); }
        internal static unsafe void FireDeactivateDocument(IMcDocument* doc) { DeactivateDocument?.Invoke(null, new DocumentEventArgs(doc)); }
        /// <summary>
        /// SaveDocument and DocumentSaved share the same argument shape, the native document plus a
        /// native path.
        /// </summary>
        internal static unsafe void FireSaveDocument(IMcDocument* doc, char* path) { SaveDocument?.Invoke(null, new DocumentEventArgs(doc, path)); }
        internal static unsafe void FireDocumentSaved(IMcDocument* doc, char* path) { DocumentSaved?.Invoke(null, new DocumentEventArgs(doc, path)); }
        internal static unsafe void FireDocumentClosed(char* path) { DocumentClosed?.Invoke(null, new StringEventArgs(path)); }
        internal static unsafe void FireCommandStart(char* name) { CommandStart?.Invoke(null, new StringEventArgs(name)); }
        internal static unsafe void FireCommandEnded(char* name) { CommandEnded?.Invoke(null, new StringEventArgs(name)); }
        /// <summary>
        /// The McsStringW pointer is handed to StringEventArgs as a char pointer.
        /// </summary>
        internal static unsafe void FireResolvePath(McsStringW* value) { ResolvePath?.Invoke(null, new StringEventArgs((char*)value)); }
        /// <summary>
        /// There is no managed FirePreselectObject, so this overload builds its ObjectEventArgs
        /// directly.
        /// </summary>
        internal static unsafe void FirePreselectObject(mcsWorkID* id) { PreselectObject?.Invoke(null, new ObjectEventArgs { m_id = new McObjectId(id) }); }
        internal static unsafe void FireSelectionChanged(mcsWorkIDArray* ids) { SelectionChanged?.Invoke(null, new SelChangedEventArgs(ids)); }
        /// <summary>
        /// Wrapping the engine id in McObjectId and calling the managed overload keeps a single
        /// place that builds the args for each of these events.
        /// </summary>
        internal static unsafe void FireObjectAppended(mcsWorkID* id) { FireObjectAppended(new McObjectId(id)); }
        internal static unsafe void FireObjectChanged(mcsWorkID* id) { FireObjectChanged(new McObjectId(id)); }
        internal static unsafe void FireObjectErased(mcsWorkID* id) { FireObjectErased(new McObjectId(id)); }
        internal static unsafe void FireParamChanged(IMcDocument* doc, McParamId* id, MCSVariant* value) { ParamChanged?.Invoke(null, new ParamEventArgs(doc, id, value)); }
        internal static unsafe void FireSolidBodyFeatureIsBuilt(mcsWorkID* host, mcsWorkID* sub, _GUID* feature, int index)
        {
            // The native _GUID is reinterpreted as System.Guid; both are 16 bytes with the same
            // field layout, so the dereference copies the feature id unchanged.
            SolidBodyFeatureIsBuilt?.Invoke(null, new SolidBodyFeatureIsBuiltArgs { m_idHS = new McObjectId(host), m_idSubSolid = new McObjectId(sub), m_idMdFtr = *(Guid*)feature, m_idxFtr = index });
        }
        internal static void FireCustomEvent(CustomEventEventArgs.CustomEventEnum e) { CustomEvent?.Invoke(null, new CustomEventEventArgs(e)); }
        /// <summary>
        /// The caller's own args object is passed on, so changes that handlers make to it are
        /// visible to the caller afterwards.
        /// </summary>
        internal static void FireEditObjects(EditObjectsArgs args) { EditObjects?.Invoke(null, args); }
        /// <summary>
        /// Regenerate, Undo and Redo carry no data, so they pass EventArgs.Empty.
        /// </summary>
        internal static void FireRegenerate() { Regenerate?.Invoke(null, EventArgs.Empty); }
        internal static void FireUndo() { Undo?.Invoke(null, EventArgs.Empty); }
        internal static void FireRedo() { Redo?.Invoke(null, EventArgs.Empty); }
    }
}
