using System.Collections;
using System.ComponentModel;

namespace Pelvira.Wpf.Converters
{
    /// <summary>
    /// Преобразователь типов, использующий список предопределенных значений.
    /// </summary>
    public class StandardValuesTypeConverter : TypeConverter
    {
        /// <summary>
        /// Коллекция стандартных значений типа.
        /// </summary>
        protected ICollection m_StandardValues;

        /// <summary>
        /// Создает новый объект конвертера.
        /// </summary>
        public StandardValuesTypeConverter(ICollection values)
            : base()
        {
            // The collection is kept by reference, not copied, so later changes to it show up in
            // the editor. Null is accepted.
            m_StandardValues = values;
        }

        /// <summary>
        /// Коллекция стандартных значений типа.
        /// </summary>
        public ICollection StandardValues { get { return m_StandardValues; } set { m_StandardValues = value; } }

        /// <summary>
        /// Возвращает значения из коллекции <see cref="StandardValues"/>.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A new wrapper is built on every call, so a collection replaced through
            // StandardValues is picked up the next time.
            return new StandardValuesCollection(StandardValues);
        }


        /// <summary>
        /// Всегда возвращает значение true.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // GetStandardValuesExclusive is not overridden, so it keeps the base false and the
            // editor also accepts values outside the list.
            return true;
        }

    }
}
