/*
 * Presents an in-place text editor as a managed class with no fields, so no call changes what a
 * later call sees and no call order matters. Each method and each property accessor, apart from
 * the empty constructor, logs an error through Logger.Report and then stops. Getters hand back
 * fixed values: false for each bool, and null for Current and LayerColor. Setters and void methods
 * drop their arguments. The nested TextUndoType enum numbers the undo kinds that AddUndoMarker
 * takes.
 */
using Teigha.Runtime;
using Teigha.Geometry;
using HostMgd.ApplicationServices;
using System.Reflection;
using Teigha.DatabaseServices;
using HostMgd.Windows;
using Teigha.Colors;
using System.Runtime.InteropServices;
using HostMgd.Internal.API;

namespace HostMgd.ApplicationServices
{
    public class InplaceTextEditor
    {
        /// <summary>
        /// Internal, so only code in this assembly can create an instance; it sets nothing because
        /// the class has no state to set up.
        /// </summary>
        internal InplaceTextEditor()  {}

        /// <summary>
        /// undoType is dropped and no marker is stored anywhere, so CanUndo still reads false after
        /// any number of calls.
        /// </summary>
        public void AddUndoMarker(TextUndoType undoType)
        {
            // MethodBase.GetCurrentMethod().Name gives the name of the running method, here
            // AddUndoMarker, so each log entry names the member that was called without a
            // hard-coded string.
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public bool Annotative
        {
            // U1 marshals the bool as a single byte, 1 for true and 0 for false, when the accessor
            // is reached across interop; every bool member below uses the same attribute.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Inside an accessor the running method is get_Annotative, and in the setter it is
                // set_Annotative, so the log tells a read from a write.
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // The value is dropped, so reading Annotative right after setting it to true still
                // gives false.
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// pos and parent are never read, so no menu appears, and the void return gives the caller
        /// no sign of that.
        /// </summary>
        public void AttachmentMenus(System.Drawing.Point pos, Window parent)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// CanCopy, CanCut and CanPaste all read false, so a caller that checks them before Copy,
        /// Cut or Paste skips those calls.
        /// </summary>
        public bool CanCopy
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public bool CanCut
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// Unlike the other Can properties this one has a setter, but the getter gives false
        /// whatever was last assigned.
        /// </summary>
        public bool CanExitEditor
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // A caller that sets true to allow leaving the editor sees no change in the getter
                // afterwards.
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public bool CanPaste
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// CanRedo and CanUndo both read false however often Undo, Redo or AddUndoMarker have been
        /// called, since nothing records history.
        /// </summary>
        public bool CanRedo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public bool CanUndo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// The menu methods that take a Point and a Window all follow this shape: both arguments
        /// are ignored and no window is opened.
        /// </summary>
        public void ColumnMenus(System.Drawing.Point pos, Window parent)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// staticColumnCount has no range check and is ignored, so zero, negative and large counts
        /// all behave the same.
        /// </summary>
        public void ColumnsDialog(int staticColumnCount)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void ContextMenus(System.Drawing.Point pos, Window parent)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// The clipboard is not touched; Copy, Cut, Paste and PasteWithoutFormats all return after
        /// logging.
        /// </summary>
        public void Copy()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Static, so it can be read without an instance, and it always returns null; callers must
        /// test the result before calling any instance member on it, such as Copy.
        /// </summary>
        public static InplaceTextEditor Current
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public void Cut()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// The Hightlight spelling here and in RemoveHightlight and HightlightColorDialog is part
        /// of the public member names, so callers must use it as written.
        /// </summary>
        public void DrawHightlight()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// field is never dereferenced, so passing null causes no exception.
        /// </summary>
        public void FieldDialog(Field field)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void FindAndReplaceDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// flags and findStr are ignored, so no match is found and the caller gets no result to
        /// test.
        /// </summary>
        public void FindMatchItem(int flags, string findStr)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Read-only and always false; assigning OpaqueBackground does not change it either, since
        /// that setter keeps nothing.
        /// </summary>
        public bool ForcedOpaqueBackground
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public void HelpDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void HightlightColorDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void ImportTextDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// filename is neither opened nor checked, so a missing file or a null path causes no
        /// exception.
        /// </summary>
        public void InsertFile(string filename)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Static entry point for single-line DBText; text and appendedEntities are left untouched,
        /// and a null or empty array is handled the same as any other.
        /// </summary>
        public static void Invoke(DBText text, ObjectId[] appendedEntities)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// MText overload that takes InplaceTextEditorSettings; the settings object is not read, so
        /// its Flags, Type and SimpleMText have no effect here.
        /// </summary>
        public static void Invoke(MText mtext, InplaceTextEditorSettings settings)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Color is a reference type, so this getter can and does return null; callers must check
        /// before reading members of the result.
        /// </summary>
        public Color LayerColor
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public void LineSpaceMenus(System.Drawing.Point pos, Window parent)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Reads false whatever entity and settings were passed to Invoke, and so does TableCell.
        /// </summary>
        public bool MultiAttribute
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public void NewFeatureWorkShop()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void NumberingMenus(System.Drawing.Point pos, Window parent)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Paired with ForcedOpaqueBackground; both read false, and the setter below leaves them
        /// that way.
        /// </summary>
        public bool OpaqueBackground
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public void OtherSymbol()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void ParagraphDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public bool ParagraphSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// PasteWithoutFormats below behaves the same, so neither inserts clipboard text, formatted
        /// or plain.
        /// </summary>
        public void Paste()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void PasteWithoutFormats()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void Redo()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void RemoveHightlight()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// ReplaceAllMatches and ReplaceCurrentMatch leave the text unchanged for any flags,
        /// findStr and replaceStr, including null or empty strings.
        /// </summary>
        public void ReplaceAllMatches(int flags, string findStr, string replaceStr)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void ReplaceCurrentMatch(int flags, string findStr, string replaceStr)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Reads false, and RulerSupported reads false too; setting true here is dropped.
        /// </summary>
        public bool RulerHidden
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public bool RulerSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// Reads false even when the settings passed to Invoke were assigned SimpleMText = true,
        /// because neither class keeps the value.
        /// </summary>
        public bool SimpleMText
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public void SpellDictinaryDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Turning the speller on has no lasting effect: the setter keeps nothing and the getter
        /// stays false.
        /// </summary>
        public bool SpellerEnabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public void SpellSettingDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void StackPropertyDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void SymbolMenus(System.Drawing.Point pos, Window parent)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public bool TableCell
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// Despite its name this is a bool, not a string; it reads false, so it gives no access to
        /// the edited text.
        /// </summary>
        public bool Text
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public bool ToolbarHidden
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public bool ToolbarOptionHidden
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Undo and Redo leave the text unchanged, matching CanUndo and CanRedo reading false.
        /// </summary>
        public void Undo()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Setting true or false changes nothing later, because AddUndoMarker already stores no
        /// marker either way.
        /// </summary>
        public bool UndoRecordingDisabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public void WipeoutDialog()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Reads false after any assignment, as with the other settable bools here.
        /// </summary>
        public bool Wysiwyg
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Values run without gaps from 1 to 61 with no member for 0, so default(TextUndoType) and
        /// an unset field hold 0, which names no member, and Enum.IsDefined returns false for it.
        /// </summary>
        public enum TextUndoType
        {
            /// <summary>
            /// Numbering starts at 1, so casting an int from 1 to 61 gives a named member; for
            /// example, (TextUndoType)44 is UndoReplaceAll.
            /// </summary>
            UndoTyping = 1,
            UndoBoldOn = 2,
            UndoBoldOff = 3,
            UndoItalicOn = 4,
            UndoItalicOff = 5,
            UndoUnderlineOn = 6,
            UndoUnderlineOff = 7,
            UndoOverlineOn = 8,
            UndoOverlineOff = 9,
            UndoFont = 10,
            UndoHeight = 11,
            UndoColor = 12,
            UndoObliqueAngle = 13,
            UndoWidthScale = 14,
            UndoTrackingFactor = 15,
            UndoLanguage = 16,
            UndoBackspace = 17,
            UndoDelete = 18,
            UndoPaste = 19,
            UndoCut = 20,
            UndoStack = 21,
            UndoUnstack = 22,
            UndoStackProperties = 23,
            UndoFieldInsert = 24,
            UndoFieldConvert = 25,
            UndoFieldUpdate = 26,
            UndoSymbolInsert = 27,
            UndoAutoField = 28,
            UndoAutoStack = 29,
            UndoAutoSymbol = 30,
            UndoAutoDTextEscape = 31,
            UndoAutoMifOrCif = 32,
            UndoAutoDimension = 33,
            UndoAutoDimBreak = 34,
            UndoAutoSpell = 35,
            UndoStyle = 36,
            UndoAttachment = 37,
            UndoChangeCase = 38,
            UndoImportText = 39,
            UndoCombineParagraphs = 40,
            UndoRemoveCharFormatting = 41,
            UndoRemoveParaFormatting = 42,
            UndoRemoveAllFormatting = 43,
            UndoReplaceAll = 44,
            UndoReplace = 45,
            UndoParagraphAttributes = 46,
            UndoSetDefinedWidth = 47,
            UndoSetDefinedHeight = 48,
            UndoCharAttributes = 49,
            UndoWipeout = 50,
            UndoDimensionInsert = 51,
            UndoDimBreakInsert = 52,
            UndoCustomConvert = 53,
            UndoDeleteAndMoveSelection = 54,
            UndoParagraphNumbering = 55,
            UndoCursorAttributes = 56,
            UndoColumns = 57,
            UndoAnnoState = 58,
            UndoDimensionTweak = 59,
            UndoDimensionSymbol = 60,
            /// <summary>
            /// The highest value, 61; a larger int still casts to TextUndoType without error but
            /// matches no member.
            /// </summary>
            UndoDimensionTemplate = 61,
        }
    }
}
