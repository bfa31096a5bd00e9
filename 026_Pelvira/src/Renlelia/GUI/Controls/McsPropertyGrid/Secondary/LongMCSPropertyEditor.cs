/*
 * Edits scalar values in a text box and parses the text into the target type's primitive. Typing
 * either commits at once or, when the base class has a timer, restarts it so the commit runs once
 * typing pauses. Leaving the box commits and rewrites the text in its normalized form. Both paths
 * pass the text through the property's converter before setValue parses it by type code.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Pelvira;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class LongMcsPropertyEditor : McPropertyEditor
    {
        private TextBoxBase tb;

        public LongMcsPropertyEditor(PropertyDescriptor property)
        {
            _property = property;

            tb = TextBoxFactory.GetTextBox(property);
            _targetPropertyControl = tb;
            tb.Height = Base.McsPropertyGrid.StandardControlHeight;
            tb.BorderStyle = BorderStyle.None;
            tb.Leave += textBox_Leave;
            tb.TextChanged += textBox_Changed;
            // At construction the delay is still zero, so no timer exists yet; setting
            // TimerDelayOnTextChanged later rebuilds one with this handler.
            InitalizeTimer(OnTimer_Tick);
        }

        private void textBoxPropertyValueChanged(object sender)
        {
            // False means there is no timer, so the text is committed immediately.
            if (!WaitTimerTick())
                OnTimer_Tick(sender, null);
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            var str = tb.Text;
            // A null result means no conversion applied and the raw text is kept; otherwise the
            // converter's output is turned back into a string.
            var obj = McsTypeConverterManager.ConvertFromInUIEditor(_property, str);
            if (obj != null)
                str = Util.ObjectToString(obj);
            setValue(str);
            // Writing the normalized text raises TextChanged, which commits once more with the
            // same string.
            tb.Text = str;
        }

        /// <summary>
        /// Shares the conversion steps of textBox_Leave but leaves the text box as typed.
        /// </summary>
        private void OnTimer_Tick(object sender, EventArgs e)
        {
            var str = tb.Text;
            var obj = McsTypeConverterManager.ConvertFromInUIEditor(_property, str);
            if (obj != null)
                str = Util.ObjectToString(obj);
            setValue(str);
        }

        private void setValue(string str)
        {
            try
            {
                // Type.GetTypeCode returns Empty for a null type, so before
                // InitializeControlVariable runs every value lands in the default branch.
                switch (Type.GetTypeCode(_targetPropertyType))
                {
                    case TypeCode.Boolean:
                        TargetProperty = Convert.ToBoolean(str);
                        break;
                    case TypeCode.Byte:
                        TargetProperty = Convert.ToByte(str);
                        break;
                    case TypeCode.Char:
                        TargetProperty = Convert.ToChar(str);
                        break;
                    case TypeCode.DateTime:
                        TargetProperty = Convert.ToDateTime(str);
                        break;
                    case TypeCode.Decimal:
                        TargetProperty = Convert.ToDecimal(str);
                        break;
                    case TypeCode.Double:
                        TargetProperty = Convert.ToDouble(str);
                        break;
                    case TypeCode.Int16:
                        TargetProperty = Convert.ToInt16(str);
                        break;
                    case TypeCode.Int32:
                        // For example, "42" gives 42, while "4x" throws FormatException and the
                        // empty catch below leaves the value unchanged.
                        TargetProperty = Convert.ToInt32(str);
                        break;
                    case TypeCode.Int64:
                        TargetProperty = Convert.ToInt64(str);
                        break;
                    // Object and String targets receive the text itself without parsing.
                    case TypeCode.Object:
                        TargetProperty = str;
                        break;
                    case TypeCode.SByte:
                        TargetProperty = Convert.ToSByte(str);
                        break;
                    case TypeCode.Single:
                        TargetProperty = Convert.ToSingle(str);
                        break;
                    case TypeCode.String:
                        TargetProperty = str;
                        break;
                    case TypeCode.UInt16:
                        TargetProperty = Convert.ToUInt16(str);
                        break;
                    case TypeCode.UInt32:
                        TargetProperty = Convert.ToUInt32(str);
                        break;
                    case TypeCode.UInt64:
                        TargetProperty = Convert.ToUInt64(str);
                        break;
                    // Reached for Empty and DBNull; nothing is assigned.
                    default:
                        System.Console.Write("MCSPropertyGrid: Invalid TargetProperty type");
                        break;
                }
            }
            catch
            {
            }
        }


        private void textBox_Changed(object sender, EventArgs e)
        {
            textBoxPropertyValueChanged(sender);
        }

        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;

            _propertyValue = startPropertyValue;

            // Setting Text raises TextChanged, so the start value is parsed and committed again; a
            // null start value leaves the previous text in place.
            if (startPropertyValue != null)
                tb.Text = Convert.ToString(startPropertyValue);
        }
    }
}
