using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Globalization;
namespace Pelvira.Wpf.Converters
{
    /// <summary>
    /// Базовый класс для конвертеров, работающих с объектами различных типов и приводящих 
    /// их к строковому предстваляению (и наоборот).
    /// </summary>
    [MarkupExtensionReturnType(typeof(ObjectToStringConverter))]
    public abstract class ObjectToStringConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// _sourceType is set only from XAML. _defaultSourceType is taken from the first non-null
        /// value seen by Convert and is never reset.
        /// </summary>
        private Object _lastValue;
        private Type _sourceType;
        private Type _defaultSourceType;

        /// <summary>
        /// Когда переопределен в производном классе, преобразует объект различных типов
        /// в строковое представление.
        /// </summary>
        /// <param name="value">Объект, подлежащий преобразованию.</param>
        /// <param name="targetType">Тип возвращаемого значения.</param>
        /// <param name="parameter">Дополнительный параметр.</param>
        /// <param name="culture">Текущая региональная информация.</param>
        /// <returns>Строковое представление объекта.</returns>
        protected abstract object ConvertObjectToString(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Когда переопределен в производном классе, преобразует строковое представление 
        /// объекта в объект заданного типа.
        /// </summary>
        /// <param name="stringValue">Строковое представление объекта.</param>
        /// <param name="targetType">Тип возвращаемого значения.</param>
        /// <param name="parameter">Дополнительный параметр.</param>
        /// <param name="culture">Текущая региональная информация.</param>
        /// <returns>Объект заданного типа.</returns>
        protected abstract object ConvertStringToObject(string stringValue, Type targetType, object parameter, CultureInfo culture);
        
        /// <summary>
        /// Когда переопределен в производном классе, возвращает признак поддержки конвертером
        /// преобразования объекта указанного типа (<paramref name="type"/>).
        /// </summary>
        /// <param name="type">Тип объекта, поддержка которого запрашивается.</param>
        /// <returns>Значение <b>true</b>, если тип поддерживается; в противном случае 
        /// <b>false</b>.</returns>
        protected abstract bool SupportsType(Type type);

        /// <summary>
        /// Once the value is marked invalid, reading gives null even though _lastValue still holds
        /// the old object. Any write marks it valid again.
        /// </summary>
        private object LastValue
        {
            get
            {
                if (!LastValueIsValid)
                    return null;

                return _lastValue;
            }
            set
            {
                _lastValue = value;
                LastValueIsValid = true;
            }
        }

        private bool LastValueIsValid { get; set; }

        /// <summary>
        /// Тип источника данных, из которого (или в который) происходит преобразование.
        /// </summary>
        /// <remarks>
        /// Если значение свойства не задавалось явным образом через XAML, то его значение
        /// соответствует типу объекта, задаваемого в конвертере (так при вызове метода 
        /// <see cref="Convert"/> параметр <i>value</i> может иметь любой тип, поддерживаемый
        /// конвертером, а после преобразования объект этого типа будет сохранен в 
        /// <see cref="SourceType"/>.
        /// <para>При обратном преобразовании (через вызов метода 
        /// <see cref="ConvertBack"/>) параметр <i>targetType</i> может быть равен типу, указанному
        /// в <see cref="SourceType"/>.</para>
        /// <para>Если в коде XAML задается свойство <see cref="SourceType"/>, то в дальнейшем
        /// в методах <see cref="Convert"/> и <see cref="ConvertBack"/> будут обрабатываться
        /// только объекты соответствующего типа.</para>
        /// </remarks>
        public Type SourceType 
        {
            get { return _sourceType ?? _defaultSourceType; }
            set 
            {
                // A type the derived class does not support is ignored, and the previous setting
                // stays. Null clears the explicit type so the default from Convert applies again.
                if(value == null || SupportsType(value))
                    _sourceType = value;
            }
        }

        /// <summary>
        /// Признак использования обработки свойства <see cref="Binding.FallbackValue"/> 
        /// при обработке изменения значения объекта.
        /// </summary>
        public bool PropertyChangedSpecialBehaviorEnabled { get; set; }
        
        /// <summary>
        /// Признак использования региональных настроек, заданных в привязке (класе 
        /// <see cref="Binding"/> или <see cref="MultiBinding"/>) вместо установленных
        /// в виндовс.
        /// </summary>
        public bool UseBindingCulture { get; set; }

        /// <summary>
        /// Создает новый объект конвертера.
        /// </summary>
        public ObjectToStringConverter()
        {
            
        }

        /// <summary>
        /// Преобразует значение объекта в другую форму.
        /// </summary>
        /// <param name="value">Значение, полученное из исходного источника данных привязки.</param>
        /// <param name="targetType">Тип значения привязки цели.</param>
        /// <param name="parameter">Необязательный параметр.</param>
        /// <param name="culture">Целевой язык и региональные параметры.</param>
        /// <returns>Преобразованное значение.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unsupported value types and non-string targets return Binding.DoNothing, which
            // leaves the target unchanged. Null is passed on to the derived class.
            if (value != null && !SupportsType(value.GetType()))
                return Binding.DoNothing;

            if (targetType != typeof(String))
                return Binding.DoNothing;

            // The first non-null value decides the default type. Later values of another supported
            // type do not change it.
            if (_defaultSourceType == null && value != null)
                _defaultSourceType = value.GetType();

            // A Convert that brings back the value just stored by ConvertBack is skipped once, so
            // the text being edited is not replaced by its formatted form. Clearing the flag means
            // the next equal value is converted normally.
            if (PropertyChangedSpecialBehaviorEnabled && LastValueIsValid)
            {
                    // Equals covers boxed values with equal contents. The reference check below
                    // also matches when both the stored result and the value are null.
                    bool valueEquals = LastValue != null && LastValue.Equals(value);
                    // Если значение не менялось, то считаем, что метод вызван из-за обновления
                    // привязки к объекту.
                    // Фактически, в этом случае срабатывает FallbackValue, который игнорируется.
                    if (LastValue == value || valueEquals)
                    {
                        LastValueIsValid = false;
                        return Binding.DoNothing;
                    }
            }

            // Unless UseBindingCulture is set, the binding's culture is ignored in favour of
            // Util.GetCulture(). ConvertBack makes the same choice, so both directions use one
            // culture.
            CultureInfo cultureInfo = UseBindingCulture ? culture : Util.GetCulture();

            return ConvertObjectToString(value, targetType, parameter, cultureInfo);
        }
        
