using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using VelleVel.Resources;
using System.Windows.Data;

namespace VelleVel
{
    using Math = System.Math; // here, so it comes before the native stand-in of the same name in the global namespace
    /// <summary>
    /// Числовое вещественное значение
    /// </summary>
    internal class NumberElement : BindingElement
    {
        #region поля

        /// <summary>
        /// The builder is kept so that range, digits, converter and tolerance are read live on each
        /// use.
        /// </summary>
        NumberElementBuilder m_builder;

        /// <summary>
        /// Входное значение
        /// </summary>
        object m_inputValue;
        #endregion

        #region конструкторы

        /// <summary>
        /// Конструктор 
        /// </summary>
        /// <param name="builder">Настройки</param>
        NumberElement(NumberElementBuilder builder)
            : base(builder)
        {
            m_builder = builder;
        }

        /// <summary>
        /// Создать строителя
        /// </summary>
        /// <typeparam name="T">Тип владельца</typeparam>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="expression">Лямбда-выражение для получения имени свойства</param>
        /// <returns>Строитель NumberElementBuilder</returns>
        public static NumberElementBuilder Create<T>(object owner, Expression<Func<T>> expression)
        {
            return new NumberElementBuilder(owner, Pelvira.Util.GetNameOf(expression));
        }

        #endregion конструкторы

        #region свойства

        private bool MinValueIsMinStep
        {
            get;
            set;
        }

        private double MinValue
        {
            get
            {
                if (MinValueIsMinStep)
                {
                    return MinStep;
                }

                return m_builder.MinValue;
            }
        }

        private double MinStep
        {
            get
            {
                // With Digits = 4 this gives 1 / 10^4 = 0.0001.
                return 1.0 / Math.Pow(10.0, m_builder.Digits);
            }
        }

        #endregion свойства

        #region Value

