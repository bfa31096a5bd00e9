/*
 * Binds an editable UI value to a document variable and to a property of an owner object. Reading
 * Value loads the variable's expression text once and caches it. Setting Value writes the
 * expression into the document variables and evaluates it. It then checks the result against
 * MinValue and MaxValue and divides by 100 in percent mode. If the result differs from the
 * property, it writes the property, raises a change notification and updates all objects. Failures
 * become validation error strings through the base class.
 */
using System;
using Pelvira;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Mc3D;
using Pelvira.Mc3D.Sheet;
using Pelvira.DatabaseServices;
using System.Reflection;


namespace VelleVel
{
    internal class VariableElement : BindingElement
    {
        /// <summary>
        /// Optional. When it is null, UpdateState makes the element always visible.
        /// </summary>
        public delegate bool CheckVisibility();
        public CheckVisibility DoCheckVisibility;

        /// <summary>
        /// When set, this delegate replaces the stored minimum on every MinValue read.
        /// </summary>
        public delegate double GetDynamicMinimalValue();
        public GetDynamicMinimalValue DoGetDynamicMinimalValue;

        /// <summary>
        /// Supplies the ID of the document variable behind the element. Initial throws if it is
        /// null.
        /// </summary>
        public delegate McObjectId GetObjectId();
       
        public delegate double GetDynamicMaximumValue();
        public GetDynamicMaximumValue DoGetDynamicMaximumValue;

        public GetObjectId DoGetObjectId;

        /// <summary>
        /// Cached expression text. Null means it is not loaded yet, so the getter keeps querying
        /// the document until a non-null ID yields a value.
        /// </summary>
        object m_inputValue;

        /// <summary>
        /// When true, loading the value in the getter also checks it against the range.
        /// </summary>
        public bool m_needValidating;
        public bool NeedValidating
        {
            get => m_needValidating;
            set => m_needValidating = value;
        }

        double m_minValue;
        public double MinValue
        {
            // Example: with the delegate returning 2.5, MinValue is 2.5 even if 0 was assigned.
            get => DoGetDynamicMinimalValue == null ? m_minValue : DoGetDynamicMinimalValue();
            set => m_minValue = value;
        }

        bool m_isPercent;
        public bool Percent
        {
            get => m_isPercent;
            set => m_isPercent = value;
        }

        /// <summary>
        /// Property changes no larger than this tolerance are not written back.
        /// </summary>
        double m_tolerance = Service.dTol3d;
        public double Tolerance
        {
            get => m_tolerance;
            set => m_tolerance = value;
        }
        /// <summary>
        /// Default upper bound of 50,000,000, used unless MaxValue is assigned or the maximum
        /// delegate is set.
        /// </summary>
        double m_maxValue = 50000000;
        public double MaxValue
        {
            get => DoGetDynamicMaximumValue == null ? m_maxValue : DoGetDynamicMaximumValue();
            set => m_maxValue = value;
        }
      

        /// <summary>
        /// Sets the decimals in range messages. The value 4 gives the format "f4", so the bounds
        /// print like 0.0000 - 50000000.0000.
        /// </summary>
        double m_digits = 4;
        public double Digits
        {
            get => m_digits;
            set => m_digits = value;
        }

        UIElementInfo.UIElementInfoBuilder m_uiElementInfoBuilder;

        /// <summary>
        /// Locates the document whose variables are read and written. In the second constructor
        /// this can differ from the object holding the property.
        /// </summary>
        SmSheetMetalFeature m_sheetMetalFeature;
        public VariableElement(SmSheetMetalFeature owner, GetObjectId onGetObjectId, string fieldName, int commandId, string name) : base(owner)
        {
            m_sheetMetalFeature = owner;
            Initial(owner, onGetObjectId, fieldName, commandId, name);
        }
        /// <summary>
        /// For a property that lives on another object: smf locates the document and owner holds
        /// the property.
        /// </summary>
        public VariableElement(SmSheetMetalFeature smf, object owner, GetObjectId onGetObjectId, string fieldName, int commandId, string name) : base(owner)
        {
            m_sheetMetalFeature = smf;
            Initial(owner, onGetObjectId, fieldName, commandId, name);
        }


