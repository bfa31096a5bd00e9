using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Pelvira.Wpf.Converters
{
    /// <summary>
    /// Общий класс для всех конвертеров, преобразующих какое-либо свойство в 
    /// <see cref="Visibility"/>.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public abstract class VisibilityConverterBase :  MarkupExtension, IValueConverter
    {
        private bool inverse = false;

        /// <summary>
        /// Идентификатор, что необходимо инвертировать логику определения.
        /// </summary>
        public bool Inverse { get { return inverse; } set { inverse = value; } }

        /// <summary>
        /// Collapsed frees the layout space. Set Hidden to keep the space while the element is
        /// invisible.
        /// </summary>
        private Visibility falseValue = Visibility.Collapsed;

        
        /// <summary>
        /// Идентификатор значения <see cref="Visibility"/> в случае false.
        /// </summary>
        public Visibility FalseValue { get { return falseValue; } set { falseValue = value; } }
        
        /// <summary>
        /// Возвращает конвертер при вызове через расширение интерфейса разметки.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <inheritdoc />
        public object  Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool visible = IsVisibleValue(value);
            
            // Inverse only swaps which outcome gets Visible. The other outcome always gets
            // FalseValue, for example Inverse with true gives FalseValue.
            if (!inverse)
                return visible? Visibility.Visible : FalseValue;
            else
                return visible? FalseValue : Visibility.Visible;
        }
     
        /// <inheritdoc />
        public object  ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Visibility)
            {
                Visibility visibility = (Visibility)value;
                
                // FalseValue is not consulted here. Any state other than Visible, including
                // Hidden, counts as false (true when Inverse is set). The result is always a bool,
                // even for converters whose source is not a bool.
                if (!inverse)
                    return visibility == Visibility.Visible;
                else
                    return visibility != Visibility.Visible;
            }

            // Null or non-Visibility input throws rather than returning Binding.DoNothing.
            throw new ArgumentException("Value must be Visibility", "value");
        }
        
        /// <summary>
        /// Возвращает true, если объект значит, что элемент отображем.
        /// </summary>
        /// <param name="value">Объект для проверки.</param>
        /// <returns>True, если объект значит, что элемент отображем.</returns>
        protected abstract bool IsVisibleValue(object value);
    }
    
    /// <summary>
    /// Преобразователь bool в Visibility.
    /// </summary>
    /// <remarks>
    /// В случае False возвращает Visibility.Collapsed.
    /// </remarks>
    public class TrueToVisibilityConverter : VisibilityConverterBase
    {
        /// <inheritdoc />
        protected override bool IsVisibleValue(object value)
        {
            // Only a boxed bool is accepted. Null, including a nullable bool with no value,
            // throws.
            if (value is bool)
                return (bool)value;
            throw new ArgumentException("Value must be bool", "value");
        }
    }
    
    /// <summary>
    /// Преобразователь NotNull в Visibility.
    /// </summary>
    /// <remarks>
    /// В случае value == null возвращает Visibility.Collapsed.
    /// </remarks>
    public class NotNullToVisibilityConverter : VisibilityConverterBase
    {
        /// <inheritdoc />
        protected override bool IsVisibleValue(object value)
        {
            return value != null;
        }
    }

    /// <summary>
    /// Преобразователь из количества элементов в <see cref="Visibility"/>.
    /// </summary>
    /// <remarks>
    /// В случае, если свойство является пустой коллекцией возвращает <see cref="Visibility.Collapsed"/>.
    /// </remarks>
    public class EnumerableAnyToVisibilityConverter : VisibilityConverterBase
    {
        /// <inheritdoc />
        protected override bool IsVisibleValue(object value)
        {
            // Null hides the element. Any other value that is not enumerable throws.
            if (value == null)
                return false;
            IEnumerable iEnumerable = value as IEnumerable;
            if (iEnumerable == null)
                throw new ArgumentException("Value must be IEnumerable", "value");            
            // Only the first element is fetched, so the whole sequence is not walked. A lazy
            // sequence is still started on every update.
            if (!iEnumerable.GetEnumerator().MoveNext())
                return false;
            return true;
        }
    }

    /// <summary>
    /// Преобразователь непустой строки в <see cref="Visibility"/>.
    /// </summary>
    /// <remarks>
    /// В случае, если свойство является нулевым возвращает <see cref="Visibility.Collapsed"/>.
    /// </remarks>
    public class NonEmptyStringToVisibilityConverter : VisibilityConverterBase
    {
        /// <inheritdoc />
        protected override bool IsVisibleValue(object value)
        {
            // Non-string values, such as numbers, count as empty and hide the element.
            return !String.IsNullOrEmpty(value as string);
        }
    }
    
    /// <summary>
    /// Преобразователь ненулевого числа в <see cref="System.Windows.Visibility"/>.
    /// </summary>
    public class NonZeroToVisibilityConverter : VisibilityConverterBase
    {
        /// <inheritdoc />
        protected override bool IsVisibleValue(object value)
        {
            // Only a boxed int counts. Long, double, null and other number types all hide the
            // element.
            return value is int && (int)value != 0;
        }
    }
    
}
