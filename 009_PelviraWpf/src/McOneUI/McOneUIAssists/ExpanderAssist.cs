/*
 * Declares inheritable attached properties that an Expander template can read for its header and
 * content backgrounds, and for the margins around the header content and the expanded area. Each
 * is a registration field plus a Set/Get pair over SetValue/GetValue. A value set on a container
 * applies to every Expander below it that has none of its own.
 */
namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// 为 Expander 元素增加附加依赖属性
    /// </summary>
    public static class ExpanderAssist
    {
        #region HeaderBackgroundBrush
        /// <summary>
        /// The default header brush is parsed from the hex string once, when the type is
        /// initialized.
        /// </summary>
        public static readonly System.Windows.DependencyProperty HeaderBackgroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("HeaderBackgroundBrush", typeof(Brush), typeof(ExpanderAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e8e8e8")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetHeaderBackgroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(HeaderBackgroundBrushProperty, value);

        public static Brush GetHeaderBackgroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(HeaderBackgroundBrushProperty);
        #endregion

        #region ContentBackgroundBrush
        /// <summary>
        /// Defaults to Brushes.Transparent, so the expanded area shows whatever lies behind it
        /// until a brush is set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ContentBackgroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("ContentBackgroundBrush", typeof(Brush), typeof(ExpanderAssist), new System.Windows.FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetContentBackgroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(ContentBackgroundBrushProperty, value);

        public static Brush GetContentBackgroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(ContentBackgroundBrushProperty);
        #endregion

        #region HeaderContentMargin
        /// <summary>
        /// Thickness arguments run left, top, right, bottom, so the default puts 8 on the left, 4
        /// above and below, and 0 on the right.
        /// </summary>
        public static readonly System.Windows.DependencyProperty HeaderContentMarginProperty =
            System.Windows.DependencyProperty.RegisterAttached("HeaderContentMargin", typeof(Thickness), typeof(ExpanderAssist), new System.Windows.FrameworkPropertyMetadata(new Thickness(8, 4, 0, 4), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// No validation callback is supplied, so any Thickness, including negative sides, is
        /// stored as given.
        /// </summary>
        public static void SetHeaderContentMargin(DependencyObject element, Thickness value) =>
            element.SetValue(HeaderContentMarginProperty, value);

        public static Thickness GetHeaderContentMargin(DependencyObject element) =>
            (Thickness)element.GetValue(HeaderContentMarginProperty);
        #endregion

        #region ExpandSiteContentMargin
        /// <summary>
        /// The default gives 8 on the left, top and right and 12 below, so the expanded content has
        /// 4 more units of space beneath it than above.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ExpandSiteContentMarginProperty =
            System.Windows.DependencyProperty.RegisterAttached("ExpandSiteContentMargin", typeof(Thickness), typeof(ExpanderAssist), new System.Windows.FrameworkPropertyMetadata(new Thickness(8, 8, 8, 12), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetExpandSiteContentMargin(DependencyObject element, Thickness value) =>
            element.SetValue(ExpandSiteContentMarginProperty, value);

        public static Thickness GetExpandSiteContentMargin(DependencyObject element) =>
            (Thickness)element.GetValue(ExpandSiteContentMarginProperty);
        #endregion

    }
}
