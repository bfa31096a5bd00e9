// Stand-in for the command flags of another version of the API that 001's command attributes name:
// the flags this API's Pelvira.Runtime.CommandFlags declares keep their value; those it lacks
// (Undoable, UndoAuto, NoUndoMarker, TestCommand, NoBlockEditor, NoActionRecording, InModal,
// InPaperSpace) set no bit here.

namespace SymbolsTests
{
    using F = Pelvira.Runtime.CommandFlags;

    static class CommandFlags
    {
        public const F Modal = F.Modal, Transparent = F.Transparent, UsePickSet = F.UsePickSet, Redraw = F.Redraw,
            Session = F.Session, Interruptible = F.Interruptible, NoHistory = F.NoHistory, NoPrefix = F.NoPrefix, NoCheck = F.NoCheck;
        public const F Undoable = 0, UndoAuto = 0, NoUndoMarker = 0, TestCommand = 0, NoBlockEditor = 0,
            NoActionRecording = 0, InModal = 0, InPaperSpace = 0;
    }
}
