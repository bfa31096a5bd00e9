/*
 * Shows the value of one system variable inside a panel by hosting a single child control:
 * ViewerColor for color variables and ViewerString for the rest. LoadData replaces or refreshes
 * that child and keeps it filling the panel. It re-raises the child's mouse, key, paint and focus
 * events as the panel's own. For a writable variable the child gets a one-item context menu naming
 * the default value. Clicking that item raises EditingApproved with the variable's name and its
 * initial value as text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using SysVarMngr;
using HostMgd.EditorInput;
using HostMgd.ApplicationServices;

namespace SystemVariable {
    public class Viewer : Panel {
        private Data _sysvar;
        /// <summary>
        /// The one hosted child; it is replaced only when the needed control type changes.
        /// </summary>
        Control _currentControl;
        ContextMenuStrip contextMenu;

        public event EventHandlers.EditingApproved EditingApproved;

        public Viewer() {
            init();
        }
        public Viewer(Data sysvar):this() {
            loadData(sysvar);
        }

        /// <summary>
        /// Keeps the child covering the whole client area after every resize.
        /// </summary>
        private void Viewer_SizeChanged(object sender, System.EventArgs e) {
            if(_currentControl != null) {
                _currentControl.Bounds=ClientRectangle;
            }
        }

        /// <summary>
        /// Closes the menu only when focus has left the panel and all its children, not when focus
        /// moves between them.
        /// </summary>
        private void Viewer_LostFocus(object sender, System.EventArgs e) {
            if(ContainsFocus==false) {
                contextMenu.Close();
            }
        }

        /// <summary>
        /// Forwards the menu's focus loss to the panel's own LostFocus, which then runs the check
        /// above.
        /// </summary>
        private void contextMenu_LostFocus(object sender,System.EventArgs e) {
            OnLostFocus(e);
        }

        /// <summary>
        /// Nothing is raised without a loaded variable or a subscriber. The event carries the
        /// initial value as text, not the current one.
        /// </summary>
        void contextMenu_Click(object sender, System.EventArgs e) {
            if(_sysvar != null && EditingApproved != null) {
                string text = Utility.GetValueString(_sysvar, _sysvar.InitialValue);
                SystemVariable.EventArgs.EditingApproved event_args=new SystemVariable.EventArgs.EditingApproved(_sysvar.Name,text);
                EditingApproved(this,event_args);
            }
        }

        /// <summary>
        /// Gives the menu the panel's background and the style's text color, then leaves item
        /// drawing to VisualStyleManager.
        /// </summary>
        void contextMenu_Paint(object sender,PaintEventArgs e) {
            contextMenu.ForeColor=VisualStyleManager.MainEnabledTextColor;
            contextMenu.BackColor=BackColor;            
            DrawItemEventArgs args=new DrawItemEventArgs(e.Graphics, contextMenu.Font, e.ClipRectangle, 0, DrawItemState.None, contextMenu.ForeColor, contextMenu.BackColor);            
            VisualStyleManager.DrawContextMenuItems(contextMenu,args,false);            
        }

        public void LoadData(Data sysvar) {
            loadData(sysvar);
        }

        /// <summary>
        /// Text of the hosted child, or empty when there is none; for ViewerColor this is the color
        /// item's description.
        /// </summary>
        public override string Text {
            get {
                if(_currentControl == null) return "";
                return _currentControl.Text;
            }
        }
        public Control CurrentControl {
            get {
                return _currentControl;
            }
        }
        public override Color ForeColor {
            get {
                return base.ForeColor;
            }
            // Read-only variables, and values whose shown text CheckValueIsDefaultByDescription
            // accepts, keep the panel's color; others get NotDefaultTextColor. A newly created
            // child only receives the plain ForeColor, so this choice applies once the setter
            // runs.
            set {
                base.ForeColor=value;
                if(_currentControl != null) {
                    if(_sysvar.IsReadOnly == true || Utility.CheckValueIsDefaultByDescription(_sysvar,Text)) _currentControl.ForeColor=ForeColor;
                    else _currentControl.ForeColor=VisualStyleManager.NotDefaultTextColor;
                }
            }
        }

        public override Color BackColor {
            get {
                return base.BackColor;
            }
            set {
                base.BackColor=value;
                if(_currentControl != null) {
                    _currentControl.BackColor=BackColor;
                }
            }
        }

        private void init() {
            this._sysvar=null;
            this.contextMenu=new ContextMenuStrip();
            this.SizeChanged+=new System.EventHandler(this.Viewer_SizeChanged);            
            this.LostFocus+=new EventHandler(Viewer_LostFocus);
        }

        /// <summary>
        /// A null variable removes the child. Otherwise the child is built or refreshed first, and
        /// the menu is rebuilt after it on each call.
        /// </summary>
        private void loadData(Data sysvar) {
            _sysvar=sysvar;
            if(sysvar != null) {
                createControl(sysvar);
                if(_currentControl != null) {
                    // The menu is detached and emptied first, so a read-only variable ends up with
                    // no menu at all.
                    _currentControl.ContextMenuStrip=null;
                    contextMenu.Items.Clear();
                    if(_sysvar.IsReadOnly == false) {
                        string contextMenuText=SysVarMonitor.SystemVariableLocalization.Default_value + ": ";
                        // Menu text is the localized default-value label plus the description of
                        // the initial value. When that description is empty, a localized none
                        // marker in parentheses is used instead.
                        string sysvarDefValDescr=Utility.GetDescriptionByValue(_sysvar,Utility.GetValueString(_sysvar, _sysvar.InitialValue));
                        if(sysvarDefValDescr == "") {
                            contextMenuText+="("+SysVarMonitor.SystemVariableLocalization.None_or_empty_string+")";
                        }
                        else {
                            contextMenuText+=sysvarDefValDescr;
                        }
                        contextMenu.AutoSize=true;
                        contextMenu.Items.Add(contextMenuText);
                        contextMenu.LostFocus+=new EventHandler(contextMenu_LostFocus);
                        // Items[0] is the single item just added; its Click and Paint handlers go
                        // on a fresh item, since Clear removed the old one.
                        contextMenu.Items[0].AutoSize=true;
                        contextMenu.Items[0].Click+=new EventHandler(contextMenu_Click);
                        contextMenu.Items[0].Paint+=new PaintEventHandler(contextMenu_Paint);
                        _currentControl.ContextMenuStrip=contextMenu;
                    }
                }
            }
            else {
                this.Controls.Remove(_currentControl);
                _currentControl=null;
            }
        }

        private void createControl(Data sysvar) {
            Control control=null;
            short primType=sysvar.PrimaryType;
            Variable.SecondaryTypeInfo secondType=sysvar.SecondaryType;
            // A variable counts as a color when either its primary result type or its secondary
            // type says so; an existing ViewerColor is reloaded rather than replaced.
            if(primType == (int)ResultBufferTypes.Color || secondType == Variable.SecondaryTypeInfo.kColor) {
                if(_currentControl == null || _currentControl.GetType() != typeof(ViewerColor)) control=new ViewerColor(sysvar);
                else {
                    ((ViewerColor) _currentControl).LoadData(sysvar);
                }
            }
            else {
                string controlText=Utility.GetDescriptionByValue(sysvar, sysvar.ValueString);
                // Same reuse rule for strings: when a ViewerString is already shown only its text
                // changes.
                if(_currentControl == null || _currentControl.GetType() != typeof(ViewerString)) {
                    control=new ViewerString(controlText);
                }
                else {
                    _currentControl.Text=controlText;
                }
            }

            // Only a newly created control reaches this block; it is sized, colored and wired
            // before being added.
            if(control != null) {
                control.Bounds=ClientRectangle;
                control.BackColor=BackColor;
                control.ForeColor=ForeColor;
                control.MouseMove+=new MouseEventHandler(_currentControl_MouseMove);
                control.Click+=new EventHandler(_currentControl_Click);
                control.MouseClick+=new MouseEventHandler(_currentControl_MouseClick);
                control.MouseDown+=new MouseEventHandler(_currentControl_MouseDown);
                control.MouseUp += new MouseEventHandler(_currentControl_MouseUp);
                control.MouseEnter+=new EventHandler(_currentControl_MouseEnter);
                control.KeyUp += new KeyEventHandler(_currentControl_KeyUp);
                control.KeyPress+=new KeyPressEventHandler(_currentControl_KeyPress);
                control.KeyDown+=new KeyEventHandler(_currentControl_KeyDown);
                control.Paint+=new PaintEventHandler(_currentControl_Paint);
                control.LostFocus+=new EventHandler(_currentControl_LostFocus);
                // The new control is added before the old one is removed; on the first load
                // _currentControl is still null here.
                Controls.Add(control);
                Controls.Remove(_currentControl);
                control.Update();
                _currentControl=control;
            }

        }

        #region event handlers
        /// <summary>
        /// Each handler re-raises the child's event on the panel, so code subscribed to the Viewer
        /// sees input aimed at the child.
        /// </summary>
        void _currentControl_MouseMove(object sender, MouseEventArgs e) { OnMouseMove(e); }
        void _currentControl_Click(object sender, System.EventArgs e) { OnClick(e); }
        void _currentControl_MouseEnter(object sender, System.EventArgs e) { OnMouseEnter(e); }
        void _currentControl_MouseUp(object sender, MouseEventArgs e) { OnMouseUp(e); }
        void _currentControl_MouseDown(object sender, MouseEventArgs e) { OnMouseDown(e); }
        void _currentControl_MouseClick(object sender, MouseEventArgs e) { OnMouseClick(e); }
        void _currentControl_Paint(object sender, PaintEventArgs e) { OnPaint(e); }
        void _currentControl_KeyUp(object sender, KeyEventArgs e) { OnKeyUp(e); }
        void _currentControl_KeyDown(object sender, KeyEventArgs e) { OnKeyDown(e); }
        void _currentControl_KeyPress(object sender, KeyPressEventArgs e) { OnKeyPress(e); }
        void _currentControl_LostFocus(object sender,System.EventArgs e) { OnLostFocus(e); }
        #endregion
    }
}
