using System;

namespace Pelvira.DataServices
{
    /// <summary>
    /// 0x0010 is unused; ModalRecord jumps to 0x0020.
    /// </summary>
    [Flags]
    public enum NotebookReturnType
    {
        TextWithoutNumbers = 0x0001,
        Text = 0x0002,
        AcadFormattedText = 0x0004,
        RtfText = 0x0008,
        ModalRecord = 0x0020
        // The note's text and its tables (NotebookTool returns both by default).
        , NoteText = 0x0040, NoteTables = 0x0080
    }
}