        /// <summary>
        /// Преобразует привязанное значение целевого объекта обратно в значение исходного объекта.
        /// </summary>
        /// <param name="value">Значение, которое привязка целевого объекта генерирует в источнике.</param>
        /// <param name="targetType">Тип создаваемого значения.</param>
        /// <param name="parameter">Необязательный параметр.</param>
        /// <param name="culture">Целевой язык и региональные параметры.</param>
        /// <returns>Преобразованное значение.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && !(value is String))
                return Binding.DoNothing;

            if (targetType == null)
                return Binding.DoNothing;

            if(!SupportsType(targetType) && targetType != typeof(object))
                return Binding.DoNothing;

            // SourceType can still be null here if no type was set and Convert has not yet seen a
            // non-null value. In that case the derived class receives a null target type.
            if (targetType == typeof(object))
                targetType = this.SourceType;

            CultureInfo cultureInfo = UseBindingCulture ? culture : Util.GetCulture();
            // Earlier checks leave value as null or a string, so this cast cannot fail.
            object result = ConvertStringToObject((string)value, targetType, parameter, cultureInfo);

            if (PropertyChangedSpecialBehaviorEnabled)
            {
                // Binding.DoNothing results, such as failed parses, are not stored, and the
                // previous LastValue stays. Every other result is stored, null included.
                if (result == null || !result.Equals(Binding.DoNothing))
                    LastValue = result;
            }

            return result;
        }

        /// <summary>
        /// Возвращает конвертер при вызове через расширение интерфейса разметки.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The converter holds state (LastValue, the default type), so bindings that share one
            // instance also share that state.
            return this;
        }
    }
}
