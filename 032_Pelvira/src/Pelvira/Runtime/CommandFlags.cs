namespace Pelvira.Runtime
{
    using System;

    /// <summary>
    /// Specifies flags for configuring command registration.
    /// </summary>
    [Flags]
    public enum CommandFlags : uint
    {
#pragma warning disable CS1591
        /// <summary>
        /// Modal is zero and sets no bit, so HasFlag(Modal) is true for every value.
        /// </summary>
        Modal = 0x0,
        /// <summary>
        /// This command does not change objects in the model space, and so can be called while other commands are in progress.
        /// </summary>
        Transparent = 0x0001,
        /// <summary>
        /// Accept a pick set (selection) in place of the first "Select objects" prompt.
        /// </summary>
        UsePickSet = 0x0002,
        /// <summary>
        /// Redraw view before prompting for any input.
        /// </summary>
        Redraw = 0x0004,
        /// <summary>
        /// This command will not be available when Tile Mode is 0 (off).
        /// </summary>
        NoTileMode = 0x0020,
        /// <summary>
        /// This command will not be available when Paperspace is active.
        /// </summary>
        NoPaperSpace = 0x0040,
        /// <summary>
        /// Command Unknown
        /// </summary>
        Undefined = 0x0200,
        /// <summary>
        /// Command In Progress
        /// </summary>
        InProgress = 0x0400,
        /// <summary>
        /// The uint base lets Platform use the top bit 0x80000000, which int could not hold as a
        /// positive value.
        /// </summary>
        Session = 0x200000,
        Properties = 0x400000,
        Interruptible = 0x400000,
        /// <summary>
        /// Command has no undo information. Cannot be undone.
        /// </summary>
        NoHistory = 0x800000,
        /// <summary>
        /// Declared out of bit order: 0x100000 sits below Session's 0x200000.
        /// </summary>
        NoPrefix = 0x100000,
        Debug = 0x1000000,
        NoCheck = 0x2000000,
        IsolateAll = 0x4000000,
        /// <summary>
        /// This command has registered platform specific behavior.
        /// </summary>
        Platform = 0x80000000,
        // Names the plug-ins write. Spellings of a flag above take its value; the uint holds too few
        // free bits for one each, so names that go together share one. 041's value where its bit is free.
        None = 0x0,
        UsePickset = UsePickSet, PickFirstModal = UsePickSet, RedrawView = Redraw,
        TransparentCmd = Transparent, TransparentCommand = Transparent, NoPrintSpace = NoPaperSpace,
        NoPerspective = 0x0008,
        NoMultiple = 0x0010,
        Test = 0x0080, TestCommand = 0x0080,
        NoUndoMarker = 0x0100,
        NoBlockEditor = 0x0800,
        NoActionRecording = 0x1000, NoActions = 0x1000,
        Undoable = 0x2000, UndoAuto = 0x2000,
        DocExclusiveLock = 0x4000, LockDocument = 0x4000,
        Multiple = 0x8000,
        InPaperSpace = 0x10000,
        NoInternalLock = 0x20000,
        Model = 0x40000,
        RegeneratePipeline = 0x80000,
        InModal = 0x8000000, InProcess = 0x8000000, InCopy = 0x8000000, InternalNonPosted = 0x8000000,
        MapCommand = 0x10000000, Embed = 0x10000000, AddSubregions = 0x10000000,
        NoCopy = 0x20000000, NoMultiDoc = 0x20000000, NoRedirect = 0x20000000,
        InteractionUnallowed = 0x40000000, NoCheckout = 0x40000000, NoTablet = 0x40000000
#pragma warning restore CS1591
    }
}
