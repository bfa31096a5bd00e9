/*
 * Edits float, double and decimal values as text. Typing is either parsed at once or deferred to
 * the timer tick, depending on WaitTimerTick. Parsing tries the unit parser for IMcProperty
 * properties and then plain number parsing, painting the text red when neither succeeds. Leaving
 * the box converts the text through the property's converter, commits it, and replaces the text
 * with the formatted stored value. InitializeControlVariable must run first so that the target
 * type is known.
 */
using System;
using Pelvira;
using System.Windows.Forms;
using System.Drawing;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Pelvira.Geometry;
using System.ComponentModel;
using Pelvira.ComponentModel;
using Pelvira.Units;
using Brilelio.Interfaces;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    /// <summary>
    /// This class is the editor for  <see cref="float"/>, <see cref="double"/>, <see cref="decimal"/> types
    /// use <see cref="Renlelia.Units.IUnit"/> format.
    /// If propery isn't McProperty using Convert 
    /// </summary>
    internal class DoubleMcsPropertyEditor : McPropertyEditor
    {
        /// <summary>
        /// TextBox works (<see cref="SingleLineMcsTextBox"/> or <see cref="MultilineLineMcsTextBox"/>)
        /// </summary>
        protected TextBoxBase tb;
        /// <summary>
        /// Holds the last text handed to parsing; the same text again is ignored, which keeps
        /// initialization from writing back.
        /// </summary>
        string m_textValue;
        /// <summary>
        /// Decimal places for display; -1 turns off the rounding in GetValueAsString's converter
        /// branch.
        /// </summary>
        int m_precision;

        /// <summary>
        /// Constructor only one for <see cref="DoubleMcsPropertyEditor"/>
        /// </summary>
        /// <param name="property">Property descriptor</param>
        /// <param name="precision">Precision of the number</param>
        public DoubleMcsPropertyEditor(PropertyDescriptor property, int precision)
        {
            _property = property;
            tb = TextBoxFactory.GetTextBox(property);
            _targetPropertyControl = tb;
            tb.Height = Base.McsPropertyGrid.StandardControlHeight;
            tb.BorderStyle = BorderStyle.None;

            tb.Leave += textBox_Leave;
            tb.TextChanged += textBox_Changed;

            m_precision = precision;

            InitalizeTimer(OnTimer_Tick);
        }

        private void textBoxPropertyValueChanged(string str)
        {
            if (m_textValue == str) return;
            // Reset before parsing. Only paths that reach a return keep it black; every failure
            // ends at the red line.
            tb.ForeColor = Color.Black;
            m_textValue = str;
            try
            {
                IMcProperty mcProperty = _property as IMcProperty;
                if (mcProperty != null)
                {
                    try
                    {
                        // The unit parser's result is converted to the target type with the
                        // application culture; any failure falls through to plain parsing.
                        TargetProperty = Convert.ChangeType(DefaultUnitFormater.Implementation.ParseUnit(str, mcProperty.UnitCategory),
                            _targetPropertyType, Util.GetCulture());
                        return;
                    }
                    catch { }
                }
                double result;
                if (Util.ToDoubleEx(str, out result))
                {
                    // If the target type is none of these three, nothing is written but the text
                    // still stays black.
                    if (_targetPropertyType == typeof(float))
                    {
                        TargetProperty = (float)result;
                    }
                    else if (_targetPropertyType == typeof(double))
                    {
                        TargetProperty = result;
                    }
                    else if (_targetPropertyType == typeof(decimal))
                    {
                        TargetProperty = (decimal)result;
                    }
                    return;
                }                        
            }
            catch
            {
            }
            tb.ForeColor = Color.Red;
        }

        private void textBox_Leave(object sender, EventArgs e)
        {   
            string str = tb.Text;
            // The text is first converted through the property's converter and its text form is
            // parsed, so converter-specific input is accepted.
            object tn = McsTypeConverterManager.ConvertFromInUIEditor(_property, str);
            if (tn != null)
            {
                str = Util.ObjectToString(tn);
            }
            textBoxPropertyValueChanged(str);
            // Replaces the typed text with the formatted stored value; the resulting TextChanged
            // passes that text through the same parsing.
            tb.Text = GetValueAsString();
        }

        private void textBox_Changed(object sender, EventArgs e)
        {
            // When WaitTimerTick returns false the text is parsed at once; otherwise OnTimer_Tick,
            // registered in the constructor, parses it later.
            if (!WaitTimerTick()) OnTimer_Tick(sender, e);
        }

        private void OnTimer_Tick(object sender, EventArgs e)
        {
            textBoxPropertyValueChanged(tb.Text);
        }

        public override string GetValueAsString()
        {           
            IMcProperty mcProp = _property as IMcProperty;
            // Unit formatting is used when the property declares a unit category; if it throws,
            // the plain culture text at the end is returned.
            if (mcProp != null && mcProp.UnitCategory != MeasureCategory.Undefined)
            {
                try
                {
                    return DefaultUnitFormater.Implementation.FormatValue(Util.ObjectToString(TargetProperty), mcProp.UnitCategory, mcProp.UnitName, m_precision);
                }
                catch (Exception)
                {}
            }
            else
            {
                object tn = McsTypeConverterManager.ConvertToInUIEditor(_property, TargetProperty);
                if (tn != null)
                {
                    string s1 = Convert.ToString(TargetProperty, Util.GetCulture());
                    string s2 = Util.ObjectToString(tn);
                    double d;
                    // Rounding applies only when the converter's text equals the plain culture
                    // text, meaning the converter added nothing. For example, 3.14159 with
                    // precision 2 returns 3.14.
                    if (s1 == s2 && m_precision != -1 && Util.ToDoubleEx(s1, out d))
                    {
                        d = Math.Round(d, m_precision);
                        return d.ToString("G", Util.GetCulture());
                    }
                    return Util.ObjectToString(tn);
                }
            }
            return Convert.ToString(TargetProperty, Util.GetCulture());
        }

        /// <summary>
        /// panel.InitializeControlVariable call this method For each custom editor
        /// </summary>
        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;
            _propertyValue = startPropertyValue;

            // Storing the text in m_textValue as well makes the TextChanged from this assignment a
            // no-op.
            tb.Text = m_textValue = GetValueAsString();            
        }
    }
}
