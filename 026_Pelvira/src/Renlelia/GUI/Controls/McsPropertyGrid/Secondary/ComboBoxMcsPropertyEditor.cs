/*
 * Edits a property through a drop-down list. The constructor picks a McEntityComboBox mode from
 * the property's entity attribute or, failing that, from its McTypeConverter's native control
 * type, and otherwise uses a plain ComboBox; it then preselects the property's current value,
 * appending it when no item matches. Selection changes write TargetProperty only while
 * _changeSelectedCanOccure is true, and InitializeControlVariable clears that flag while it seeds
 * the selection. In editable boxes, leaving the control commits typed text, either by selecting a
 * matching item or by rebuilding the list as sorted ValueContainer entries that include the new
 * text.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using System.Windows.Forms;
using Pelvira.CustomEntityData;
using Pelvira.Runtime;
using System.Drawing;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Pelvira.ComponentModel;
using System.ComponentModel;


namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    /// <summary>
    /// Control for select enumerable value
    /// </summary>
    internal class ComboBoxMcsPropertyEditor : McPropertyEditor
    {
        bool _editorEnabled;
        ComboBox _cb;

        public ComboBoxMcsPropertyEditor(bool isEditorEnabled, System.ComponentModel.PropertyDescriptor property)
        {
            // The entity attribute decides the mode first. Only properties with no matching
            // attribute fall back to the McTypeConverter's native control type, and anything else
            // gets a plain ComboBox.
            EntityProperties epa = McsPropertyManager.GetPropertyEntityAttibute(property);
            switch (epa)
            {
                case EntityProperties.Layer:
                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.Layer };
                    // Layer editors are always editable, so typed layer names can be committed on
                    // Leave. This matches McEntityComboBox, which forces DropDown style in Layer
                    // mode.
                    if (!isEditorEnabled) isEditorEnabled = true;
                    break;
                case EntityProperties.Color:
                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.Color };
                    break;
                case EntityProperties.LineWeight:
                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.LineWeight };
                    break;
                case EntityProperties.LineType:
                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.LineType };
                    break;
                default:
                    {
                        McTypeConverter typeConverter = property.Converter as McTypeConverter;
                        if (typeConverter != null)
                        {
                            switch (typeConverter.NativeControlType)
                            {
                                case MCS_PROP_TYPE_MFC.PROP_MFC_TYPE_LAYER:
                                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.Layer };
                                    if (!isEditorEnabled) isEditorEnabled = true;
                                    break;
                                case MCS_PROP_TYPE_MFC.PROP_MFC_TYPE_COLOR:
                                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.Color };
                                    break;
                                case MCS_PROP_TYPE_MFC.PROP_MFC_TYPE_LINEWIDTH:
                                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.LineWeight };
                                    break;
                                case MCS_PROP_TYPE_MFC.PROP_MFC_TYPE_LTYPE:
                                    _cb = new McEntityComboBox() { Mode = McEntityComboBox.ComboBoxMode.LineType };
                                    break;
                                default:
                                    _cb = new System.Windows.Forms.ComboBox();
                                    break;
                            }
                        }
                        else
                        {
                            _cb = new System.Windows.Forms.ComboBox();
                        }
                    }
                    break;

            }
            _targetPropertyControl = _cb;
            _editorEnabled = isEditorEnabled;
            _property = property;

            _cb.FlatStyle = FlatStyle.Flat;
            _cb.Height = Base.McsPropertyGrid.StandardControlHeight;

            _cb.LocationChanged += _cb_LocationChanged;

            // For McEntityComboBox this choice is overridden by its OnDropDownStyleChanged: Layer
            // mode stays DropDown and every other mode is pinned to DropDownList. As a result,
            // only plain combo boxes and layer lists accept typed text.
            if (isEditorEnabled)
            {
                _cb.Leave += comboBox1_Leave;
                _cb.DropDownStyle = ComboBoxStyle.DropDown;
            }
            else
            {
                _cb.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            // Subscribed before the constructor's preselection, so that selection also reaches
            // this handler, which writes only while _changeSelectedCanOccure is true.
            _cb.SelectedValueChanged += comboBox1_SelectedValueChanged;

            _cb.DropDown += _cb_DropDown;

            if (_cb is McEntityComboBox)
            {
                McEntityComboBox mecb = (_cb as McEntityComboBox);
                // The value is read with a null component and then matched against the mode's
                // items.
                object linearValue = property.GetValue(null);
                if (mecb.Mode == McEntityComboBox.ComboBoxMode.Layer && linearValue is string)
                {
                    // An empty layer name stands for the current-layer item, which Layer mode
                    // places at index 0.
                    if (string.Empty == (string)linearValue)
                        linearValue = Brilelio.Properties.Resources.IDS_Current;
                }
                else if (mecb.Mode == McEntityComboBox.ComboBoxMode.Color && linearValue is Color)
                {
                    // Colors are matched by ARGB because Color equality also compares names. A
                    // stored Color.FromArgb(255, 255, 0, 0) is not Equal to the Color.Red item,
                    // but both give the same ToArgb, so the item itself is used instead.
                    int value = ((Color)linearValue).ToArgb();
                    foreach (object item in mecb.Items)
                    {
                        if (value == ((Color)item).ToArgb())
                        {
                            linearValue = item;
                            break;
                        }
                    }
                }
                // Lookup order is the item itself, then an item whose text exactly matches the
                // mode's display string, and finally the value appended as a new last item, so
                // some index is selected after this block.
                int index = mecb.Items.IndexOf(linearValue);
                if (-1 == index)
                {
                    string str = mecb.GetValueAsString(linearValue);
                    index = mecb.FindStringExact(str);
                    if (-1 == index)
                    {
                        mecb.Items.Add(linearValue);
                        index = mecb.Items.Count - 1;
                    }
                }
                if (-1 != index) 
                {
                    mecb.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Detaches itself while it moves the control, so the Top change does not re-enter this
        /// handler, and then reattaches. Plain combo boxes are shifted up 2 pixels on every
        /// location change, while McEntityComboBox instances are left in place.
        /// </summary>
        void _cb_LocationChanged(object sender, EventArgs e)
        {
            (sender as Control).LocationChanged -= _cb_LocationChanged;
            if( sender is McEntityComboBox)
            { }
            else
            {
                (sender as Control).Top -= 2;
            }
            (sender as Control).ResumeLayout(true);
            (sender as Control).LocationChanged += _cb_LocationChanged;
        }

        /// <summary>
        /// Widens the drop-down to the widest item text plus 20 pixels; for example, a widest text
        /// of 80 px gives 100. With no items the width stays unchanged. Text is measured with
        /// Util.ObjectToString, not with the mode's display string.
        /// </summary>
        void _cb_DropDown(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            float w = 0;
            for (int i = 0; i < cb.Items.Count; i++)
            {
                w = Math.Max(TextRenderer.MeasureText(Util.ObjectToString(cb.Items[i]), cb.Font).Width + 20, w);
            }
            if ((int)w > 0)
                cb.DropDownWidth = (int)w; 
        }


        /// <summary>
        /// Commits typed text when focus leaves an editable box; with DropDownList style nothing
        /// happens.
        /// </summary>
        void comboBox1_Leave(object sender, EventArgs e)
        {
            if (_cb.DropDownStyle == ComboBoxStyle.DropDown)
            {
                object o = _cb.Text;
                string str = (o as string);
                if (_cb is McEntityComboBox && (_cb as McEntityComboBox).Mode == McEntityComboBox.ComboBoxMode.Layer)
                {
                    // With no selection, text of the form *...* is ignored. This is the same form
                    // McEntityComboBox draws when nothing is selected.
                    if ((_cb.SelectedIndex == -1) && (str.Length > 1) && str[0] == '*' && str[str.Length - 1] == '*')
                        return;
                    // Index 0 is the current-layer item, which is written as the converted empty
                    // string.
                    if (_cb.SelectedIndex == 0)
                    {
                        this.TargetProperty = McsTypeConverterManager.ConvertFromInUIEditor(_property, string.Empty);
                        return;
                    }
                }
                // Searches for an item equal to the typed text; ValueContainer items are compared
                // by their real value.
                int i = -1;
                for (int j = 0; j < _cb.Items.Count; j++)
                {
                    if (_cb.Items[j] is ValueContainer ? ValueContainer.Equals((_cb.Items[j] as ValueContainer).RealValue, o) : Equals(_cb.Items[j], o))
                    {
                        i = j;
                        break;
                    }
                }
                // When nothing matches, every item is rebuilt as a ValueContainer, the typed text
                // is added, and the list is sorted by display text. For example, items A and C
                // plus typed B become A, B, C with B selected at index 1.
                if (i == -1)
                {
                    List<ValueContainer> values = new List<ValueContainer>();
                    foreach (object item in _cb.Items)
                    {
                        if (item is ValueContainer)
                        {
                            values.Add(item as ValueContainer);
                        }
                        else
                        {
                            values.Add(new ValueContainer(Util.ObjectToString(McsTypeConverterManager.ConvertToInUIEditor(_property, item)), item));
                        }
                    }
                    values.Add(new ValueContainer(Util.ObjectToString(McsTypeConverterManager.ConvertToInUIEditor(_property, o)), o));
                    values.Sort(delegate(ValueContainer x, ValueContainer y)
                    {
                        return string.Compare(Util.ObjectToString(x), Util.ObjectToString(y));
                    });

                    _cb.Items.Clear();
                    i = 0;
                    foreach (ValueContainer item in values)
                    {
                        _cb.Items.Add(item);
                        if (ValueContainer.Equals(item.RealValue, o))
                        {
                            // Selecting the new entry raises SelectedValueChanged, which writes
                            // its real value, the raw typed string, to TargetProperty.
                            _cb.SelectedIndex = i;
                        }
                        i++;
                    }
                }
                else
                {
                    // Selecting the match raises SelectedValueChanged, which performs the write.
                    _cb.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Pairs display text with the value to store. ToString returns the display text so the
        /// combo box shows it, and the selection handler writes RealValue. A null display text
        /// makes ToString throw.
        /// </summary>
        internal sealed class ValueContainer
        {
            string displayValue;
            object realValue;

            public object RealValue
            { get { return realValue; } }

            public ValueContainer(string displayValue, object realValue)
            {
                this.displayValue = displayValue;
                this.realValue = realValue;
            }

            public override string ToString()
            {
                return displayValue.ToString();
            }
        }

        /// <summary>
        /// Writes the selection to TargetProperty only while _changeSelectedCanOccure is true;
        /// InitializeControlVariable clears that flag while it seeds the selection.
        /// </summary>
        void comboBox1_SelectedValueChanged(object sender, EventArgs e)    
        {
            if (_changeSelectedCanOccure)
            {
                object o = _cb.SelectedItem;
                // The current-layer item at index 0 maps to an empty string, which is then
                // converted like other text.
                if (_cb is McEntityComboBox && (_cb as McEntityComboBox).Mode == McEntityComboBox.ComboBoxMode.Layer && _cb.SelectedIndex == 0)
                    o = string.Empty;
                // Containers already carry their value, while strings go through the property's
                // converter.
                if (_cb.SelectedItem is ValueContainer)
                {
                    TargetProperty = (_cb.SelectedItem as ValueContainer).RealValue;
                }
                else if (o is string)
                {
                    TargetProperty = McsTypeConverterManager.ConvertFromInUIEditor(_property, o);
                }
                else
                {
                    // Other objects are assigned directly; if that assignment throws, their text
                    // form is converted instead.
                    try
                    {
                        TargetProperty = o;
                    }
                    catch
                    {
                        TargetProperty = McsTypeConverterManager.ConvertFromInUIEditor(_property, Util.ObjectToString(o));
                    }
                }
            }
        }

        /// <summary>
        /// panel.InitializeControlVariable call this method For each custom editor
        /// </summary>
        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            // Cleared first so the selection changes below don't write the start value back, and
            // set again at the end.
            _changeSelectedCanOccure = false;
            _targetPropertyType = type;
            _propertyValue = startPropertyValue;       


                if (null != startPropertyValue)
                {
                    // With no items, the converted value is selected by equality or, failing that,
                    // shown as text.
                    if (_cb.Items.Count <= 0)
                    {
                        object cm = McsTypeConverterManager.ConvertToInUIEditor(_property, startPropertyValue);
                        if (!Util.Equals(cm, _cb.SelectedItem))
                        {
                            _cb.SelectedIndex = -1;
                            _cb.SelectedItem = cm;
                            if (-1 == _cb.SelectedIndex)
                            {
                                _cb.Text = Util.ObjectToString(cm);
                            }
                        }
                    }
                    else if (_cb.Items[0] is ValueContainer)
                    {
                        _cb.SelectedIndex = -1;
                        for (int i = 0; i < _cb.Items.Count; i++)
                        {
                            if (Util.Equals((_cb.Items[i] as ValueContainer).RealValue, startPropertyValue))
                            {
                                _cb.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        _cb.SelectedIndex = -1;
                        for (int i = 0; i < _cb.Items.Count; i++)
                        {
                            if (Util.Equals(_cb.Items[i], startPropertyValue))
                            {
                                _cb.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    

            
                }
                else
                {
                    // A null start value clears the selection.
                    _cb.SelectedIndex = -1;
                }


            _changeSelectedCanOccure = true;
        }

        /// <summary>
        /// McEntityComboBox formats the stored value in its mode; for example, line weight 25
        /// becomes 0.25 followed by the millimetre label.
        /// </summary>
        public override string GetValueAsString()
        {
            if (_cb is McEntityComboBox)
            {
                return (_cb as McEntityComboBox).GetValueAsString(_propertyValue);
            }
            else
            {
                return base.GetValueAsString();
            }
        }
    }
}
