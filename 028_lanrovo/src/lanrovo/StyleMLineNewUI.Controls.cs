/*
 * A Windows Forms dialog keeps its child controls and components in private fields, and each one
 * is reached through an internal virtual property. For the controls whose events the form handles,
 * the setter moves the event subscriptions whenever the instance is replaced. It first detaches
 * the form's handlers from the control stored before, then stores the new instance, then attaches
 * the same handlers to it. This keeps exactly one subscription per event on the current control
 * and none on a control that was swapped out. Controls with no events handled here, such as the
 * labels, group boxes, picture boxes, tooltip and image list, are stored without any wiring.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Teigha.DatabaseServices;
using static lanrovo.StyleMLine;

namespace lanrovo;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
internal partial class StyleMLineNewUI : global::System.Windows.Forms.Form
{
    /// <summary>
    /// Backing field for the grid. Only the DataGridView1 setter should write it, because assigning
    /// the field directly skips moving the five event subscriptions. The handlers would then stay
    /// on whichever grid was stored before.
    /// </summary>
    private global::System.Windows.Forms.DataGridView _DataGridView1;

    /// <summary>
    /// Reading returns the stored grid. Assigning moves the Click, DoubleClick, RowsAdded,
    /// CellValueChanged and CurrentCellChanged handlers from the previous grid to the new one. The
    /// property is virtual, so a derived form that overrides it without calling this setter would
    /// leave those handlers unmoved.
    /// </summary>
    internal virtual global::System.Windows.Forms.DataGridView DataGridView1
    {
        // DebuggerNonUserCode makes the debugger step over these accessors, so stepping into a
        // control access lands in the calling code rather than here.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            // The getter takes no lock. A read during a concurrent assignment sees either the old
            // or the new grid reference, since reference reads are atomic.
            return _DataGridView1;
        }

        // Synchronized locks on this form instance for the whole setter. Two threads assigning the
        // grid at once therefore cannot interleave their remove and add steps.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Each local is a fresh delegate, yet removal below still works. Delegates compare
            // equal when they point at the same method on the same target, which matches what an
            // earlier assignment subscribed.
            EventHandler clickHandler = DataGridView1_Click;
            EventHandler doubleClickHandler = DataGridView1_DoubleClick;
            DataGridViewRowsAddedEventHandler rowsAddedHandler = DataGridView1_RowsAdded;
            DataGridViewCellEventHandler cellValueChangedHandler = DataGridView1_CellValueChanged;
            EventHandler currentCellChangedHandler = DataGridView1_CurrentCellChanged;
            // Snapshot of the grid stored before this assignment. Its handlers are detached first,
            // otherwise the old grid would keep calling into the form after being replaced.
            global::System.Windows.Forms.DataGridView dataGridView = _DataGridView1;
            // On the first assignment the field is still null, so there is nothing to detach and
            // only the second half runs.
            if (dataGridView is not null)
                    {
                // Removing a handler that is not subscribed does nothing, so these five lines are
                // harmless even if a subscription was never made.
                dataGridView.Click -= clickHandler;
                dataGridView.DoubleClick -= doubleClickHandler;
                dataGridView.RowsAdded -= rowsAddedHandler;
                dataGridView.CellValueChanged -= cellValueChangedHandler;
                dataGridView.CurrentCellChanged -= currentCellChangedHandler;
            }

            // Assigning the same grid twice detaches and then reattaches all five handlers. Each
            // event ends with exactly one subscription, not two.
            _DataGridView1 = value;
            // The field is re-read into the same local, so the attach block works on whatever was
            // just stored.
            dataGridView = _DataGridView1;
            // Assigning null stops here. The form is left with no grid, and every grid handler is
            // detached from the old one.
            if (dataGridView is not null)
            {
                // These five additions mirror the five removals above. An event added here without
                // a matching removal would stack another subscription each time the same grid is
                // reassigned, and its handler would then run once per stacked copy.
                dataGridView.Click += clickHandler;
                dataGridView.DoubleClick += doubleClickHandler;
                dataGridView.RowsAdded += rowsAddedHandler;
                dataGridView.CellValueChanged += cellValueChangedHandler;
                dataGridView.CurrentCellChanged += currentCellChangedHandler;
            }
        }
    }

    /// <summary>
    /// Stored without any event wiring; assigning only replaces the reference.
    /// </summary>
    private global::System.Windows.Forms.ToolTip _ToolTip1;

    /// <summary>
    /// The setter here only stores the tooltip. No tooltip events are subscribed, so nothing has to
    /// move between instances.
    /// </summary>
    internal virtual global::System.Windows.Forms.ToolTip ToolTip1
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _ToolTip1;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Even plain setters keep the Synchronized lock, so writes to any of these properties
            // serialize on the same form instance.
            _ToolTip1 = value;
        }
    }

    /// <summary>
    /// Label field with no handlers; the property below only stores and returns it.
    /// </summary>
    private global::System.Windows.Forms.Label _labButt;

    internal virtual global::System.Windows.Forms.Label labButt
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labButt;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labButt = value;
        }
    }

    /// <summary>
    /// The two picture boxes are stored like the labels, with no events attached.
    /// </summary>
    private global::System.Windows.Forms.PictureBox _PicColorLine;

    internal virtual global::System.Windows.Forms.PictureBox PicColorLine
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _PicColorLine;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _PicColorLine = value;
        }
    }

    private global::System.Windows.Forms.PictureBox _PicColorFill;

    internal virtual global::System.Windows.Forms.PictureBox PicColorFill
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _PicColorFill;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _PicColorFill = value;
        }
    }

    /// <summary>
    /// Button field whose property follows the grid pattern with a single Click handler: detach
    /// from the old button, store, attach to the new one.
    /// </summary>
    private global::System.Windows.Forms.Button _btTypeLine;

    internal virtual global::System.Windows.Forms.Button btTypeLine
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _btTypeLine;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // btTypeLine_Click is wrapped in a delegate once per assignment, and that delegate is
            // used for both the removal and the addition.
            EventHandler handler = btTypeLine_Click;
            global::System.Windows.Forms.Button button = _btTypeLine;
            if (button is not null)
            {
                button.Click -= handler;
            }

            // Replacing btTypeLine with null leaves btTypeLine_Click attached nowhere, so clicks
            // on the former button no longer reach the form.
            _btTypeLine = value;
            button = _btTypeLine;
            if (button is not null)
            {
                button.Click += handler;
            }
        }
    }

    /// <summary>
    /// Check box whose single Click handler is moved the same way as the buttons' handlers.
    /// </summary>
    private global::System.Windows.Forms.CheckBox _cbDisplayButt;

    internal virtual global::System.Windows.Forms.CheckBox cbDisplayButt
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbDisplayButt;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Click is the subscribed event, not CheckedChanged. Setting Checked from code does
            // not raise Click, so cbDisplayButt_Click runs on user clicks or the space key but not
            // on programmatic check changes.
            EventHandler handler = cbDisplayButt_Click;
            global::System.Windows.Forms.CheckBox cbox = _cbDisplayButt;
            if (cbox is not null)
            {
                cbox.Click -= handler;
            }

            _cbDisplayButt = value;
            cbox = _cbDisplayButt;
            if (cbox is not null)
            {
                cbox.Click += handler;
            }
        }
    }

    /// <summary>
    /// Button field; the setter below wires btRepealNew_Click to its Click event.
    /// </summary>
    private global::System.Windows.Forms.Button _btRepealNew;

    internal virtual global::System.Windows.Forms.Button btRepealNew
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _btRepealNew;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Same single-handler swap as btTypeLine, with btRepealNew_Click as the handler.
            EventHandler handler = btRepealNew_Click;
            global::System.Windows.Forms.Button button = _btRepealNew;
            if (button is not null)
            {
                button.Click -= handler;
            }

            _btRepealNew = value;
            button = _btRepealNew;
            if (button is not null)
            {
                button.Click += handler;
            }
        }
    }

    private global::System.Windows.Forms.Label _labTypeLine;

    internal virtual global::System.Windows.Forms.Label labTypeLine
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labTypeLine;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labTypeLine = value;
        }
    }

    /// <summary>
    /// Backing field for a combo box with two handlers to move together: DrawItem and
    /// SelectedIndexChanged.
    /// </summary>
    private global::System.Windows.Forms.ComboBox _cbColorLine;

    internal virtual global::System.Windows.Forms.ComboBox cbColorLine
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbColorLine;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // DrawItem is raised only when the combo box's DrawMode is an owner-draw mode. With
            // the default Normal mode, cbColorLine_DrawItem stays subscribed but never runs.
            DrawItemEventHandler drawItemHandler = cbColorLine_DrawItem;
            // SelectedIndexChanged fires both for user picks and when SelectedIndex is set from
            // code, so cbColorLine_SelectedIndexChanged also runs during programmatic selection.
            EventHandler selectedIndexChangedHandler = cbColorLine_SelectedIndexChanged;
            global::System.Windows.Forms.ComboBox cbox = _cbColorLine;
            if (cbox is not null)
            {
                cbox.DrawItem -= drawItemHandler;
                cbox.SelectedIndexChanged -= selectedIndexChangedHandler;
            }

            // Both handlers were removed from the old box before this store, so afterwards the old
            // box raises nothing into the form.
            _cbColorLine = value;
            cbox = _cbColorLine;
            if (cbox is not null)
            {
                cbox.DrawItem += drawItemHandler;
                cbox.SelectedIndexChanged += selectedIndexChangedHandler;
            }
        }
    }

    private global::System.Windows.Forms.Label _labColorFill;

    internal virtual global::System.Windows.Forms.Label labColorFill
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labColorFill;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labColorFill = value;
        }
    }

    /// <summary>
    /// Label stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labColor;

    internal virtual global::System.Windows.Forms.Label labColor
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labColor;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labColor = value;
        }
    }

    /// <summary>
    /// Label stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labCount;

    internal virtual global::System.Windows.Forms.Label labCount
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labCount;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labCount = value;
        }
    }

    /// <summary>
    /// Text box field with three subscriptions, GotFocus, KeyPress and TextChanged, which the
    /// setter detaches and reattaches as a group.
    /// </summary>
    private global::System.Windows.Forms.TextBox _tbRemoval;

    internal virtual global::System.Windows.Forms.TextBox tbRemoval
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _tbRemoval;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler gotFocusHandler = tbRemoval_GotFocus;
            // KeyPress is raised for a character key before the text changes. A handler that sets
            // Handled drops the character, and TextChanged then does not fire for it.
            KeyPressEventHandler keyPressHandler = tbRemoval_KeyPress;
            // TextChanged fires for every change to Text, including assignments from code.
            // tbRemoval_TextChanged therefore also runs when the form fills the box itself.
            EventHandler textChangedHandler = tbRemoval_TextChanged;
            global::System.Windows.Forms.TextBox textBox = _tbRemoval;
            if (textBox is not null)
            {
                textBox.GotFocus -= gotFocusHandler;
                textBox.KeyPress -= keyPressHandler;
                textBox.TextChanged -= textChangedHandler;
            }

            _tbRemoval = value;
            textBox = _tbRemoval;
            if (textBox is not null)
            {
                textBox.GotFocus += gotFocusHandler;
                textBox.KeyPress += keyPressHandler;
                textBox.TextChanged += textChangedHandler;
            }
        }
    }

    /// <summary>
    /// Button field; its setter moves btOKNew_Click between instances like the other buttons.
    /// </summary>
    private global::System.Windows.Forms.Button _btOKNew;

    internal virtual global::System.Windows.Forms.Button btOKNew
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _btOKNew;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler handler = btOKNew_Click;
            global::System.Windows.Forms.Button button = _btOKNew;
            if (button is not null)
            {
                button.Click -= handler;
            }

            _btOKNew = value;
            button = _btOKNew;
            if (button is not null)
            {
                button.Click += handler;
            }
        }
    }

    /// <summary>
    /// Label stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labRemoval2;

    internal virtual global::System.Windows.Forms.Label labRemoval2
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labRemoval2;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labRemoval2 = value;
        }
    }

    /// <summary>
    /// Button field; the setter moves btMove_Click between instances with the same detach, store,
    /// attach order.
    /// </summary>
    private global::System.Windows.Forms.Button _btMove;

    internal virtual global::System.Windows.Forms.Button btMove
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _btMove;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler handler = btMove_Click;
            global::System.Windows.Forms.Button button = _btMove;
            if (button is not null)
            {
                button.Click -= handler;
            }

            _btMove = value;
            button = _btMove;
            if (button is not null)
            {
                button.Click += handler;
            }
        }
    }

    /// <summary>
    /// Button field; the setter moves btAdd_Click between instances with the same detach, store,
    /// attach order.
    /// </summary>
    private global::System.Windows.Forms.Button _btAdd;

    internal virtual global::System.Windows.Forms.Button btAdd
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _btAdd;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler handler = btAdd_Click;
            global::System.Windows.Forms.Button button = _btAdd;
            if (button is not null)
            {
                button.Click -= handler;
            }

            _btAdd = value;
            button = _btAdd;
            if (button is not null)
            {
                button.Click += handler;
            }
        }
    }

    /// <summary>
    /// Label stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labPiece;

    internal virtual global::System.Windows.Forms.Label labPiece
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labPiece;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labPiece = value;
        }
    }

    /// <summary>
    /// Button field held as plain storage; its property subscribes no handler.
    /// </summary>
    private global::System.Windows.Forms.Button _btReferenceNew;

    internal virtual global::System.Windows.Forms.Button btReferenceNew
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _btReferenceNew;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Only the field is replaced. Nothing is detached from the previous instance because
            // this property attached nothing to it.
            _btReferenceNew = value;
        }
    }

    /// <summary>
    /// cbEndingOutwardArc, cbEndingPiece, cbEndingInnerAtcs, cbBeginInnerAtcs, cbBeginOutwardArc
    /// and cbBeginPiece each wire one Click handler named after the box. Each swaps it with the
    /// same detach, store, attach order.
    /// </summary>
    private global::System.Windows.Forms.CheckBox _cbEndingOutwardArc;

    internal virtual global::System.Windows.Forms.CheckBox cbEndingOutwardArc
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbEndingOutwardArc;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // As with cbDisplayButt, changing Checked from code does not raise Click, so this
            // handler sees only user clicks.
            EventHandler handler = cbEndingOutwardArc_Click;
            global::System.Windows.Forms.CheckBox cbox = _cbEndingOutwardArc;
            if (cbox is not null)
            {
                cbox.Click -= handler;
            }

            _cbEndingOutwardArc = value;
            cbox = _cbEndingOutwardArc;
            if (cbox is not null)
            {
                cbox.Click += handler;
            }
        }
    }

    /// <summary>
    /// Label stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labOutwardArc;

    internal virtual global::System.Windows.Forms.Label labOutwardArc
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labOutwardArc;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labOutwardArc = value;
        }
    }

    /// <summary>
    /// The group boxes gbElements, gbButt, gbFilling and gbButtEnd are stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.GroupBox _gbElements;

    internal virtual global::System.Windows.Forms.GroupBox gbElements
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _gbElements;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _gbElements = value;
        }
    }

    /// <summary>
    /// Label stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labSelectLine;

    internal virtual global::System.Windows.Forms.Label labSelectLine
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labSelectLine;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labSelectLine = value;
        }
    }

    private global::System.Windows.Forms.CheckBox _cbEndingPiece;

    internal virtual global::System.Windows.Forms.CheckBox cbEndingPiece
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbEndingPiece;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // The handler is bound to this form, so removing it from the old box only affects this
            // form's subscription on that box.
            EventHandler handler = cbEndingPiece_Click;
            global::System.Windows.Forms.CheckBox cbox = _cbEndingPiece;
            if (cbox is not null)
            {
                cbox.Click -= handler;
            }

            _cbEndingPiece = value;
            cbox = _cbEndingPiece;
            if (cbox is not null)
            {
                cbox.Click += handler;
            }
        }
    }

    private global::System.Windows.Forms.GroupBox _gbButt;

    internal virtual global::System.Windows.Forms.GroupBox gbButt
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _gbButt;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _gbButt = value;
        }
    }

    private global::System.Windows.Forms.CheckBox _cbEndingInnerAtcs;

    internal virtual global::System.Windows.Forms.CheckBox cbEndingInnerAtcs
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbEndingInnerAtcs;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler handler = cbEndingInnerAtcs_Click;
            global::System.Windows.Forms.CheckBox cbox = _cbEndingInnerAtcs;
            if (cbox is not null)
            {
                cbox.Click -= handler;
            }

            _cbEndingInnerAtcs = value;
            cbox = _cbEndingInnerAtcs;
            if (cbox is not null)
            {
                cbox.Click += handler;
            }
        }
    }

    private global::System.Windows.Forms.CheckBox _cbBeginInnerAtcs;

    internal virtual global::System.Windows.Forms.CheckBox cbBeginInnerAtcs
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbBeginInnerAtcs;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler handler = cbBeginInnerAtcs_Click;
            global::System.Windows.Forms.CheckBox cbox = _cbBeginInnerAtcs;
            if (cbox is not null)
            {
                cbox.Click -= handler;
            }

            _cbBeginInnerAtcs = value;
            cbox = _cbBeginInnerAtcs;
            if (cbox is not null)
            {
                cbox.Click += handler;
            }
        }
    }

    /// <summary>
    /// Label stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labDescr;

    internal virtual global::System.Windows.Forms.Label labDescr
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labDescr;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labDescr = value;
        }
    }

    private global::System.Windows.Forms.GroupBox _gbFilling;

    internal virtual global::System.Windows.Forms.GroupBox gbFilling
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _gbFilling;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _gbFilling = value;
        }
    }

    /// <summary>
    /// cbColorFill repeats the cbColorLine wiring with its own DrawItem and SelectedIndexChanged
    /// handlers; the two boxes share no handler.
    /// </summary>
    private global::System.Windows.Forms.ComboBox _cbColorFill;

    internal virtual global::System.Windows.Forms.ComboBox cbColorFill
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbColorFill;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // As with cbColorLine, cbColorFill_DrawItem only runs if the box uses an owner-draw
            // DrawMode.
            DrawItemEventHandler drawItemHandler = cbColorFill_DrawItem;
            EventHandler selectedIndexChangedHandler = cbColorFill_SelectedIndexChanged;
            global::System.Windows.Forms.ComboBox cbox = _cbColorFill;
            if (cbox is not null)
            {
                cbox.DrawItem -= drawItemHandler;
                cbox.SelectedIndexChanged -= selectedIndexChangedHandler;
            }

            _cbColorFill = value;
            cbox = _cbColorFill;
            if (cbox is not null)
            {
                cbox.DrawItem += drawItemHandler;
                cbox.SelectedIndexChanged += selectedIndexChangedHandler;
            }
        }
    }

    /// <summary>
    /// tbDescr wires GotFocus, KeyPress and LostFocus but not TextChanged. Its edits reach the form
    /// through key presses and focus changes, not through every text change.
    /// </summary>
    private global::System.Windows.Forms.TextBox _tbDescr;

    internal virtual global::System.Windows.Forms.TextBox tbDescr
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _tbDescr;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler gotFocusHandler = tbDescr_GotFocus;
            KeyPressEventHandler keyPressHandler = tbDescr_KeyPress;
            // LostFocus fires once when keyboard focus leaves the box, not once per keystroke.
            EventHandler lostFocusHandler = tbDescr_LostFocus;
            global::System.Windows.Forms.TextBox textBox = _tbDescr;
            if (textBox is not null)
            {
                textBox.GotFocus -= gotFocusHandler;
                textBox.KeyPress -= keyPressHandler;
                textBox.LostFocus -= lostFocusHandler;
            }

            // Assigning null detaches all three handlers from the old box and attaches nothing.
            _tbDescr = value;
            textBox = _tbDescr;
            if (textBox is not null)
            {
                textBox.GotFocus += gotFocusHandler;
                textBox.KeyPress += keyPressHandler;
                textBox.LostFocus += lostFocusHandler;
            }
        }
    }

    private global::System.Windows.Forms.CheckBox _cbBeginOutwardArc;

    internal virtual global::System.Windows.Forms.CheckBox cbBeginOutwardArc
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbBeginOutwardArc;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Same single Click swap as the other check boxes, with cbBeginOutwardArc_Click as the
            // handler.
            EventHandler handler = cbBeginOutwardArc_Click;
            global::System.Windows.Forms.CheckBox cbox = _cbBeginOutwardArc;
            if (cbox is not null)
            {
                cbox.Click -= handler;
            }

            _cbBeginOutwardArc = value;
            cbox = _cbBeginOutwardArc;
            if (cbox is not null)
            {
                cbox.Click += handler;
            }
        }
    }

    private global::System.Windows.Forms.CheckBox _cbBeginPiece;

    internal virtual global::System.Windows.Forms.CheckBox cbBeginPiece
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _cbBeginPiece;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Same single Click swap as the other check boxes, with cbBeginPiece_Click as the
            // handler.
            EventHandler handler = cbBeginPiece_Click;
            global::System.Windows.Forms.CheckBox cbox = _cbBeginPiece;
            if (cbox is not null)
            {
                cbox.Click -= handler;
            }

            _cbBeginPiece = value;
            cbox = _cbBeginPiece;
            if (cbox is not null)
            {
                cbox.Click += handler;
            }
        }
    }

    /// <summary>
    /// The most heavily wired text box kind here: GotFocus, LostFocus, KeyPress and TextChanged are
    /// all moved on assignment.
    /// </summary>
    private global::System.Windows.Forms.TextBox _tbBeginAngle;

    internal virtual global::System.Windows.Forms.TextBox tbBeginAngle
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _tbBeginAngle;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // For one typed character the order is KeyPress, then TextChanged if the key was not
            // marked handled. GotFocus and LostFocus bracket the whole edit.
            EventHandler gotFocusHandler = tbBeginAngle_GotFocus;
            EventHandler lostFocusHandler = tbBeginAngle_LostFocus;
            KeyPressEventHandler keyPressHandler = tbBeginAngle_KeyPress;
            EventHandler textChangedHandler = tbBeginAngle_TextChanged;
            global::System.Windows.Forms.TextBox textBox = _tbBeginAngle;
            if (textBox is not null)
            {
                textBox.GotFocus -= gotFocusHandler;
                textBox.LostFocus -= lostFocusHandler;
                textBox.KeyPress -= keyPressHandler;
                textBox.TextChanged -= textChangedHandler;
            }

            // Text already in the assigned box raised TextChanged before these handlers were
            // attached. tbBeginAngle_TextChanged therefore does not see that initial value through
            // this assignment.
            _tbBeginAngle = value;
            textBox = _tbBeginAngle;
            if (textBox is not null)
            {
                textBox.GotFocus += gotFocusHandler;
                textBox.LostFocus += lostFocusHandler;
                textBox.KeyPress += keyPressHandler;
                textBox.TextChanged += textChangedHandler;
            }
        }
    }

    /// <summary>
    /// tbEndingAngle mirrors tbBeginAngle with its own four handlers, so changes in one box never
    /// call the other's handlers through this wiring.
    /// </summary>
    private global::System.Windows.Forms.TextBox _tbEndingAngle;

    internal virtual global::System.Windows.Forms.TextBox tbEndingAngle
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _tbEndingAngle;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler gotFocusHandler = tbEndingAngle_GotFocus;
            EventHandler lostFocusHandler = tbEndingAngle_LostFocus;
            KeyPressEventHandler keyPressHandler = tbEndingAngle_KeyPress;
            EventHandler textChangedHandler = tbEndingAngle_TextChanged;
            global::System.Windows.Forms.TextBox textBox = _tbEndingAngle;
            if (textBox is not null)
            {
                // All four removals must match the four additions below. Otherwise reassigning the
                // same box would leave a doubled subscription, and its handler would run twice per
                // event.
                textBox.GotFocus -= gotFocusHandler;
                textBox.LostFocus -= lostFocusHandler;
                textBox.KeyPress -= keyPressHandler;
                textBox.TextChanged -= textChangedHandler;
            }

            _tbEndingAngle = value;
            textBox = _tbEndingAngle;
            if (textBox is not null)
            {
                textBox.GotFocus += gotFocusHandler;
                textBox.LostFocus += lostFocusHandler;
                textBox.KeyPress += keyPressHandler;
                textBox.TextChanged += textChangedHandler;
            }
        }
    }

    /// <summary>
    /// The labels labEnding, labBegin, labAngle and labInnerAtcs are stored without handlers.
    /// </summary>
    private global::System.Windows.Forms.Label _labEnding;

    internal virtual global::System.Windows.Forms.Label labEnding
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labEnding;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labEnding = value;
        }
    }

    private global::System.Windows.Forms.Label _labBegin;

    internal virtual global::System.Windows.Forms.Label labBegin
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labBegin;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labBegin = value;
        }
    }

    private global::System.Windows.Forms.GroupBox _gbButtEnd;

    internal virtual global::System.Windows.Forms.GroupBox gbButtEnd
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _gbButtEnd;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _gbButtEnd = value;
        }
    }

    private global::System.Windows.Forms.Label _labAngle;

    internal virtual global::System.Windows.Forms.Label labAngle
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labAngle;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labAngle = value;
        }
    }

    private global::System.Windows.Forms.Label _labInnerAtcs;

    internal virtual global::System.Windows.Forms.Label labInnerAtcs
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _labInnerAtcs;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _labInnerAtcs = value;
        }
    }

    /// <summary>
    /// ImageList is a component rather than a control, but it uses the same field-and-property
    /// pattern with no events.
    /// </summary>
    private global::System.Windows.Forms.ImageList _ImageList1;

    internal virtual global::System.Windows.Forms.ImageList ImageList1
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _ImageList1;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _ImageList1 = value;
        }
    }

    /// <summary>
    /// Backing field for a Windows Forms timer whose Tick event is routed to TimerRenewal_Tick.
    /// </summary>
    private global::System.Windows.Forms.Timer _TimerRenewal;

    internal virtual global::System.Windows.Forms.Timer TimerRenewal
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
            return _TimerRenewal;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // System.Windows.Forms.Timer raises Tick on the UI thread through the message loop,
            // and only while Enabled is true. Subscribing here does not start it.
            EventHandler handler = TimerRenewal_Tick;
            global::System.Windows.Forms.Timer timer = _TimerRenewal;
            if (timer is not null)
            {
                // Detaching from the old timer does not stop it. If it is still enabled it keeps
                // ticking, but it no longer calls into this form.
                timer.Tick -= handler;
            }

            _TimerRenewal = value;
            timer = _TimerRenewal;
            if (timer is not null)
            {
                // Reassigning the same timer leaves one Tick subscription, so each interval calls
                // TimerRenewal_Tick once.
                timer.Tick += handler;
            }
        }
    }
}
