using System;
using System.Windows;

namespace Pelvira.Wpf.Extensions
{
    /// <summary>
    /// Allows operation with styles of the framework components.
    /// </summary>
    public static class StyleExtensions
    {
        #region StyleExtensions Members
        /// <summary>
        /// Merging two styles into one.
        /// </summary>
        /// <param name="style1">Basic style.</param>
        /// <param name="style2">Style to merge.</param>
        public static void Merge(this Style style1, Style style2)
        {
            // Copies style2 and its whole BasedOn chain into style1 in place; style2 is not
            // changed.
            if (style1 == null)
                throw new ArgumentNullException(nameof(style1));
            if (style2 == null)
                throw new ArgumentNullException(nameof(style2));
            // Изменяем тип целевого объекта, чтобы обеспечить применение к целевому объекту в друх стилях.
            if (style1.TargetType.IsAssignableFrom(style2.TargetType))
                style1.TargetType = style2.TargetType;
            // Подключаем стиль наследования.
            if (style2.BasedOn != null)
                Merge(style1, style2.BasedOn);
            // Объединяем списки установок для части и триггеров.
            foreach (var setter in style2.Setters)
                style1.Setters.Add(setter);
            // Setters from the base styles are added before style2's own setters, because the
            // recursive merge of BasedOn runs first.
            foreach (var trigger in style2.Triggers)
                style1.Triggers.Add(trigger);
            // Добавляем элементы из словаря ресурсов.
            foreach (var key in style2.Resources.Keys)
                style1.Resources[key] = style2.Resources[key];
        }
        #endregion
    }
}
