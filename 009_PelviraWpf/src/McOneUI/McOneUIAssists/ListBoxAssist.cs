/*
 * Registers three inheritable attached Brush properties for list box item backgrounds in three
 * states: unselected with the mouse over it, selected without the mouse, and selected with the
 * mouse. Each has a default SolidColorBrush parsed from a hex string once at type initialization,
 * so every element without a set or inherited value shares that one brush instance. The Get/Set
 * pairs are named after the registered names, which lets XAML write them as attached attributes.
 * Because of inheritance, a value set on an ancestor such as the list box reaches the items
 * beneath it.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    /// <summary>
    /// ListBox的附加属性。
    /// </summary>
    public static class ListBoxAssist
    {
        /// <summary>
        /// 未选中且鼠标悬停时的背景色。
        /// </summary>
        public static readonly DependencyProperty ListBoxItem_Unselected_MouseOver_BackgroundBrushProperty
            = DependencyProperty.RegisterAttached("ListBoxItem_Unselected_MouseOver_BackgroundBrush", typeof(Brush), typeof(ListBoxAssist),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d5d7d8")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ListBoxItem_Unselected_MouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param> 
        /// <param name="value">要设置的值。</param>
        public static void SetListBoxItem_Unselected_MouseOver_BackgroundBrush(DependencyObject element, Brush value)
        {
            // A null element throws a NullReferenceException here because SetValue is called on it
            // directly. A null value is accepted by the Brush-typed property and is later read
            // back as null.
            element.SetValue(ListBoxItem_Unselected_MouseOver_BackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ListBoxItem_Unselected_MouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param> 
        public static Brush GetListBoxItem_Unselected_MouseOver_BackgroundBrush(DependencyObject element)
        {
            // If nothing was set locally or inherited, GetValue yields the registered default
            // brush, and the cast returns it as a Brush.
            return (Brush)element.GetValue(ListBoxItem_Unselected_MouseOver_BackgroundBrushProperty);
        }

        /// <summary>
        /// 选中但鼠标不悬停时的 背景色。
        /// </summary>
        public static readonly DependencyProperty ListBoxItem_Selected_NotMouseOver_BackgroundBrushProperty
            = DependencyProperty.RegisterAttached("ListBoxItem_Selected_NotMouseOver_BackgroundBrush", typeof(Brush), typeof(ListBoxAssist),
             new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a6d8ff")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ListBoxItem_Selected_NotMouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetListBoxItem_Selected_NotMouseOver_BackgroundBrush(DependencyObject element, Brush value)
        {
            // Writes a local value on the element. Because the property inherits, descendants of
            // this element now see it too unless they set their own.
            element.SetValue(ListBoxItem_Selected_NotMouseOver_BackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ListBoxItem_Selected_NotMouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetListBoxItem_Selected_NotMouseOver_BackgroundBrush(DependencyObject element)
        {
            // A value set on an ancestor is returned here, since inheritance resolves it before
            // the default is used.
            return (Brush)element.GetValue(ListBoxItem_Selected_NotMouseOver_BackgroundBrushProperty);
        }

        /// <summary>
        /// 选中且鼠标悬停时的 背景色。
        /// </summary>
        public static readonly DependencyProperty ListBoxItem_Selected_MouseOver_BackgroundBrushProperty
            = DependencyProperty.RegisterAttached("ListBoxItem_Selected_MouseOver_BackgroundBrush", typeof(Brush), typeof(ListBoxAssist),
             new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#85c0ef")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ListBoxItem_Selected_MouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetListBoxItem_Selected_MouseOver_BackgroundBrush(DependencyObject element, Brush value)
        {
            // Setting this leaves the other two state brushes untouched, because each state is a
            // separate property with its own default.
            element.SetValue(ListBoxItem_Selected_MouseOver_BackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ListBoxItem_Selected_MouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetListBoxItem_Selected_MouseOver_BackgroundBrush(DependencyObject element)
        {
            // A null stored through the setter is returned as null by this cast rather than
            // falling back to the default.
            return (Brush)element.GetValue(ListBoxItem_Selected_MouseOver_BackgroundBrushProperty);
        }
    }
}