        /// <summary>
        /// Resolves the named property on the owner's runtime type and builds the UI info. It
        /// throws when the property is missing or the ID delegate is null. It then tries to preload
        /// the expression and logs any failure instead of throwing.
        /// </summary>
        void Initial(object owner, GetObjectId onGetObjectId, string fieldName, int commandId, string name)
        {
            DoGetObjectId = onGetObjectId;

            m_propertyInfo = owner.GetType().GetProperty(fieldName);

            if (m_propertyInfo == null || onGetObjectId == null)
            {
                throw new Exception(string.Format("Не удалось получить свойство {0} объекта {1}",
                     fieldName, owner.GetType().Name));
            }

            // The builder is kept so SetAbbreviation and SetCategory can rebuild the info later.
            m_uiElementInfoBuilder = new UIElementInfo.UIElementInfoBuilder();
            m_uiElementInfoBuilder.SetLocalName(name);
            m_uiElementInfoBuilder.SetIdCommand(commandId);

            m_uIElementInfo = m_uiElementInfoBuilder.Build();

            try
            {
                if (m_inputValue == null)
                {
                    // A null manager leaves the value unloaded, and the getter retries on the next
                    // read.
                    var docMan = GetDocumentVariablesManager();
                    if (DoGetObjectId != null && docMan != null)
                    {
                        McObjectId varID = DoGetObjectId();
                        if (!varID.IsNull)
                            m_inputValue = docMan.GetVariableExpression(varID);
                        // During construction m_needValidating still holds its default false, so
                        // this check is skipped at that point.
                        if (m_needValidating)
                            UpdateValueValidationError();
                    }
                }
            }

            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the info so the new abbreviation takes effect. An empty abbreviation falls back
        /// to the local name.
        /// </summary>
        public void SetAbbreviation(string abbreviation)
        {
            m_uiElementInfoBuilder.SetConsoleAbbreviation(abbreviation);
            m_uIElementInfo = m_uiElementInfoBuilder.Build();
        }
        public void SetCategory(string category)
        {
            m_uiElementInfoBuilder.SetCategory(category);
            m_uIElementInfo = m_uiElementInfoBuilder.Build();
        }
        /// <summary>
        /// Returns null when the host document does not resolve to an McDocument.
        /// </summary>
        DocumentVariablesManager GetDocumentVariablesManager()
        {
            var mc = m_sheetMetalFeature.ID.IdHostDoc.GetObjectOfType<McDocument>();
            DocumentVariablesManager retMan = mc?.GetDocumentVariablesManager();
            return retMan;
        }
        /// <summary>
        /// Значение для привязки.
        /// </summary>
        public override object Value
        {
            get
            {
                try
                {
                    // Loads only while the cache is empty. Once it holds a value, reads return it
                    // without touching the document.
                    if (m_inputValue == null)
                    {
                        if (DoGetObjectId == null)
                            return string.Empty;

                        var varID = DoGetObjectId();
                        var docMan = GetDocumentVariablesManager();
                        if (docMan == null)
                            return string.Empty;

                        if (!varID.IsNull)
                            m_inputValue = docMan.GetVariableExpression(varID);
                        if (m_needValidating)
                        {
                            // Checks the variable's evaluated value and stores any message under
                            // the key for Value. Example: with bounds 0 and 10 and Digits 2, a
                            // value of 12 stores the out-of-range text followed by "0.00 - 10.00".
                            docMan.GetVariableValue(varID, out double currValue);
                            if (currValue > MaxValue || currValue < MinValue)
                            {
                                string format = "f" + m_digits.ToString();
                                string message = string.Format("{0} {1} - {2}",
                                        Resources.Strings.validation_outOfRange,
                                        MinValue.ToString(format),
                                        MaxValue.ToString(format));
                                Errors[Pelvira.Util.GetNameOf(() => Value)] = message;
                            }
                        }
                    }
                }

                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
                // Stays null when the variable ID is null.
                return m_inputValue;
            }

            set
            {
                // Cached before validation, so the getter returns the typed text even when it is
                // rejected.
                m_inputValue = value;

                var strError = string.Empty;
                TryToSetNewValue(m_inputValue, out strError);

                // An empty error string means the set passed.
                SetValueValidationError(strError);
            }
        }

        /// <summary>
        /// Returns true only when the owner's property was actually changed. Every failure path
        /// sets strError.
        /// </summary>
        bool TryToSetNewValue(object newValue, out string strError)
        {
            strError = string.Empty;
            if (newValue == null)
            {
                strError = Resources.Strings.validation_SetValueError;
                return false;
            }

            var docMng = GetDocumentVariablesManager();

            if (docMng == null)
            {
                strError = Resources.Strings.validation_SetValueError;
                return false;
            }

            if (DoGetObjectId == null)
            {
                strError = Resources.Strings.validation_SetValueError;
                return false;
            }

            var varTableID = DoGetObjectId();
            if (varTableID.IsNull)
            {
                strError = Resources.Strings.validation_SetValueError;
                return false;
            }

            string oldVal = docMng.GetVariableExpression(varTableID);
            string strVal = newValue.ToString();
            // The write is skipped when the text is unchanged, but the value is still evaluated
            // and range-checked.
            if (oldVal != strVal)
            {
                if (!docMng.SetVariableExpression(varTableID, strVal))
                {
                    strError = Resources.Strings.evaluate_variable_expression;
                    return false;
                }
            }
            docMng.GetVariableValue(varTableID, out double currValue);
            // The range is checked on the raw variable value before percent scaling, so the bounds
            // are in the units the user types.
            if (currValue > MaxValue || currValue < MinValue)
            {
                string format = "f" + m_digits.ToString();
                string message = string.Format("{0} {1} - {2}",
                        Resources.Strings.validation_outOfRange,
                        MinValue.ToString(format),MaxValue.ToString(format));


                strError = message;
                return false;
            }


            // The cast requires the property to hold a boxed double, otherwise it throws.
            var oldValue = (double)GetValueFromProperty();

            // Example: typing 25 with Percent set stores 0.25 in the property.
            if (m_isPercent)
                currValue = currValue / 100;

            // Writes, notifies and updates only when FNE returns true for the old and new values
            // with m_tolerance. Otherwise it returns false and nothing changes.
            if (Pelvira.Util.FNE(oldValue, currValue, m_tolerance))
            {
                SetValueToProperty(currValue);
                NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => Value));
                Pelvira.DatabaseServices.McObjectManager.UpdateAll();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the full set path on the current Value, so validation can also write to the
        /// document and the property.
        /// </summary>
        protected override string CalculateValueValidationError()
        {
            string strError = string.Empty;
            TryToSetNewValue(Value, out strError);
            return strError;
        }

        /// <summary>
        /// Обновление состояния элемента.
        /// </summary>
        public override void UpdateState()
        {
            // The delegate decides visibility on each UpdateState call.
            if (DoCheckVisibility != null)
            {
                IsVisible = DoCheckVisibility();

            }
            else
                IsVisible = true;
        }


    }
}
