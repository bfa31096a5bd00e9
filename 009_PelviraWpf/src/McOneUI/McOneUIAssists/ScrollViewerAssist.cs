/*
 * Registers five inheritable attached Brush properties for painting a scroll viewer's scroll bars:
 * the line buttons when hovered and when pressed, the thumb when hovered, and the arrow glyph at
 * rest and when hovered. Each default is a SolidColorBrush parsed from a hex string at type
 * initialization. The hovered and pressed button defaults use the same string, so those two states
 * look alike until one is set. A value set on a ScrollViewer or a higher container reaches the
 * scroll bars inside through property inheritance.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    /// <summary>
    /// ScrollViewer的附加属性。
    /// </summary>
    public static class ScrollViewerAssist
    {
        #region ScrollBar 滚动条

        #region ScrollBarButton 滚动条按钮

        /// <summary>
        /// ScrollBarButton 鼠标悬停时的 背景色。
        /// </summary>
        public static readonly DependencyProperty ScrollBarButton_MouseOver_BackgroundBrushProperty
            = DependencyProperty.RegisterAttached("ScrollBarButton_MouseOver_BackgroundBrush", typeof(Brush), typeof(ScrollViewerAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dadada")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ScrollBarButton_MouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetScrollBarButton_MouseOver_BackgroundBrush(DependencyObject element, Brush value)
        {
            // Stores the brush as a local value, which outranks the inherited and default values
            // for this element and its descendants.
            element.SetValue(ScrollBarButton_MouseOver_BackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ScrollBarButton_MouseOver_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetScrollBarButton_MouseOver_BackgroundBrush(DependencyObject element)
        {
            // Falls back to an ancestor's value, then to the default brush, when this element has
            // none of its own.
            return (Brush)element.GetValue(ScrollBarButton_MouseOver_BackgroundBrushProperty);
        }

        /// <summary>
        /// ScrollBarButton 按住时的 背景色。
        /// </summary>
        public static readonly DependencyProperty ScrollBarButton_Pressed_BackgroundBrushProperty
            = DependencyProperty.RegisterAttached("ScrollBarButton_Pressed_BackgroundBrush", typeof(Brush), typeof(ScrollViewerAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dadada")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ScrollBarButton_Pressed_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetScrollBarButton_Pressed_BackgroundBrush(DependencyObject element, Brush value)
        {
            // Independent of the hover brush: changing the pressed brush alone leaves hover on its
            // own value or default.
            element.SetValue(ScrollBarButton_Pressed_BackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ScrollBarButton_Pressed_BackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetScrollBarButton_Pressed_BackgroundBrush(DependencyObject element)
        {
            // Returns the default brush instance shared by every element that has no set or
            // inherited value.
            return (Brush)element.GetValue(ScrollBarButton_Pressed_BackgroundBrushProperty);
        }

        #endregion ScrollBarButton

        #region ScrollBarThumb 滚动条滑块

        /// <summary>
        /// ScrollBarThumb 滑块鼠标悬停时的背景色。
        /// </summary>
        public static readonly DependencyProperty ScrollBarThumb_MouseOver_BrushProperty
            = DependencyProperty.RegisterAttached("ScrollBarThumb_MouseOver_Brush", typeof(Brush), typeof(ScrollViewerAssist),
                    new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a6a6a6")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ScrollBarThumb_MouseOver_BrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetScrollBarThumb_MouseOver_Brush(DependencyObject element, Brush value)
        {
            // The thumb's hover brush is a separate property from the button brushes, so it can be
            // changed without affecting them.
            element.SetValue(ScrollBarThumb_MouseOver_BrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ScrollBarThumb_MouseOver_BrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetScrollBarThumb_MouseOver_Brush(DependencyObject element)
        {
            // A null stored through the setter comes back as null instead of the default.
            return (Brush)element.GetValue(ScrollBarThumb_MouseOver_BrushProperty);
        }

        #endregion ScrollBarThumb

        #region 箭头

        /// <summary>
        /// 箭头背景色。
        /// </summary>
        public static readonly DependencyProperty ArrowBrushProperty
            = DependencyProperty.RegisterAttached("ArrowBrush", typeof(Brush), typeof(ScrollViewerAssist),
                    new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#646464")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="ArrowBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        public static void SetArrowBrush(DependencyObject element, Brush value)
        {
            // The resting arrow brush and the hovered arrow brush are separate properties, so
            // setting this leaves the hover coloring as it was.
            element.SetValue(ArrowBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="ArrowBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetArrowBrush(DependencyObject element)
        {
            // Resolves the local value first, then an inherited value from an ancestor, then the
            // default brush parsed from the hex string.
            return (Brush)element.GetValue(ArrowBrushProperty);
        }

        /// <summary>
        /// 鼠标悬停时的箭头背景色。
        /// </summary>
        public static readonly DependencyProperty Arrow_MouseOver_BrushProperty
            = DependencyProperty.RegisterAttached("Arrow_MouseOver_Brush", typeof(Brush), typeof(ScrollViewerAssist),
                    new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="Arrow_MouseOver_BrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        public static void SetArrow_MouseOver_Brush(DependencyObject element, Brush value)
        {
            // A container can set this once, and every arrow beneath it picks it up through
            // inheritance unless that arrow's element overrides it locally.
            element.SetValue(Arrow_MouseOver_BrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="Arrow_MouseOver_BrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetArrow_MouseOver_Brush(DependencyObject element)
        {
            // Like every getter in this class, this casts the resolved value directly, relying on
            // the property's registered Brush type.
            return (Brush)element.GetValue(Arrow_MouseOver_BrushProperty);
        }

        #endregion

        #endregion ScrollBar
    }
}