        /// <summary>Возвращает или задает значение, отображаемое в строке ввода данных</summary>
        public override object Value
        {
            get
            {
                try
                {
                    // Cached input is replaced from the property only when nothing is cached yet
                    // or when the element always displays the property value.
                    if (null == m_inputValue || m_builder.IsDisplayPropertyValue)
                    {
                        m_inputValue = GetConvertPropertyValue();
                    }
                }
                catch (Exception e)
                {
                    // A failed conversion is logged, and the last cached input is returned.
                    Logger.LogError(e);
                }

                return m_inputValue;
            }
            set
            {
                // Stored before validation, so rejected input stays visible in the field.
                m_inputValue = value;
                var errors = new List<string>();
                string keyValue = Pelvira.Util.GetNameOf(() => Value);
                // The error is cleared first. The finally block then sets it again from this
                // attempt only.
                Errors[keyValue] = string.Empty;
                try
                {
                    // ConvertBack receives the same ConverterParameterFunc() parameter as Convert.
                    // A conversion exception or a failed cast to double
                    // is reported as invalid input.
                    double numValue = (double)m_builder.Converter.ConvertBack(value, typeof(double), m_builder.ConverterParameterFunc(), CultureInfo.InvariantCulture);
                    string checkRange = CheckOutOfRange(numValue);

                    if (string.IsNullOrEmpty(checkRange))
                    {
                        var propertyValue = (double)GetValueFromProperty();
                        // The property is written only when the new value differs by more than
                        // Tolerance, so re-entering an equal value causes no write or
                        // notification.
                        if (Pelvira.Util.FNE(numValue, propertyValue, m_builder.Tolerance))
                        {
                            SetValueToProperty(numValue);
                            NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => Value));
                        }
                    }
                    else
                    {
                        errors.Add(checkRange);
                    }
                }
                catch
                {
                    errors.Add(Strings.validation_invalidInput);
                }
                finally
                {
                    // An empty list clears the error, and several messages are joined with "\n\r".
                    Errors[keyValue] = string.Join("\n\r", errors);
                }
            }
        }
        #endregion Value        

        /// <summary>
        /// Обновить состояние
        /// </summary>
        public override void UpdateState()
        {
            base.UpdateState();
            object value = GetConvertPropertyValue();
            // Only in display-property mode does a state update overwrite what the user typed.
            // Otherwise the typed text survives external changes to the property.
            if (m_builder.IsDisplayPropertyValue && !Equals(value, m_inputValue))
            {
                m_inputValue = value;
                NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => Value));
            }
        }

        /// <summary>
        /// Получить преобразованное для пользовательского интерфейса значение
        /// </summary>
        /// <returns>Преобразованное для пользовательского интерфейса значение</returns>
        private object GetConvertPropertyValue()
        {
            var propertyValue = GetValueFromProperty();
            return m_builder.Converter.Convert(propertyValue, typeof(double), m_builder.ConverterParameterFunc(), CultureInfo.InvariantCulture);
        }

        private string CheckOutOfRange(double value)
        {
            try
            {
                // Both bounds are inclusive. MinValue may call the builder's delegate on every
                // check, so the lower bound can follow other parameters.
                if (value > m_builder.MaxValue || value < MinValue)
                {
                    // For example Digits = 4 gives the format "f4", so 0 is shown as 0.0000 in the
                    // current culture.
                    string digits = $"f{m_builder.Digits}";
                    return $"{Strings.validation_outOfRange} {MinValue.ToString(digits)} - {m_builder.MaxValue.ToString(digits)}";
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }


            return string.Empty;
        }

        /// <summary>
        /// Строитель для класса <see cref="NumberElement"/>
        /// </summary>
        public class NumberElementBuilder : BindingElementBuilder<NumberElementBuilder>
        {
            #region делегаты

            /// <summary>
            /// Делегат получения минимального значения
            /// </summary>
            /// <returns>Минимальное значение</returns>
            public delegate double GetMinimalValue();

            /// <summary>
            /// Делегат получения минимального значения
            /// </summary>
            public GetMinimalValue doGetMinimalValue;

            #endregion делегаты

            #region поля

            /// <summary>
            /// Минимальное значение
            /// </summary>
            double m_minValue;

            #endregion поля

            #region конструктор

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="owner">Владелец свойства</param>
            /// <param name="propertyName">Имя числового свойства</param>
            public NumberElementBuilder(object owner, string propertyName)
                : base(owner, propertyName)
            {
                if (PropertyInfo.PropertyType != typeof(double))
                {
                    throw new ArgumentException(
                        $"Свойство с именем {propertyName} имеет тип {PropertyInfo.PropertyType}, ожидаемый тип double");
                }

                Converter = new ObjectToDoubleConverter();
                // Defaults: max 50000000, tolerance dTol3d, 4 digits, and a min of 0 until
                // SetMinValue is called.
                MaxValue = 50000000.0;
                Tolerance = Pelvira.Mc3D.Service.dTol3d;
                Digits = 4;
                // The lambda reads Digits when it is called, so a later SetDigits still reaches
                // the converter.
                ConverterParameterFunc = () => Digits;
            }

            #endregion конструктор

            #region свойства

            /// <summary>Возвращает или задает преобразователь, применяющийся при установке значений в эти свойства или при выводе значений из этих свойств.</summary>
            public IValueConverter Converter
            {
                get;
                private set;
            }

            /// <summary>
            /// Возвращает минимальное значение.
            /// </summary>
            public double MinValue
            {
                get
                {
                    double minValue = m_minValue;

                    // When a delegate is set, its result replaces the fixed minimum entirely.
                    if(doGetMinimalValue != null)
                    {
                        minValue = doGetMinimalValue();
                    }

                    return minValue;
                }
            }

            /// <summary>
            /// Возвращает максимальное значение.
            /// </summary>
            public double MaxValue
            {
                get;
                private set;
            }

            /// <summary>
            /// Возвращает точность сравнения.
            /// </summary>
            public double Tolerance
            {
                get;
                private set;
            }

            /// <summary>
            /// Возвращает цифры.
            /// </summary>
            public int Digits
            {
                get;
                private set;
            }

            /// <summary>
            /// Возвращает или задает параметр преобразователя, применяющийся при установке значений в эти свойства или при выводе значений из этих свойств.
            /// </summary>
            public Func<object> ConverterParameterFunc
            {
                get;
                private set;
            }

            /// <summary>
            /// Возвращает или задает показ значения определенного свойства.
            /// </summary>
            public bool IsDisplayPropertyValue
            {
                get;
                private set;
            }

            #endregion свойства

            #region функции

            /// <summary>
            /// Устанавливает мин значение.
            /// </summary>
            /// <param name="value">Значение.</param>
            /// <param name="onGetMinimalValue">Делегат получения минимального значения</param>
            /// <returns>Строитель NumberElementBuilder.</returns>
            public NumberElementBuilder SetMinValue(double value, GetMinimalValue onGetMinimalValue = null)
            {
                m_minValue = value;
                // Passing no delegate clears any delegate set before.
                doGetMinimalValue = onGetMinimalValue;
                return this;
            }

            /// <summary>
            /// Устанавливает макс значение.
            /// </summary>
            /// <param name="value">Значение.</param>
            /// <returns>Строитель NumberElementBuilder.</returns>
            public NumberElementBuilder SetMaxValue(double value)
            {
                MaxValue = value;
                return this;
            }

            /// <summary>
            /// Устанавливает точность сравнения.
            /// </summary>
            /// <param name="value">Значение.</param>
            /// <returns>Строитель NumberElementBuilder.</returns>
            public NumberElementBuilder SetTolerance(double value)
            {
                Tolerance = value;
                return this;
            }

            /// <summary>
            /// Устанавливает цифры.
            /// </summary>
            /// <param name="value">Значение.</param>
            /// <returns>Строитель NumberElementBuilder.</returns>
            public NumberElementBuilder SetDigits(int value)
            {
                // Digits also sets the rounding format of the range message.
                Digits = value;
                return this;
            }

            /// <summary>
            /// Устанавливает тип преобразователя.
            /// </summary>
            /// <typeparam name="TConverter">Тип преобразователя.</typeparam>
            /// <returns>Строитель NumberElementBuilder.</returns>
            public NumberElementBuilder UseConverter<TConverter>() where TConverter : IValueConverter, new()
            {
                Converter = new TConverter();
                return this;
            }

            /// <summary>
            /// Устанавливает тип преобразователя и делегат, возвращающий параметры.
            /// </summary>
            /// <typeparam name="TConverter">Тип преобразователя.</typeparam>
            /// <param name="func">Делегат, возвращающий параметры.</param>
            /// <returns>Строитель NumberElementBuilder.</returns>
            public NumberElementBuilder UseConverter<TConverter>(Func<object> func) where TConverter : IValueConverter, new()
            {
                Converter = new TConverter();
                // A null func keeps the current parameter, which is Digits by default.
                if (func != null)
                {
                    ConverterParameterFunc = func;
                }
                return this;
            }

            /// <summary>
            /// Разрешает показ значения определенного свойства.
            /// </summary>
            /// <returns>Строитель NumberElementBuilder.</returns>
            public NumberElementBuilder DisplayPropertyValue()
            {
                IsDisplayPropertyValue = true;
                return this;
            }

            /// <summary>Строит элемент NumberElement.</summary>
            /// <returns>Созданный элемент NumberElement.</returns>
            public NumberElement Build()
            {
                CreateUIElementInfo();
                return new NumberElement(this);
            }
            #endregion функции
        }
    }
}
