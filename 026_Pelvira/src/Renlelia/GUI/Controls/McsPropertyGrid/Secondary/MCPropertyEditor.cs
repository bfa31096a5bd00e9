/*
 * Base for the grid's value editors: subclasses build a control into _targetPropertyControl, store
 * the start value and type in InitializeControlVariable, and write edits through TargetProperty,
 * which raises TargetPropertyChanged when the value differs. An optional timer delays text
 * commits: InitalizeTimer creates it when a delay is set, WaitTimerTick restarts it on each
 * keystroke, and the TargetProperty setter stops it. The class also fills combo-box editors with
 * allowed values and formats the current value as text through the property's converter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pelvira;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    public abstract class McPropertyEditor
    {
        protected object _propertyValue;

        protected System.ComponentModel.PropertyDescriptor _property;

        protected Type _targetPropertyType;

        /// <summary>
        /// Cleared by both InitializeIfComboBox overloads whenever the list argument is not null
        /// and the control is not an McEntityComboBox.
        /// </summary>
        protected bool _changeSelectedCanOccure;

        /// <summary>
        /// Zero means text edits commit without delay.
        /// </summary>
        protected int _timerInterval;

        private Timer _timer;

        protected Control _targetPropertyControl;

        public Color BackColor;

        /// <summary>
        /// Kept so that changing TimerDelayOnTextChanged can rebuild the timer with the handler the
        /// subclass registered.
        /// </summary>
        private EventHandler _onTimer;

        public delegate void TargetPropertyChangedEventHandler(object sender, EventArgs e);

        public abstract void InitializeControlVariable(object startPropertyValue, Type type);

        protected virtual void OnTargetPropertyValueChangedEvent()
        {
            if (TargetPropertyChanged != null)
                TargetPropertyChanged(this, EventArgs.Empty);
        }

        public int TimerDelayOnTextChanged
        {
            get { return _timerInterval; }
            set
            {
                _timerInterval = value;
                InitalizeTimer(_onTimer);
            }
        }

        public event TargetPropertyChangedEventHandler TargetPropertyChanged;

        public Type GetTargetPropertyType()
        {
            return _targetPropertyType;
        }

        protected void InitalizeTimer(EventHandler OnTimer)
        {
            // With a zero delay no timer is made, and WaitTimerTick then reports false.
            if (TimerDelayOnTextChanged != 0)
            {
                _timer = new Timer();
                _timer.Interval = TimerDelayOnTextChanged;
                _timer.Tick += OnTimer;
            }
            _onTimer = OnTimer;
        }

        protected bool WaitTimerTick()
        {
            if (_timer == null)
                return false;
            // Stop followed by Start restarts the full interval, so the tick fires only after the
            // delay has passed since the last keystroke.
            _timer.Stop();
            _timer.Start();
            return true;
        }

        public Control TargetControl
        {
            get { return _targetPropertyControl; }
        }

        public object TargetProperty
        {
            get { return _propertyValue; }
            set
            {
                // Tick handlers stop the timer only by reaching this setter.
                if (_timer != null)
                    _timer.Stop();

                // A change is judged by the old value's Equals; when the old value is null the
                // event fires on every assignment, even of null.
                if (_propertyValue != null)
                {
                    if (!_propertyValue.Equals(value))
                    {
                        _propertyValue = value;
                        OnTargetPropertyValueChangedEvent();
                    }
                }
                else
                {
                    _propertyValue = value;
                    OnTargetPropertyValueChangedEvent();
                }
            }
        }



        public bool InitializeIfComboBox(Array propertyValues)
        {
            if (propertyValues == null)
                return false;
            if (_targetPropertyControl is McEntityComboBox)
                return false;
            _changeSelectedCanOccure = false;

            if (_targetPropertyControl is ComboBox)
            {
                var cb = (ComboBox)_targetPropertyControl;
                cb.Items.Clear();
                for (int i = 0; i < propertyValues.Length; i++)
                    cb.Items.Add(propertyValues.GetValue(i));
                return true;
            }
            return false;
        }

        public bool InitializeIfComboBox(ICollection propertyValues)
        {
            if (propertyValues == null)
                return false;
            if (_targetPropertyControl is McEntityComboBox)
                return false;
            _changeSelectedCanOccure = false;

            if (_targetPropertyControl is ComboBox)
            {
                var cb = (ComboBox) _targetPropertyControl;
                cb.Items.Clear();
                foreach (var v in propertyValues)
                {
                    // Each entry pairs its display text, produced by the property's converter,
                    // with the original value.
                    cb.Items.Add(new ComboBoxMcsPropertyEditor.ValueContainer(Util.ObjectToString(McsTypeConverterManager.ConvertToInUIEditor(_property, v)), v));
                }
                return true;
            }
            return false;
        }

        public virtual string GetValueAsString()
        {
            // A missing value shows as an empty string for string properties and as null
            // otherwise.
            if (TargetProperty == null)
            {
                if (_targetPropertyType == typeof(string))
                    return string.Empty;
                return null;
            }
            try
            {
                // The try guards only this branch; an exception while formatting gives null.
                if (_property == null)
                    return Util.ObjectToString(TargetProperty);
            }
            catch
            {
                return null;
            }

            // A null converter result falls back to the raw value's text.
            var res = McsTypeConverterManager.ConvertToInUIEditor(_property, TargetProperty);
            if(res != null)
                return Util.ObjectToString(res);
            return Util.ObjectToString(TargetProperty);
        }

        /// <summary>
        /// Base editors report 0; subclasses may override.
        /// </summary>
        public virtual int GetTextAriaYCoord()
        {
            return 0;
        }
    }
}
