/*
 * Windows Forms panel that hosts exactly one child control for viewing or editing a Data variable.
 * The child is chosen once at construction from the variable's primary type, secondary type,
 * read-only flag, available values and bitmask flag. The panel's size, colors, focus and
 * visibility changes are pushed to the child. The child's EditingApproved and EditingCanceled
 * events are re-raised from this panel with the child's sender and arguments unchanged.
 */
using SystemVariable;
using System;
using SysVarMngr;

namespace SystemVariable
{
    public  class Editor : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Set only by loadData, which is called only from the constructor, so the editor kind is
        /// fixed for the panel's lifetime.
        /// </summary>
        private Data _sysvar = null;
        /// <summary>
        /// The hosted child, or null when no data was given.
        /// </summary>
        private System.Windows.Forms.Control _currentControl = null;

        /// <summary>
        /// Re-raised from the child editors; the panel raises them itself only through its private
        /// OnEditingApproved/OnEditingCanceled methods.
        /// </summary>
        public event EventHandlers.EditingApproved EditingApproved;
        public event EventHandlers.EditingCanceled EditingCanceled;

        /// <summary>
        /// Handlers are wired before the child exists; each handler checks for a null child, so
        /// early events are harmless.
        /// </summary>
        public Editor(Data sysvar)
        {
            init();
            loadData(sysvar);
        }
   
        /// <summary>
        /// Text is read from the child when one exists. Without a child it falls back to the
        /// variable's ValueString, or "" when there is no data.
        /// </summary>
        public override string Text
        {
            get {
                    if (_currentControl == null)
                    {
                        if (_sysvar == null)
                            return "";
                        else 
                            return _sysvar.ValueString;
                    }
                    else
                        return _currentControl.Text; 
                }
        }

        /// <summary>
        /// Typed as Object, so callers must cast to the concrete editor type.
        /// </summary>
        public Object CurrentControl
        {
            get { return _currentControl; }
        }

        private void init()
        {
            // These handlers only react to later changes; createControl copies the initial bounds
            // and colors itself.
            this.SizeChanged      += Editor_SizeChanged;
            this.ForeColorChanged += Editor_ForeColorChanged;
            this.BackColorChanged += Editor_BackColorChanged;
            this.GotFocus         += Editor_GotFocus;
            this.VisibleChanged   += Editor_VisibleChanged;
        }

        private void Editor_SizeChanged(object sender, System.EventArgs e)
        {
            if (_currentControl != null)
            {
                // The child always fills the panel's client area.
                _currentControl.Bounds = this.ClientRectangle;
            }
        }

        private void Editor_BackColorChanged(object sender, System.EventArgs e)
        {
            if (_currentControl != null)
            {
                _currentControl.BackColor = this.BackColor;
            }
        }

        private void Editor_ForeColorChanged(object sender, System.EventArgs e)
        {
            if (_currentControl != null)
            {
                _currentControl.ForeColor = this.ForeColor;
            }
        }

        private void Editor_GotFocus(object sender, System.EventArgs e)
        {
            if (_currentControl != null)
            {
                // Focus given to the panel is passed on to the child.
                _currentControl.Focus();
            }
        }

        private void Editor_VisibleChanged(object sender, System.EventArgs e)
        {
            if (_currentControl != null)
            {
                _currentControl.Visible = this.Visible;
            }
        }

        private void loadData(Data sysvar)
        {
            this._sysvar = sysvar;
            
            // Clears any previous child before a new one is built. Null data leaves the panel
            // empty.
            this.Controls.Remove(_currentControl);
            _currentControl = null;

            if (sysvar != null)
            {
                createControl(sysvar);
            }
        }

