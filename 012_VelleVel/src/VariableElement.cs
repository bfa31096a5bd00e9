using System.Reflection;

using Pelvira;
using Pelvira.Mc3D;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DatabaseServices.DocumentVariables;

using Pelvira.DatabaseServices.Constraints;

using VelleVel.Resources;
#pragma warning disable 618

namespace VelleVel
{
    using System;

    /// <summary>
    /// Binds a numeric property of the owner to an expression held in the document variables
    /// manager. The expression is checked against a range before it is written to the property.
    /// </summary>
    internal class VariableElement : BindingElement
    {
        /// <summary>
        /// Получает значение, показывающее состояние видимости переключателя.
        /// Это свойство зависит от значений свойств конкретного класса, так что необходим
        /// делегат, которые проверяет состояние класса для определения видимости переключателя.
        /// Если делегат вернул значение false, то видимость переключателя устанавливается 
        /// в состояние false.
        /// </summary>
        public CheckVisibility DoCheckVisibility;
        /// <summary>
        /// Динамически возвращаемое минимальное значение. Если делегат задан,
        /// он имеет приоритет над значением m_minValue.
        /// </summary>
        public GetDynamicMinimalValue DoGetDynamicMinimalValue;
        /// <summary>
        /// Возвращает идентификатор объекта, связанного с элементом управления
        /// </summary>
        public GetObjectId DoGetObjectId;

        /// <summary>
        /// минимальное значение
        /// </summary>
        public double MinValue
        {
            // The dynamic minimum, when set, takes precedence over the stored minimum.
            get
            {
                if (DoGetDynamicMinimalValue == null)
                    return m_minValue;
                return DoGetDynamicMinimalValue();
            }
            set => m_minValue = value;
        }

        /// <summary>
        /// набор процентов
        /// </summary>
        public bool Percent
        {
            get => m_isPercent;
            set => m_isPercent = value;
        }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        public double MaxValue
        {
            get => m_maxValue;
            set => m_maxValue = value;
        }

        /// <summary>
        /// точность
        /// </summary>
        public double Digits
        {
            get => m_digits;
            set => m_digits = value;
        }

        /// <summary>
        /// допуск
        /// </summary>
        public double Tolerance
        {
            get => m_tolerance;
            set => m_tolerance = value;
        }

        private bool m_isPercent;
        private double m_tolerance = Service.dTol3d;
        private double m_maxValue = 5e+07;
        private double m_digits = 4;
        private UIElementInfo.UIElementInfoBuilder m_uiElementInfoBuilder;
        private SmSheetMetalFeature m_sheetMetalFeature;
        private double m_minValue;
        private object m_inputValue;


        /// <summary>
        /// Here the feature itself owns the property being bound.
        /// </summary>
        public VariableElement(SmSheetMetalFeature owner, GetObjectId onGetObjectId,
            string fieldName, int commandId, string name) : base(owner)
        {
            m_sheetMetalFeature = owner;
            Initial(owner, onGetObjectId, fieldName, commandId, name);
        }

        /// <summary>
        /// Here the property belongs to a separate object, but the document variables are still
        /// taken from smf.
        /// </summary>
        public VariableElement(SmSheetMetalFeature smf, object owner, GetObjectId onGetObjectId,
            string fieldName, int commandId, string name) : base(owner)
        {
            m_sheetMetalFeature = smf;
            Initial(owner, onGetObjectId, fieldName, commandId, name);
        }
        /// <summary>
        /// Инициализация элемента управления
        /// </summary>
        /// <param name="owner">владелец</param>
        /// <param name="onGetObjectId">делегат, возвращающий идентификатор
        /// объекта, на который ссылается управляющая переменная</param>
        /// <param name="fieldName">имя поля</param>
        /// <param name="commandId">id команды</param>
        /// <param name="name">локализованное имя</param>
        public void Initial(object owner, GetObjectId onGetObjectId,
            string fieldName, int commandId, string name)
        {
            DoGetObjectId = onGetObjectId;
            // Throws if the property is not found or no object-id delegate was given, so Value can
            // rely on both.
            m_propertyInfo = owner.GetType().GetProperty(fieldName);
            if (m_propertyInfo == null || onGetObjectId == null)
            {
                throw new Exception($"Не удалось получить свойство {fieldName} объекта {owner.GetType().Name}");
            }

            m_uiElementInfoBuilder = new UIElementInfo.UIElementInfoBuilder();
            m_uiElementInfoBuilder.SetLocalName(name);
            m_uiElementInfoBuilder.SetIdCommand(commandId);
            m_uIElementInfo = m_uiElementInfoBuilder.Build();
        }

