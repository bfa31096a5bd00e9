using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using Pelvira;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.MarkupExtensions
{
    /// <summary>
    /// Extends functionality of <see cref="StaticResourceExtension"/>. Allows load styles, merge them
    /// and return result merged style to apply to the target.
    /// </summary>
    [MarkupExtensionReturnType(typeof(Style))]
    public class MergedStyleExtension : MarkupExtension
    {
        #region MergedStyleExtension Members
        /// <summary>
        /// Allows load styles, merge them and return result merged style to apply to the target.
        /// </summary>
        public MergedStyleExtension() { }

        /// <summary>
        /// Backing store for Style1 to Style5; slot N-1 holds StyleN, and null slots are skipped
        /// when merging.
        /// </summary>
        private Style[] StylesPrivate { get; } = new Style[5];

        /// <summary>
        /// Gets or sets the first style to merge.
        /// </summary>
        public Style Style1
        {
            get { return StylesPrivate[0]; }
            set { StylesPrivate[0] = value; }
        }

        /// <summary>
        /// Gets or sets the second style to merge.
        /// </summary>
        public Style Style2
        {
            get { return StylesPrivate[1]; }
            set { StylesPrivate[1] = value; }
        }

        /// <summary>
        /// Gets or sets the third style to merge.
        /// </summary>
        public Style Style3
        {
            get { return StylesPrivate[2]; }
            set { StylesPrivate[2] = value; }
        }

        /// <summary>
        /// Gets or sets the 4th style to merge.
        /// </summary>
        public Style Style4
        {
            get { return StylesPrivate[3]; }
            set { StylesPrivate[3] = value; }
        }

        /// <summary>
        /// Gets or sets the 5th style to merge.
        /// </summary>
        public Style Style5
        {
            get { return StylesPrivate[4]; }
            set { StylesPrivate[4] = value; }
        }

        /// <summary>
        /// Copies the style's resources, setters and triggers into a new Style so the later merge
        /// does not change the source styles. The BasedOn chain is cloned recursively; returns null
        /// on null input or on a BasedOn whose target type is not a base of this one.
        /// </summary>
        private static Style CloneStyle(Style style)
        {
            if (style == null)
                return null;

            var result = new Style(style.TargetType);
            if (style.BasedOn != null)
            {
                // A base style must target the same type or a base type; otherwise the error is
                // reported and null is returned instead of throwing.
                if (!style.BasedOn.TargetType.IsAssignableFrom(style.TargetType))
                {
                    McContext.DebugOutputMessage(new InvalidOperationException("Стиль с целевым типом " + style.BasedOn.TargetType + " не может быть базовым для стиля с целевым типом " + style.TargetType + "."));
                    return null;
                }

                // The base is cloned too, because DisassembleStyles later clears BasedOn on every
                // style in the chain.
                result.BasedOn = CloneStyle(style.BasedOn);
            }

            foreach (var key in style.Resources.Keys)
                result.Resources.Add(key, style.Resources[key]);
            foreach (var setter in style.Setters)
                result.Setters.Add(setter);
            foreach (var trigger in style.Triggers)
                result.Triggers.Add(trigger);

            return result;
        }

        /// <summary>
        /// Appends style2's content into style1 in place. Null or unequal target types are reported
        /// and skipped, so nothing is merged.
        /// </summary>
        private static void MergeStyles(Style style1, Style style2)
        {
            if (style1 == null)
            {
                McContext.DebugOutputMessage(new ArgumentNullException(nameof(style1)));
                return;
            }
            if (style2 == null)
            {
                McContext.DebugOutputMessage(new ArgumentNullException(nameof(style2)));
                return;
            }
            if (!style1.TargetType.Equals(style2.TargetType))
            {
                McContext.DebugOutputMessage(new InvalidOperationException("Стили не могут быть объединены из-за несовместимости целевых типов."));
                return;
            }

            // A resource key already present in style1 is replaced by the value from style2.
            foreach (var key in style2.Resources.Keys)
                style1.Resources[key] = style2.Resources[key];
            foreach (var setter in style2.Setters)
                style1.Setters.Add(setter);
            foreach (var trigger in style2.Triggers)
                style1.Triggers.Add(trigger);
        }

        /// <summary>
        /// Flattens each BasedOn chain into a list, with ancestors placed before the style that
        /// uses them, and clears every BasedOn link. Example: for A based on B based on C, the
        /// output is C, B, A.
        /// </summary>
        private static List<Style> DisassembleStyles(IEnumerable<Style> styles)
        {
            if (styles == null)
                return null;

            var disassembledStyles = new List<Style>();
            foreach (var style in styles)
            {
                if (style == null)
                    continue;

                // Добавляем стиль
                disassembledStyles.Add(style);

                var currentStyle = style.BasedOn;
                if (currentStyle != null)
                    style.BasedOn = null;

                // Every ancestor is inserted at this same index, so each new ancestor goes in
                // front of the ones inserted before it. The deepest base therefore ends up first.
                var clonedStyleIndex = disassembledStyles.Count - 1;
                while (currentStyle != null)
                {
                    // Вставляем родительский стиль перед текущим.
                    disassembledStyles.Insert(clonedStyleIndex, currentStyle);

                    // Переходим к следующему родительскому стилю.
                    var nextStyle = currentStyle.BasedOn;
                    currentStyle.BasedOn = null;
                    currentStyle = nextStyle;
                }
            }
            return disassembledStyles;
        }

        /// <summary>
        /// Groups styles by target type into lists ordered from the most derived type to the base
        /// type. Returns null if two target types are unrelated.
        /// </summary>
        private static List<List<Style>> SortStyles(IEnumerable<Style> styles)
        {
            if (styles == null)
                return null;

            var sortedStyles = new List<List<Style>>();
            foreach (var currentStyle in styles)
            {
                if (currentStyle == null)
                    continue;

                var defaultInsertion = true;
                int i;
                for (i = 0; i < sortedStyles.Count; ++i)
                {
                    // Each group is keyed by the target type of its first style.
                    Type sortedStyleType = sortedStyles[i][0].TargetType;

                    if (sortedStyleType.Equals(currentStyle.TargetType))
                    {
                        // Вставляем в существующий список
                        defaultInsertion = false;
                        break;
                    }

                    // A style whose type is a base of this group's type gets a new group in front
                    // of it.
                    if (currentStyle.TargetType.IsAssignableFrom(sortedStyleType))
                    {
                        defaultInsertion = true;
                        break;
                    }

                    // When the loop reaches this point, the current type must derive from the
                    // group's type for the scan to go on. Any other relation aborts the whole
                    // sort.
                    if (!currentStyle.TargetType.IsSubclassOf(sortedStyleType))
                    {
                        McContext.DebugOutputMessage(new InvalidOperationException("Тип " + currentStyle.TargetType + " не является родственным типу " + sortedStyleType + "."));
                        return null;
                    }
                }
                if (defaultInsertion)
                {
                    // Создаем новый список
                    var newDestTypeList = new List<Style> { currentStyle };
                    sortedStyles.Insert(i, newDestTypeList);
                }
                else
                {
                    sortedStyles[i].Add(currentStyle);
                }
            }
            return sortedStyles;
        }

        /// <summary>
        /// Clones the inputs, flattens their inheritance chains, groups them by target type, merges
        /// each group, and chains the groups through BasedOn. Returns null for null input, no
        /// styles, or incompatible types.
        /// </summary>
        public static Style Merge(IEnumerable<Style> styles)
        {
            if (styles == null)
                return null;

            // Клонируем стили
            var clonedStyles = new List<Style>();
            foreach (var style in styles)
                if (style != null)
                    clonedStyles.Add(CloneStyle(style));

            // Если стиль всего один, то возвращаем его.
            if (clonedStyles.Count == 0)
                return null;
            // A single style is returned as its clone, with its inheritance chain kept rather than
            // flattened.
            if (clonedStyles.Count == 1)
                return clonedStyles[0];

            clonedStyles = DisassembleStyles(clonedStyles);

            // A null here can come from a CloneStyle that returned null, because SortStyles skips
            // null entries.
            var resultStyles = SortStyles(clonedStyles);
            if (resultStyles == null)
                return null;

            Style resultingStyle = null;
            foreach (var destTypeList in resultStyles)
            {
                // The first style of each group receives the rest of the group, in list order, so
                // later setters are added after earlier ones.
                var currentStyle = destTypeList[0];
                destTypeList.RemoveAt(0);
                foreach (var otherStyle in destTypeList)
                    MergeStyles(currentStyle, otherStyle);

                // Each group becomes BasedOn the previous one, so the last group in the sorted
                // order is the style that is returned.
                if (resultingStyle != null)
                    currentStyle.BasedOn = resultingStyle;
                resultingStyle = currentStyle;
            }

            return resultingStyle;
        }

        #endregion

        #region MarkupExtension Members
        /// <summary>
        /// When implemented in a derived class, returns an object that is set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // All five slots are passed. Unset slots are null and are ignored by Merge.
            return MergedStyleExtension.Merge(StylesPrivate);
        }
        #endregion
    }
}