        /// <summary>
        /// The branches are checked in order and the first match wins. For example, a string-typed
        /// variable whose secondary type is ColorAutoCADEntity gets the color editor, not a string
        /// editor.
        /// </summary>
        private void createControl(Data sysvar)
        {

            int primtype = sysvar.PrimaryType;
            Variable.SecondaryTypeInfo sectype = sysvar.SecondaryType;

            // IsReadOnly is consulted only in the last two branches. The color, point, line-type,
            // angle, zero-suppression and listed-enumeration branches create their editor whatever
            // the read-only flag.
            if (primtype == (int)ResultBufferTypes.Color
                || sectype == Variable.SecondaryTypeInfo.ColorAutoCADEntity)
            {
                EditorColor e = new EditorColor(this._sysvar);
                e.EditingApproved += _currentControl_EditingApproved;
                e.EditingCanceled += _currentControl_EditingCanceled;
                _currentControl = e;
            }
            else if (primtype == (int)ResultBufferTypes.WcsPoint
                || primtype == (int)ResultBufferTypes.UcsPoint)
            {
                EditorPoint e = new EditorPoint(this._sysvar);
                e.EditingApproved += _currentControl_EditingApproved;
                e.EditingCanceled += _currentControl_EditingCanceled;
                _currentControl = e;
            }
            else if (sectype == Variable.SecondaryTypeInfo.LineType)
            {
                EditorLineType e = new EditorLineType(this._sysvar);
                e.EditingApproved += _currentControl_EditingApproved;
                e.EditingCanceled += _currentControl_EditingCanceled;
                _currentControl = e;
            }
            else if (primtype == (int)ResultBufferTypes.Angle
                || primtype == (int)ResultBufferTypes.Orientation
                || sectype == Variable.SecondaryTypeInfo.FanAngle
            )
            {
                EditorAngle e = new EditorAngle(this._sysvar);
                e.EditingApproved += _currentControl_EditingApproved;
                e.EditingCanceled += _currentControl_EditingCanceled;
                _currentControl = e;
            }
            else if (sectype == Variable.SecondaryTypeInfo.ZeroSuppression)
            {
                EditorZeroSuppression e = new EditorZeroSuppression(this._sysvar);
                e.EditingApproved += _currentControl_EditingApproved;
                e.EditingCanceled += _currentControl_EditingCanceled;
                _currentControl = e;
            }
            else if (   sectype == Variable.SecondaryTypeInfo.VersionNumber          // case 257:  
                     || sectype == Variable.SecondaryTypeInfo.LayoutTabMode          // case 258:  
                     || sectype == Variable.SecondaryTypeInfo.ArchitectureLayersMode // case 259:  
                     || sectype == Variable.SecondaryTypeInfo.AttributeVisibility    // case 260:  
                     || sectype == Variable.SecondaryTypeInfo.AttributeDuplication   // case 261:  
                     || sectype == Variable.SecondaryTypeInfo.AttributeMode          // case 262:  
                     || sectype == Variable.SecondaryTypeInfo.GraphicsOcclusionCulling // case 263:  
                     || sectype == Variable.SecondaryTypeInfo.GraphicsDisplayResolution // case 264:  
                     || sectype == Variable.SecondaryTypeInfo.GraphicsDevice         // case 265:  
                     || sectype == Variable.SecondaryTypeInfo.GraphicsLegacy         // case 266:  
                     || sectype == Variable.SecondaryTypeInfo.FeatureExclusion       // case 267:  
                     || sectype == Variable.SecondaryTypeInfo.ShxTextPlaceholder     // case 268:  
                     || sectype == Variable.SecondaryTypeInfo.SaveFormatSetting      // case 269:  
                     || sectype == Variable.SecondaryTypeInfo.FrameShowHideControl      // case 270:  
                     || sectype == Variable.SecondaryTypeInfo.DigitalSignatureMode      // case 271:  
              )
            {
                EditorValuesList e = new EditorValuesList(this._sysvar);
                e.EditingApproved += _currentControl_EditingApproved;
                e.EditingCanceled += _currentControl_EditingCanceled;

                _currentControl = e;
            }
            else if (primtype == (int)ResultBufferTypes.String
                     || sectype == Variable.SecondaryTypeInfo.EmptyString     // 279
               )
            {
                // A read-only string is shown as the description of its current value in a
                // ViewerString. No approve or cancel events are wired to it.
                if (this._sysvar.IsReadOnly)
                {
                    _currentControl = new ViewerString();
                    _currentControl.Text = Utility.GetDescriptionByValue(sysvar, sysvar.ValueString);
                }
                else if (sectype == Variable.SecondaryTypeInfo.ExistingFilePath)      // case 282:  
                {
                    // The two file-path kinds differ only in the boolean passed to EditorFilePath.
                    var e = new EditorFilePath(sysvar, true);
                    e.EditingApproved += _currentControl_EditingApproved;
                    e.EditingCanceled += _currentControl_EditingCanceled;
                    _currentControl = e;
                }
                else if (sectype == Variable.SecondaryTypeInfo.ExistingOrNewFilePath) // case 283:  
                {
                    var e = new EditorFilePath(sysvar, false);
                    e.EditingApproved += _currentControl_EditingApproved;
                    e.EditingCanceled += _currentControl_EditingCanceled;
                    _currentControl = e;
                }
                else if (_sysvar.GetAvailableValues() != null)
                {
                    EditorValuesList e = new EditorValuesList(this._sysvar);
                    e.EditingApproved += _currentControl_EditingApproved;
                    e.EditingCanceled += _currentControl_EditingCanceled;
                    _currentControl = e;
                }
                else
                {
                    EditorString e = new EditorString(this._sysvar);
                    e.EditingApproved += _currentControl_EditingApproved;
                    e.EditingCanceled += _currentControl_EditingCanceled;
                    _currentControl = e;
                }
            }
            else
            {
                if (_sysvar.IsReadOnly)
                {
                    _currentControl = new ViewerString();
                    _currentControl.Text = Utility.GetDescriptionByValue(sysvar, sysvar.ValueString);
                }
                else
                if (_sysvar.GetAvailableValues() != null)
                {
                    // Non-string values with available values get a bitmask editor when the
                    // BitMask type flag is set, and a single-choice list otherwise.
                    if (_sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                    {
                        EditorBitMask e = new EditorBitMask(this._sysvar);
                        e.EditingApproved += _currentControl_EditingApproved;
                        e.EditingCanceled += _currentControl_EditingCanceled;
                        _currentControl = e;
                    }
                    else
                    {
                        EditorValuesList e = new EditorValuesList(this._sysvar);
                        e.EditingApproved += _currentControl_EditingApproved;
                        e.EditingCanceled += _currentControl_EditingCanceled;
                        _currentControl = e;
                    }
                }
                else
                {
                    EditorString e = new EditorString(this._sysvar);
                    e.EditingApproved += _currentControl_EditingApproved;
                    e.EditingCanceled += _currentControl_EditingCanceled;
                    _currentControl = e;
                }       
            }

            // Bounds and colors are copied here because the panel's change handlers only fire on
            // later changes.
            if (_currentControl != null)
            {
                _currentControl.Bounds = this.ClientRectangle;
                _currentControl.BackColor = this.BackColor;
                _currentControl.ForeColor = this.ForeColor;

                this.Controls.Add(this._currentControl);
            }
        }

        /// <summary>
        /// Raises EditingApproved with the current name and ValueString. With no data it raises
        /// EditingCanceled instead, so listeners never get an approval without a variable.
        /// </summary>
        private void OnEditingApproved()
        {
            if (EditingApproved != null)
            {
                if (_sysvar != null)
                {
                    SystemVariable.EventArgs.EditingApproved args =
                            new SystemVariable.EventArgs.EditingApproved(_sysvar.Name, _sysvar.ValueString);
                    EditingApproved(this, args);
                }
                else
                    OnEditingCanceled();
            }
        }

        /// <summary>
        /// Forwards the child's sender and arguments as they are, so listeners see the child as the
        /// sender.
        /// </summary>
        private void OnEditingApproved(object sender , SystemVariable.EventArgs.EditingApproved e)
        {
            if (EditingApproved != null)
                EditingApproved(sender, e);
        }

        private void OnEditingCanceled()
        {
            if (EditingCanceled != null)
            {
                SystemVariable.EventArgs.EditingCanceled args;
                // With no data the cancel event carries an empty name.
                if (_sysvar != null)
                    args = new SystemVariable.EventArgs.EditingCanceled(_sysvar.Name);
                else
                    args = new SystemVariable.EventArgs.EditingCanceled("");
                EditingCanceled(this, args);
            }
        }

        private void OnEditingCanceled(object sender, SystemVariable.EventArgs.EditingCanceled e)
        {
            if (EditingCanceled != null)
                EditingCanceled(sender, e);
        }

        /// <summary>
        /// Subscribed on every interactive child in createControl.
        /// </summary>
        private void _currentControl_EditingApproved(object sender, SystemVariable.EventArgs.EditingApproved e)
        {
            OnEditingApproved(sender, e);
        }

        private void _currentControl_EditingCanceled(object sender, SystemVariable.EventArgs.EditingCanceled e)
        {
            OnEditingCanceled(sender, e);
        }

    }
}