        /// <summary>
        /// Установить сокращение, которое используется в командной строке
        /// </summary>
        /// <param name="abbreviation">Сокращение</param>
        public void SetAbbreviation(string abbreviation)
        {
            // The info object is rebuilt after each setter, because UIElementInfo is immutable.
            m_uiElementInfoBuilder.SetConsoleAbbreviation(abbreviation);
            m_uIElementInfo = m_uiElementInfoBuilder.Build();
        }

        /// <summary>
        /// Установить категорию элемента.
        /// Категория может быть основана на локализованном значении заголовка команды
        /// </summary>
        /// <param name="category">Категория элемента</param>
        public VariableElement SetCategory(string category)
        {
            m_uiElementInfoBuilder.SetCategory(category);
            m_uIElementInfo = m_uiElementInfoBuilder.Build();
            return this;
        }

        /// <summary>
        /// Получить выражение переменной, привязанной к чертежу (документу)
        /// выбранной модели
        /// </summary>
        public override object Value
        {
            // The expression is read from the document once and cached in m_inputValue. Exceptions
            // are logged and the cached value, possibly null, is returned. An empty string is
            // returned when there is no manager or no id delegate.
            get
            {
                try
                {
                    if (m_inputValue == null)
                    {
                        var docVariablesManager = m_sheetMetalFeature.ID.IdHostDoc
                            .GetObjectOfType<McDocument>()?
                            .GetDocumentVariablesManager(Constraint2dNetType.Development);

                        if (docVariablesManager == null) return string.Empty;
                        if (DoGetObjectId == null) return string.Empty;
                        var objId = DoGetObjectId();
                        if (!objId.IsNull)
                        {
                            m_inputValue = docVariablesManager.GetVariableExpression(objId);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
                return m_inputValue;
            }

            // The sequence is: set the expression, read its evaluated number, check the range,
            // convert a percent, and write to the property only if the value differs by more than
            // the tolerance. Each failure leaves an error message in Errors and the property
            // unchanged.
            set
            {
                // The raw input is cached even if it later fails validation, so the field shows
                // what was typed.
                m_inputValue = value;
                var docVariablesManager = m_sheetMetalFeature.ID.IdHostDoc
                    .GetObjectOfType<McDocument>()?
                    .GetDocumentVariablesManager(Constraint2dNetType.Development);

                if (docVariablesManager == null) return;
                if (DoGetObjectId == null) return;

                var objId = DoGetObjectId.Invoke();
                if (objId.IsNull) return;

                // Any earlier error is cleared before the new expression is evaluated.
                Errors[Util.GetNameOf(() => Value)] = string.Empty;
                if(!docVariablesManager.SetVariableExpression(objId, value.ToString()))
                {
                    Errors[Util.GetNameOf(() => Value)] = Strings.evaluate_variable_expression;
                    return;
                }

                docVariablesManager.GetVariableValue(objId, out double newValue);
                if (newValue > m_maxValue || newValue < MinValue)
                {
                    // The range in the message uses Digits decimals. For example, with Digits 4 it
                    // reads "0.0001 - 50000000.0000".
                    string format = "f" + m_digits.ToString();
                    string text = $"{Strings.validation_outOfRange} {MinValue.ToString(format)} - {MaxValue.ToString(format)}";
                    Errors[Util.GetNameOf(() => Value)] = text;
                    return;
                }
                var currentValue = (double) GetValueFromProperty();
                // For a percent element, 50 becomes 0.5 before it is compared and stored. The
                // range check above uses the value before this division.
                if (m_isPercent)
                    newValue /= 100;
                // A value within tolerance of the current one is neither written nor notified,
                // which avoids a needless rebuild.
                if (!Util.FNE(currentValue, newValue, m_tolerance)) return;
                SetValueToProperty(newValue);
                NotifyPropertyChanged(Util.GetNameOf(()=>Value));
                McObjectManager.UpdateAll();
            }
        }

        /// <summary>
        /// обновление состояния элемента при таком условии:
        /// если делегат-проверка состояния видимости присоединен, то использу его,
        /// если нет, то установить видимость его состояния в true.
        /// </summary>
        public override void UpdateState()
        {
            if (DoCheckVisibility != null)
            {
                IsVisible = DoCheckVisibility();
            }
            else
            {
                IsVisible = true;
            }
        }

        #region делегаты

        /// <summary>
        /// Проверка состояния видимости переключателя
        /// </summary>
        /// <returns>состояние видимости(true)/не видимости(false)</returns>
        public delegate bool CheckVisibility();

        /// <summary>
        /// Установка свойства минимального значения переключателя
        /// </summary>
        public delegate double GetDynamicMinimalValue();

        /// <summary>
        /// Получение идентификатора связанного объекта
        /// </summary>
        public delegate McObjectId GetObjectId();

        #endregion
    }
}
