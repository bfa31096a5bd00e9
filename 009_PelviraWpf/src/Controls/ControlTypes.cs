using System;

namespace Pelvira.Wpf.Controls
{
    // Option sets, event arguments and handlers of the controls that their files name and no
    // file defines.

    /// <summary>What an in-place editor does with its text when it closes.</summary>
    public enum InPlaceEditorCloseAction
    {
        None,
        Commit,
        Abort
    }

    /// <summary>Raised before the editor opens; a handler vetoes by clearing CanOpen.</summary>
    public class InPlaceEditorOpeningEventArgs : EventArgs
    {
        public InPlaceEditorOpeningEventArgs(bool canOpen) { CanOpen = canOpen; }
        public bool CanOpen { get; set; }
    }

    /// <summary>Raised before the editor closes; a handler vetoes by clearing CanClose.</summary>
    public class InPlaceEditorClosingEventArgs : EventArgs
    {
        public InPlaceEditorClosingEventArgs(bool canClose) { CanClose = canClose; }
        public bool CanClose { get; set; }
    }

    public delegate void InPlaceEditorOpeningEventHandler(object sender, InPlaceEditorOpeningEventArgs e);
    public delegate void InPlaceEditorClosingEventHandler(object sender, InPlaceEditorClosingEventArgs e);

    /// <summary>The axes along which a slide thumb moves.</summary>
    public enum McSlideThumbDirection
    {
        Horizontal,
        Vertical,
        All
    }

    /// <summary>Glyph of a tree item expander.</summary>
    public enum ExpanderGlyphType
    {
        Default
    }
}
