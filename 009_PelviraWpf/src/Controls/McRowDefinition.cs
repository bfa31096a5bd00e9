/*
 * Adds an IsExpanded switch that collapses a grid row to zero height while keeping its sizing. The
 * Height, MinHeight and MaxHeight coerce callbacks store each incoming value in an _origin field
 * and return zero while the row is collapsed. A change of IsExpanded re-coerces all three with
 * _isExpandedPropertyChanging set, so on expanding they return the saved values. OriginHeight,
 * OriginMinHeight and OriginMaxHeight give the sizing the row would have if expanded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Расширенный RowDefinition с поддержкой сворачивания в ноль
    /// </summary>
    public class McRowDefinition : RowDefinition
    {
        /// <summary>
        /// Height saved while collapsed; it starts at zero and is overwritten whenever Height is
        /// coerced with IsExpanded false.
        /// </summary>
        private GridLength _originHeight = new GridLength(0);
        private double _originMinHeight = 0;
        private double _originMaxHeight = Double.PositiveInfinity;
        /// <summary>
        /// Set only for the duration of IsExpandedPropertyChanged, so that restoring saved values
        /// happens on a toggle and not on ordinary Height changes.
        /// </summary>
        private bool _isExpandedPropertyChanging = false;

        /// <summary>
        /// Свойство IsExpanded
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(McRowDefinition),
            new FrameworkPropertyMetadata(true, IsExpandedPropertyChanged));

        static McRowDefinition()
        {
            // Overriding metadata adds the coerce callbacks for this type only, so plain
            // RowDefinition objects are not affected.
            HeightProperty.OverrideMetadata(typeof(McRowDefinition),
                                           new FrameworkPropertyMetadata(null, CoerceHeight));
            MinHeightProperty.OverrideMetadata(typeof(McRowDefinition),
                                           new FrameworkPropertyMetadata(null, CoerceMinHeight));
            MaxHeightProperty.OverrideMetadata(typeof(McRowDefinition),
                                           new FrameworkPropertyMetadata(null, CoerceMaxHeight));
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
            McRowDefinition rd = d as McRowDefinition;

            if (rd == null)
                return;

            rd._isExpandedPropertyChanging = true;
            // All three are re-coerced together so the row's height and its limits switch between
            // zero and the saved values at once.
            rd.CoerceValue(RowDefinition.HeightProperty);
            rd.CoerceValue(RowDefinition.MinHeightProperty);
            rd.CoerceValue(RowDefinition.MaxHeightProperty);
            rd._isExpandedPropertyChanging = false;
        }
        private static object CoerceHeight(DependencyObject d, object baseValue)
        {
            McRowDefinition rd = d as McRowDefinition;

            if (rd == null)
                return baseValue;

            // Example: collapsing with Height Auto saves Auto and yields 0. Expanding returns
            // Auto, and later Height changes while expanded pass through as set.
            if (rd.IsExpanded == true)
            {
                if (rd._isExpandedPropertyChanging == true)
                    return rd._originHeight;
                return baseValue;
            }
            else
            {
                if (baseValue is GridLength)
                    rd._originHeight = (GridLength)baseValue;
                return new GridLength(0);
            }
        }
        private static object CoerceMinHeight(DependencyObject d, object baseValue)
        {
            McRowDefinition rd = d as McRowDefinition;

            if (rd == null)
                return baseValue;

            if (rd.IsExpanded == true)
            {
                if (rd._isExpandedPropertyChanging == true)
                    return rd._originMinHeight;
                return baseValue;
            }
            else
            {
                if (baseValue is double)
                    rd._originMinHeight = (double)baseValue;
                return 0.0;
            }
        }
        private static object CoerceMaxHeight(DependencyObject d, object baseValue)
        {
            McRowDefinition rd = d as McRowDefinition;

            if (rd == null)
                return baseValue;

            if (rd.IsExpanded == true)
            {
                if (rd._isExpandedPropertyChanging == true)
                    return rd._originMaxHeight;
                return baseValue;
            }
            else
            {
                if (baseValue is double)
                    rd._originMaxHeight = (double)baseValue;
                // MaxHeight is also forced to 0, so the collapsed row stays at zero height
                // whatever its sizing mode.
                return 0.0;
            }
        }

        public GridLength OriginHeight
        {
            get
            {
                // While collapsed, Height itself reads 0, so the saved value is returned instead.
                if (IsExpanded == false)
                    return _originHeight;
                return Height;
            }
        }
        public double OriginMinHeight
        {
            get
            {
                if (IsExpanded == false)
                    return _originMinHeight;
                return MinHeight;
            }
        }
        public double OriginMaxHeight
        {
            get
            {
                if (IsExpanded == false)
                    return _originMaxHeight;
                return MaxHeight;
            }
        }
    }
}
