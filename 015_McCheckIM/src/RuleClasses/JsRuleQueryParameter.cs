/*
 * Models one editable parameter of a rule query for WPF binding and JSON storage. Value is
 * normalized on assignment. Validation through IDataErrorInfo runs IsValueValid, which parses
 * Value by DataType and may rewrite m_value and m_values as a side effect. Boolean parameters keep
 * Value and IsChecked in step as "True" or "False". Most user-facing setters raise PropertyChanged
 * and mark the document changed through Initializer, several ShouldSerialize methods drop fields
 * while an export is in progress, and IsHide makes Value and Values read as null.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Pelvira;
using Pelvira.Transform;

using DalmeDex;
using Newtonsoft.Json;
using McCheckIM.RuleClasses;

namespace McCheckIM.RuleClasses
{
    public class JsRuleQueryParameter : INotifyPropertyChanged, IDataErrorInfo
    {
        private string m_name;
        private bool m_isChecked;
        private string m_dataType;
        private string m_listData;
        private string m_value;
        private List<string> m_values;
        private bool? m_isValueFromTextAndList;
        private bool m_isHide;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonIgnore]
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// Only the DataType and Value columns are checked, and a type not named in the switch
        /// gives no message even when the value is invalid. Each call reruns IsValueValid along
        /// with its side effects.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string error = string.Empty; 

                if ((columnName == "DataType") || (columnName == "Value"))
                {
                    if (!IsValueValid())
                    {
                        switch (DataType)
                        {
                            case "String":
                                error = Properties.Resources.IDS_NEED_TEXT_VALUE;
                                break;
                            case "Int32":
                                error = Properties.Resources.IDS_NEED_INTEGER_VALUE;
                                break;
                            case "Double":
                                error = Properties.Resources.IDS_NEED_INTEGER_OR_FLOATING_POINT_VALUE;
                                break;
                            case "Boolean":
                                error = Properties.Resources.IDS_NEED_TRUE_OR_FALSE;
                                break;
                        }
                    }
                }

                return error;
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                if (m_name != value)
                {
                    m_name = value;
                    Utils.PropertyChangedNotify(this, () => Name, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }
        public bool ShouldSerializeName() => !Initializer.IsRulesOrReportsExportInProgress;

        [JsonIgnore]
        public bool IsChecked
        {
            get { return m_isChecked; }
            set
            {
                if (m_isChecked != value)
                {
                    m_isChecked = value;
                    Utils.PropertyChangedNotify(this, () => IsChecked, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }

                // Runs on every set, even when the flag is unchanged, so Value always ends as
                // "True" or "False" matching the flag.
                var isCheckedNameStr = m_isChecked.ToString();
                if (Value != isCheckedNameStr)
                    Value = isCheckedNameStr;
            }
        }

        public string DataType 
        {
			get
			{
                // Reading DataType of a Boolean parameter that has no value sets Value to "False",
                // so any read, including one during serialization, supplies that default.
                if (m_dataType == "Boolean")
                    if (m_value == null)
                        Value = false.ToString();

                return m_dataType;
			}
			set
            {
                if (m_dataType != value)
                {
                    m_dataType = value;
                    Utils.PropertyChangedNotify(this, () => DataType, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            } 
        }
        public bool ShouldSerializeDataType() => !Initializer.IsRulesOrReportsExportInProgress;

        public string ListData
        {
            get { return m_listData; }
            set
            {
                if (m_listData != value)
                {
                    m_listData = value;
                    Utils.PropertyChangedNotify(this, () => ListData, PropertyChanged);
                }
            }
        }
        public bool ShouldSerializeListData() => !Initializer.IsRulesOrReportsExportInProgress;

        public string Value
        {
            get { return IsHide ? null : m_value; }
            set
            {
                // For non-Boolean parameters with a known type, leading line-break characters are
                // removed and runs of repeated line breaks collapse to one. For example, two
                // breaks, "a", two breaks, "b" becomes "a", one break, "b".
                if ((value != null) && (m_dataType != null) && (m_dataType != "Boolean")) //для boolean параметров игнорируем отступы
                {
                    value = value.TrimStart(Environment.NewLine.ToCharArray());
                    value = Regex.Replace(value, $"({Environment.NewLine})\\1+", "$1");
                }

                if (m_value != value)
                {
                    m_value = value;
                    Utils.PropertyChangedNotify(this, () => Value, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }
        /// <summary>
        /// During export, Value is left out when Values has items, so the list alone carries the
        /// data; outside export, any non-empty Value is written. A hidden parameter reads Value as
        /// null and so writes none.
        /// </summary>
        public bool ShouldSerializeValue() => !string.IsNullOrEmpty(Value) && (!Initializer.IsRulesOrReportsExportInProgress || (Values == null) || !Values.Any());

        public List<string> Values
        {
            get { return IsHide ? null : m_values; }
            // Assigning the list also joins it through Globals.GetStringFromList. If the result is
            // non-empty, it goes through the Value setter, so it is normalized and marks the
            // document changed.
            set //for exchange
            {
                m_values = value;

                var valStr = Globals.GetStringFromList(m_values);
                if (!string.IsNullOrEmpty(valStr))
                    Value = valStr;
            }
        }
        /// <summary>
        /// Reads the field rather than the getter, so the list is written even while IsHide is set.
        /// </summary>
        public bool ShouldSerializeValues() => (m_values != null) && m_values.Any();

        public bool? IsValueFromTextAndList
        {
            get { return m_isValueFromTextAndList; }
            set
            {
                // Forced to false when null arrives while ListData is set, and always for Boolean
                // parameters. Reading DataType here can also default a Boolean Value, as described
                // on that getter.
                if ((!value.HasValue && (ListData != null)) || (DataType == typeof(bool).Name))
                    value = false;

                if (m_isValueFromTextAndList != value)
                {
                    m_isValueFromTextAndList = value;
                    Utils.PropertyChangedNotify(this, () => IsValueFromTextAndList, PropertyChanged);
                }
            }
        }
        public bool ShouldSerializeIsValueFromTextAndList() => !Initializer.IsRulesOrReportsExportInProgress;

        [JsonIgnore]
        public bool IsHide 
        { 
            get { return m_isHide; }
            set
            {
                if (m_isHide != value)
                {
                    m_isHide = value;
                    Utils.PropertyChangedNotify(this, () => IsHide, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public JsRuleQueryParameter(string name, string dataType, bool? isValueFromList, string defaultValue = null)
        {
            m_name = name;
            m_dataType = dataType;
            // A Boolean parameter starts with the field set to true because the field is written
            // directly, bypassing the setter rule that forces false. A default value goes through
            // the Value setter after m_dataType is set, so it is normalized like later input.
            m_isValueFromTextAndList = dataType == typeof(bool).Name ? true : isValueFromList;
            if (defaultValue != null)
                Value = defaultValue;
        }

        /// <summary>
        /// Returns whether Value fits DataType. It always replaces m_values with a new list, so a
        /// list assigned through Values survives only if a multiline value refills it here. Writes
        /// to m_value here skip the setter and raise no PropertyChanged.
        /// </summary>
        private bool IsValueValid()
        {
            bool isCorrect = false;
            m_values = new List<string>();
            if (Value != null)
            {
                string str = string.Empty;

                switch (DataType)
                {
                    case "String":

                        if (Value.Contains(Environment.NewLine))
                        {
                            // Globals.GetNewLinedValuesFromString splits the text. When it yields
                            // both a rebuilt string and at least one item, the rebuilt string
                            // replaces m_value and the items fill m_values.
                            var values = Globals.GetNewLinedValuesFromString(Value, out str);
                            if (!string.IsNullOrEmpty(str) && values.Any())
                            {
                                m_value = str;
                                foreach (var value in values)
                                    m_values.Add(value);

                                isCorrect = true;
                            }
                        }
                        else
                            isCorrect = !string.IsNullOrWhiteSpace(Value);

                        break;

                    case "Int32":

                        int intVal;
                        if (Int32.TryParse(Value, out intVal))
                            isCorrect = true;
                        else
                            isCorrect = false;
                    
                        break;

                    case "Double":

                        // Text starting with a comparison operator, such as ">=5", passes without
                        // the rest being parsed.
                        if (IsFormula(Value))
                            isCorrect = true;
                        else
                        {
                            if (Value.Contains(Environment.NewLine))
                            {
                                var digitValues = new List<string>();
                                // Splits on CR and LF separately, so the empty pieces between them
                                // are skipped; a single piece that fails to parse clears the list
                                // and makes the value invalid. If "1.5", a break and "2" all
                                // parse, m_values gets "1.5" and "2", and m_value becomes each of
                                // them followed by a line break.
                                foreach (var s in Value.Split(Environment.NewLine.ToCharArray()))
                                {
                                    if (!string.IsNullOrEmpty(s))
                                    {
                                        double doubleVal;
                                        if (Utils.DoubleTryParse(s, out doubleVal))
                                            digitValues.Add(s);
                                        else
                                        {
                                            digitValues.Clear();
                                            break;
                                        }
                                    }
                                }

                                if (digitValues.Any())
                                {
                                    foreach (var digitValue in digitValues)
                                    {
                                        m_values.Add(digitValue);
                                        str += digitValue + Environment.NewLine;
                                    }
                                    m_value = str;
                                }

                                isCorrect = !string.IsNullOrEmpty(str);
                            }
                            else
                            {
                                double doubleVal;
                                isCorrect = Utils.DoubleTryParse(Value, out doubleVal);
                            }
                        }

                        break;

                    case "Boolean":
                        
                        // Any text is valid here: an unparsable value becomes false, and setting
                        // IsChecked rewrites Value, so "yes" becomes "False".
                        isCorrect = true;                        

                        bool boolVal = false;
                        Boolean.TryParse(Value, out boolVal);
                        IsChecked = boolVal;

                        break;
                }
            }
            else
                isCorrect = false;

            return isCorrect;
        }

        /// <summary>
        /// Tests the prefix only: "=5" is not a formula, while the "==", "!=", "&lt;" and "&gt;"
        /// forms are.
        /// </summary>
        private bool IsFormula(string value)
        {
            bool isFormula = false;

            if (value != null)
                isFormula = value.StartsWith("==") || value.StartsWith("!=") || value.StartsWith("<") || value.StartsWith("<=") || value.StartsWith(">") || value.StartsWith(">=");

            return isFormula;
        }
    }
}
