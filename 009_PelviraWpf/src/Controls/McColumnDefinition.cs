/*
 * Adds an IsExpanded switch that collapses a grid column to zero width without losing its sizing.
 * Coerce callbacks on Width, MinWidth and MaxWidth do the work. While the column is collapsed,
 * they store each incoming value in the matching _origin field and return zero. When IsExpanded
 * changes, the change callback re-coerces all three with _isExpandedPropertyChanging set, so on
 * expanding they hand back the stored values. OriginWidth, OriginMinWidth and OriginMaxWidth
 * report the sizing the column would have if expanded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Расширенный ColumnDefinition с поддержкой сворачивания в ноль
    /// </summary>
    public class McColumnDefinition : ColumnDefinition
    {
        /// <summary>
        /// Width saved while collapsed; it starts at zero and is refreshed each time Width is
        /// coerced while IsExpanded is false.
        /// </summary>
        private GridLength _originWidth = new GridLength(0);
        private double _originMinWidth = 0;
        private double _originMaxWidth = Double.PositiveInfinity;
        /// <summary>
        /// True only inside IsExpandedPropertyChanged; it lets the coerce callbacks tell a toggle
        /// of IsExpanded from an ordinary size change.
        /// </summary>
        private bool _isExpandedPropertyChanging = false;

        /// <summary>
        /// Свойство IsExpanded
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(McColumnDefinition),
            new FrameworkPropertyMetadata(true, IsExpandedPropertyChanged));

        static McColumnDefinition()
        {
            // Attaches the coerce callbacks for this type only, so plain ColumnDefinition objects
            // are not affected.
            WidthProperty.OverrideMetadata(typeof(McColumnDefinition),
                                           new FrameworkPropertyMetadata(null, CoerceWidth));
            MinWidthProperty.OverrideMetadata(typeof(McColumnDefinition),
                                           new FrameworkPropertyMetadata(null, CoerceMinWidth));
            MaxWidthProperty.OverrideMetadata(typeof(McColumnDefinition),
                                           new FrameworkPropertyMetadata(null, CoerceMaxWidth));
        }
        /// <summary>
        /// Свойство IsExpanded
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }
        private static void IsExpandedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            McColumnDefinition cd = d as McColumnDefinition;

            if (cd == null)
                return;

            cd._isExpandedPropertyChanging = true;
            // Each coercion runs with the current base value: collapsing saves it and returns
            // zero, while expanding returns the value saved earlier.
            cd.CoerceValue(ColumnDefinition.WidthProperty);
            cd.CoerceValue(ColumnDefinition.MinWidthProperty);
            cd.CoerceValue(ColumnDefinition.MaxWidthProperty);
            cd._isExpandedPropertyChanging = false;
        }
        private static object CoerceWidth(DependencyObject d, object baseValue)
        {
            McColumnDefinition cd = d as McColumnDefinition;

            if (cd == null)
                return baseValue;

            // Example: collapsing with Width 2* saves 2* and yields 0. Setting Width to 100 while
            // collapsed saves 100 and still yields 0. Expanding then yields 100, and later changes
            // while expanded pass through unchanged.
            if (cd.IsExpanded == true)
            {
                if (cd._isExpandedPropertyChanging == true)
                    return cd._originWidth;
                return baseValue;
            }
            else
            {
                if (baseValue is GridLength)
                    cd._originWidth = (GridLength)baseValue;
                return new GridLength(0);
            }
        }
        private static object CoerceMinWidth(DependencyObject d, object baseValue)
        {
            McColumnDefinition cd = d as McColumnDefinition;

            if (cd == null)
                return baseValue;

            if (cd.IsExpanded == true)
            {
                if (cd._isExpandedPropertyChanging == true)
                    return cd._originMinWidth;
                return baseValue;
            }
            else
            {
                if (baseValue is double)
                    cd._originMinWidth = (double)baseValue;
                return 0.0;
            }
        }
        private static object CoerceMaxWidth(DependencyObject d, object baseValue)
        {
            McColumnDefinition cd = d as McColumnDefinition;

            if (cd == null)
                return baseValue;

            if (cd.IsExpanded == true)
            {
                if (cd._isExpandedPropertyChanging == true)
                    return cd._originMaxWidth;
                return baseValue;
            }
            else
            {
                if (baseValue is double)
                    cd._originMaxWidth = (double)baseValue;
                // Returning 0 for MaxWidth as well as MinWidth pins the collapsed column at zero
                // width whatever its sizing mode.
                return 0.0;
            }
        }

        public GridLength OriginWidth
        {
            get
            {
                // While collapsed, Width itself reads 0, so the saved value is returned instead.
                if (IsExpanded == false)
                    return _originWidth;
                return Width;
            }
        }
        public double OriginMinWidth
        {
            get
            {
                if (IsExpanded == false)
                    return _originMinWidth;
                return MinWidth;
            }
        }
        public double OriginMaxWidth
        {
            get
            {
                if (IsExpanded == false)
                    return _originMaxWidth;
                return MaxWidth;
            }
        }
    }
}
