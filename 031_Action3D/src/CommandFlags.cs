using F = Pelvira.Runtime.CommandFlags;

namespace Action3D
{
    /// <summary>
    /// The command flags these files name, as values of the API's Pelvira.Runtime.CommandFlags. The
    /// files were written for an API whose flags also held NoMultiple, NoUndoMarker, Undoable …;
    /// the API this plug-in builds on does not know them, so they set no bit.
    /// </summary>
    static class CommandFlags
    {
        public const F Modal = F.Modal, UsePickSet = F.UsePickSet, Redraw = F.Redraw, NoTileMode = F.NoTileMode,
            NoPaperSpace = F.NoPaperSpace, Session = F.Session, NoHistory = F.NoHistory, NoPrefix = F.NoPrefix, NoCheck = F.NoCheck;
        public const F InteractionUnallowed = 0, NoActionRecording = 0, NoBlockEditor = 0, NoCheckout = 0, NoInternalLock = 0,
            NoMultiple = 0, NoPerspective = 0, NoTablet = 0, NoUndoMarker = 0, PickFirstModal = 0, TransparentCmd = 0, Undoable = 0;
    }
}
