using System;
using System.Globalization;
using System.Windows.Media.Effects;
using System.Windows.Data;

namespace Pelvira.Wpf.Converters
{
    /// <summary>
    /// Конвертер для вещественных чисел.
    /// Поддерживает типы: <seealso cref="System.Double"/>, <seealso cref="System.Single"/>.
    /// </summary>
    public class RealToStringConverter : ObjectToStringConverter
    {
        /// <summary>
        /// Длина дробной части при преобразовании числа в строку.
        /// </summary>
        /// <remarks>
        /// Фактически определяет максимальное число десятичных знаков в дробной части,
        /// причем при преобразовании число округляется до заданной длины дробной части.
        /// Если значение свойства меньше 0, то дробная часть числа не ограничивается.
        /// <para>Если значение не задается явным образом через XAML, то оно будет равно -1.</para>
        /// </remarks>
        public int FractionalPartSize { get; set; }

        /// <summary>
        /// Признак запрета удаления завершающих нулей при преобразовании вещественного числа 
        /// в строку.
        /// </summary>
        /// <remarks>
        /// Если значение свойства равно true, то при преобразовании вещественного числа в
        /// строку всегда используется количество десятичных знаков, заданное свойством
        /// <see cref="FractionalPartSize"/>. (то есть в конце строкового значения могут
        /// присутствовать завершающие нули, дополняющие длину дробной части)
        /// <para>Если значение свойства <see cref="FractionalPartSize"/> равно -1 (то есть
        /// длина дробной части при преобразовании не ограничывается), то значение свойства
        /// <see cref="UseFixedPointFormat"/> не учитывается.
        /// </para>
        /// <para>Если значение свойства не задается явным образом через XAML, то оно будет
        /// равно <i>false</i>.</para>
        /// </remarks>
        public bool UseFixedPointFormat { get; set; }

        /// <summary>
        /// Создает новый объект конвертера.
        /// </summary>
        public RealToStringConverter() : base()
        {
            // -1 means the fraction is not limited. Any negative value behaves the same way.
            FractionalPartSize = -1;
        }
        
        ///<inheritdoc />
        protected override object ConvertObjectToString(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            double doubleValue = 0;

            if (value is double)
            {
                doubleValue = (double)value;
            }

            else if (value is float)
            {
                // A float widens to double exactly. Because 0.1f is not exactly 0.1 as a double,
                // unlimited output may show extra digits.
                doubleValue = (float)value;
            }
            
            else 
            {
                return Binding.DoNothing;
            }

            // Если задано максимальное количество десятичных знаков после разделителя.
            if (FractionalPartSize >= 0)
            {
                //Если заданно использовать формат с фиксированной точкой.
                if (UseFixedPointFormat)
                {
                    // "F" pads with zeros. For example, 2.5 with size 2 gives "2.50", using the
                    // culture's decimal separator.
                    return doubleValue.ToString("F" + FractionalPartSize.ToString(), culture);
                }
                else
                {
                    //Создается строка с указанием формата выводимого числа.
                    //Слева от разделителем 0, сколько точно нужно, а после все, что будут.
                    string part = String.Empty.PadLeft(FractionalPartSize, '#');
                    // "#" drops trailing zeros. With size 2, 2.5 gives "2.5", 2.456 gives "2.46"
                    // and 3.0 gives "3". Size 0 gives the format "0.", which prints no fraction,
                    // so 2.7 gives "3".
                    return doubleValue.ToString("0." + part, culture);
                }
            }
            
            return doubleValue.ToString(culture);
        }

        ///<inheritdoc />
        protected override object ConvertStringToObject(string stringValue, Type targetType, object parameter, CultureInfo culture)
        {
            if (stringValue == null)
                return null;

            double doubleValue = 0;
           
            // Проверка на правильный формат вещественного числа.
            if (Util.ToDoubleEx(stringValue, out doubleValue))
            {
                // Если задано, что дробный остаток браться с ограничиванием, то остаток округляется до заданой длины. 
                if (FractionalPartSize >= 0)
                {
                    // Math.Round rounds halves to even by default. For example, 0.125 rounded to 2
                    // places gives 0.12.
                    doubleValue = Math.Round(doubleValue, FractionalPartSize);
                }

                // Если запрашивался тип флоат, то возвращается объект флоата.
                if (targetType == typeof(float))
                {
                    // Doubles outside the float range become infinity, and other values may lose
                    // precision.
                    return (float)doubleValue;
                }
                else
                {
                    // Any target other than float gets a double, including a null target type.
                    return doubleValue;
                }
            }
            
            return Binding.DoNothing;
        }

        ///<inheritdoc />
        protected override bool SupportsType(Type type)
        {
            return type == typeof(double) || type == typeof(float);
        }
    }


}
