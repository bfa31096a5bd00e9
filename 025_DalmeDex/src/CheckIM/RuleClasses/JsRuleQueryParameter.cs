/*
 * Holds one editable parameter of a rule query for WPF binding and JSON: a name, a data type name,
 * optional list data, and a value kept both as text and as a list of values. String, Int32, Double
 * and Boolean get type checks. Setters raise PropertyChanged, and most of them also mark the
 * document as changed through Initializer. IDataErrorInfo validation runs IsValueValid, which
 * checks the text against the data type and, as a side effect, refills Values and may rewrite the
 * stored text. While IsHide is set, Value and Values read as null.
 */
using DalmeDex.IFC;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace DalmeDex.CheckIM.RuleClasses
{
    using Utils = DalmeDex.Utils;

    public class JsRuleQueryParameter : INotifyPropertyChanged, IDataErrorInfo
    {
        #region member variables

        private string m_name;

        private bool m_isChecked;

        private string m_dataType;

        private string m_listData;

        private string m_value;

        private List<string> m_values;

        private bool? m_isValueFromTextAndList;

        private bool m_isHide;

        #endregion member variables

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonIgnore]
        public string Error
        {
            get 
            {
                return string.Empty;
            }
        }

        [JsonIgnore]
        public string this[string columnName]
        {
            // WPF asks this indexer for each bound property, and only DataType and Value are
            // checked. Because IsValueValid runs, reading an error can change Values, the stored
            // text and, for Boolean, IsChecked. A data type outside the four cases gets an empty
            // message.
            get
            {
                string errorMessage = string.Empty;

                if (columnName == "DataType" || columnName == "Value")
                {
                    if (!IsValueValid())
                    {
                        switch (DataType)
                        {
                            case "String":
                                errorMessage = Properties.Resources.IDS_NEED_TEXT_VALUE;
                                break;

                            case "Int32":
                                errorMessage = Properties.Resources.IDS_NEED_INTEGER_VALUE;
                                break;

                            case "Double":
                                errorMessage = Properties.Resources.IDS_NEED_INTEGER_OR_FLOATING_POINT_VALUE;
                                break;

                            case "Boolean":
                                errorMessage = Properties.Resources.IDS_NEED_TRUE_OR_FALSE;
                                break;
                        }
                    }
                }

                return errorMessage;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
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

        /// <summary>
        /// Json.NET convention: the name, data type, list data and text-and-list flag are left out
        /// while Initializer reports an export in progress, so an exported parameter carries only
        /// its Value or Values.
        /// </summary>
        public bool ShouldSerializeName()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return m_isChecked;
            }
            set
            {
                if (m_isChecked != value)
                {
                    m_isChecked = value;

                    Utils.PropertyChangedNotify(this, () => IsChecked, PropertyChanged);

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }

                // set Value the same as IsChecked
                string isCheckedValue = m_isChecked.ToString();

                // This runs even when IsChecked did not change, so assigning the same flag still
                // corrects a Value that disagrees; e.g. IsChecked true with Value 'False' sets
                // Value to 'True'.
                if (Value != isCheckedValue)
                {
                    Value = isCheckedValue;
                }
            }
        }

        public string DataType
        {
            get
            {
                // Reading DataType for a Boolean parameter with no value writes 'False' into
                // Value. That read then raises notifications and marks the document changed.
                if (m_dataType == "Boolean" && m_value == null)
                {
                    Value = false.ToString();
                }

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

        public bool ShouldSerializeDataType()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public string ListData
        {
            get
            {
                return m_listData;
            }
            set
            {
                if (m_listData != value)
                {
                    m_listData = value;

                    Utils.PropertyChangedNotify(this, () => ListData, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeListData()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public string Value
        {
            get
            {
                // A hidden parameter reads as null, which also makes it invalid and keeps Value
                // out of JSON through ShouldSerializeValue.
                if (!IsHide)
                {
                    return m_value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // For data types other than Boolean, leading newline characters are dropped and
                // runs of repeated Environment.NewLine collapse to one; e.g. NL+NL+'1'+NL+NL+'2'
                // becomes '1'+NL+'2'. With a null data type the text is kept as given.
                if (value != null && m_dataType != null && m_dataType != "Boolean")
                {
                    value = value.TrimStart(Environment.NewLine.ToCharArray());

                    value = Regex.Replace(value, $@"({Environment.NewLine})\1+", "$1");
                }

                if (m_value != value)
                {
                    m_value = value;

                    Utils.PropertyChangedNotify(this, () => Value, PropertyChanged);

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeValue()
        {
            // Empty text is never written. During an export, a parameter with a non-empty Values
            // list exports only the list and not this text.
            return !string.IsNullOrEmpty(Value) && (!Initializer.IsRulesOrReportsExportInProgress || Values == null || !Values.Any());
        }

        public List<string> Values
        {
            get
            {
                if (!IsHide)
                {
                    return m_values;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The list is stored as given. Value is overwritten only when
                // Globals.GetStringFromList returns non-empty text, so a list that gives empty
                // text leaves the old Value in place.
                m_values = value;

                string strFromList = Globals.GetStringFromList(m_values);
                
                if (!string.IsNullOrEmpty(strFromList))
                {
                    Value = strFromList;
                }
            }
        }

        public bool ShouldSerializeValues()
        {
            return m_values != null && m_values.Any();
        }

        public bool? IsValueFromTextAndList
        {
            get
            {
                return m_isValueFromTextAndList;
            }
            set
            {
                // && binds before ||, so the value becomes false when it is null and list data
                // exists, or for any Boolean parameter whatever was passed.
                if (value == null && ListData != null || DataType == nameof(Boolean))
                {
                    value = false;
                }

                if (m_isValueFromTextAndList != value)
                {
                    m_isValueFromTextAndList = value;

                    Utils.PropertyChangedNotify(this, () => IsValueFromTextAndList, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsValueFromTextAndList()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        [JsonIgnore]
        public bool IsHide
        {
            get
            {
                return m_isHide;
            }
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

            // The field is written directly, bypassing the setter and its notifications; a Boolean
            // parameter starts as true.
            m_isValueFromTextAndList = (dataType == nameof(Boolean)) ? true : isValueFromList;

            if (defaultValue != null)
            {
                // Only a non-null default goes through the Value setter, so it gets the newline
                // cleanup and marks the document changed.
                Value = defaultValue;
            }
        }

        private bool IsValueValid()
        {
            bool isValid = false;
            // Values is rebuilt on every validation: it is emptied here and refilled only for
            // multi-line String and Double text.
            m_values = new List<string>();

            if (Value != null)
            {
                string valCleared = string.Empty;

                if (DataType == nameof(String))
                {
                    if (Value.Contains(Environment.NewLine))
                    {
                        // Multi-line text is valid only when Globals.GetNewLinedValuesFromString
                        // yields both cleaned text and at least one value. The cleaned text then
                        // replaces the stored field directly, with no change notification.
                        List<string> newLinedValues = Globals.GetNewLinedValuesFromString(Value, out valCleared);

                        if (!string.IsNullOrEmpty(valCleared) && newLinedValues.Any())
                        {
                            m_value = valCleared;

                            foreach (string val in newLinedValues)
                            {
                                m_values.Add(val);
                            }

                            isValid = true;
                        }
                    }
                    else
                    {
                        // Single-line text is valid when it has any non-whitespace character.
                        isValid = !string.IsNullOrWhiteSpace(Value);
                    }
                }
                else if (DataType == nameof(Int32))
                {
                    int intVal;

                    isValid = int.TryParse(Value, out intVal);
                }
                else if (DataType == nameof(Double))
                {
                    // A value starting with ==, !=, <, <=, > or >= is accepted as a comparison
                    // without checking what follows.
                    if (IsFormula(Value))
                    {
                        isValid = true;
                    }
                    else if (Value.Contains(Environment.NewLine))
                    {
                        List<string> newLinedValidValues = new List<string>();

                        // Splitting on each newline character separately leaves empty pieces
                        // inside a two-character newline, and these are skipped. One unparsable
                        // line clears the list and makes the whole value invalid. For example,
                        // '1'+NL+'2' stores Values [1, 2] and the text '1'+NL+'2'+NL.
                        string[] separateValues = Value.Split(Environment.NewLine.ToCharArray());

                        foreach (string separateVal in separateValues)
                        {
                            if (!string.IsNullOrEmpty(separateVal))
                            {
                                double doubleVal;

                                if (Utils.DoubleTryParse(separateVal, out doubleVal))
                                {
                                    newLinedValidValues.Add(separateVal);
                                }
                                else
                                {
                                    newLinedValidValues.Clear();
                                    break;
                                }
                            }
                        }

                        if (newLinedValidValues.Any())
                        {
                            foreach (string validVal in newLinedValidValues)
                            {
                                m_values.Add(validVal);

                                valCleared += $"{validVal}{Environment.NewLine}";
                            }

                            m_value = valCleared;
                        }

                        isValid = !string.IsNullOrEmpty(valCleared);
                    }
                    else
                    {
                        double doubleVal;

                        isValid = Utils.DoubleTryParse(Value, out doubleVal);
                    }
                }
                else if (DataType == nameof(Boolean))
                {
                    // Boolean text is always valid. Unparsable text counts as false, and assigning
                    // IsChecked then rewrites Value to 'True' or 'False'.
                    isValid = true;

                    bool isChecked = false;

                    bool.TryParse(Value, out isChecked);

                    IsChecked = isChecked;
                }
            }
            else
            {
                isValid = false;
            }
             
            return isValid;
        }

        private bool IsFormula(string value)
        {
            bool isFormula = false;

            if (value != null)
            {
                isFormula = value.StartsWith("==") ||
                            value.StartsWith("!=") ||
                            value.StartsWith("<") ||
                            value.StartsWith("<=") ||
                            value.StartsWith(">") ||
                            value.StartsWith(">=");
            }

            return isFormula;
        }
    }
}
