/*
 * Shows an object's properties as a list box grouped by category, with a draggable splitter
 * between the name and value columns. Setting PropertyItemsSource wraps the value in an
 * IPropertyItemsSourceViewModel. RefreshPropertiesList then binds that model's Items through a
 * CollectionViewSource grouped by McPropertyListBoxGroupConverter. The read-only NameColumnWidth
 * is the shared state: dragging PART_DragThumb changes it, coercion keeps it inside the control's
 * width, the thumb's TranslateTransform follows it, and every generated McPropertyListBoxItem
 * binds its own NameColumnWidth to it. A left double-click on an expander header flips that group
 * open or closed.
 */
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelvira.Wpf.Controls
{
    [StyleTypedProperty(Property = "PropertyContainerStyle", StyleTargetType = typeof(McPropertyListBoxItem))]
    [TemplatePart(Name = "PART_DragThumb", Type = typeof(Thumb))]
    public class McPropertyListBox : ListBox
    {
        #region Constructors

        /// <summary>
        /// NameColumnWidth is registered read-only, so only code holding NameColumnWidthPropertyKey
        /// can set it. It starts at 150, and every later set goes through
        /// CoerceNameColumnWidthPropertyValue.
        /// </summary>
        static McPropertyListBox()
        {
            NameColumnWidthPropertyKey = DependencyProperty.RegisterReadOnly("NameColumnWidth", typeof(double), typeof(McPropertyListBox),
                new UIPropertyMetadata(150.0, NameColumnWidthPropertyChanged, CoerceNameColumnWidthPropertyValue));
            NameColumnWidthProperty = NameColumnWidthPropertyKey.DependencyProperty;

            PropertyItemsSourceProperty = DependencyProperty.Register("PropertyItemsSource", typeof(object), typeof(McPropertyListBox),
                new FrameworkPropertyMetadata(null, PropertyItemsSourcePropertyChanged));

            // The default style key makes the theme style for this exact type apply, which is
            // where a PART_DragThumb can come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McPropertyListBox), new FrameworkPropertyMetadata(typeof(McPropertyListBox)));
        }

        #endregion

        #region TemplatePart

        public const string PART_DragThumb = "PART_DragThumb";

        #endregion
        private Thumb _dragThumb;
        #region Dependency properties

        private static readonly DependencyPropertyKey NameColumnWidthPropertyKey;
        public static readonly DependencyProperty NameColumnWidthProperty;

        public double NameColumnWidth
        {
            get { return (double)GetValue(NameColumnWidthProperty); }
        }

        public static readonly DependencyProperty PropertyItemsSourceProperty;

        #endregion

        #region Dependency property callbacks

        /// <summary>
        /// Clamps the width so at least 50 units stay for the name column and 50 for the rest of
        /// the control. With ActualWidth 400 the range is 50 to 350, so 20 becomes 50 and 380
        /// becomes 350. Each call applies only one of the two bounds.
        /// </summary>
        private static object CoerceNameColumnWidthPropertyValue(DependencyObject d, object baseValue)
        {
            double min = 50;
            double max = 0;
            var mpListBox = d as McPropertyListBox;
            if (mpListBox != null)
            {
                max = mpListBox.ActualWidth - min;
            }
            var result = (double)baseValue;
            
            if (result < min)
            {
                result = min;
            }
            else if (result > max)
            {
                result = max;
            }

            return result;
        }

        private static void NameColumnWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mpListBox = d as McPropertyListBox;
            if (mpListBox != null)
            {
                mpListBox.OnNameColumnWidthChanged();
            }
        }

        /// <summary>
        /// Moves the splitter to the new column edge. The cast relies on OnApplyTemplate having
        /// given the thumb a TranslateTransform.
        /// </summary>
        protected virtual void OnNameColumnWidthChanged()
        {
            if (_dragThumb != null)
            {
                ((TranslateTransform)_dragThumb.RenderTransform).X = NameColumnWidth;
            }
        }

        /// <summary>
        /// Any value that is not already an IPropertyItemsSourceViewModel, null included, is
        /// wrapped in a new PropertyItemsSourceViewModel. So this callback always leaves
        /// PropertyItemsSourceInternal non-null before the list is rebuilt.
        /// </summary>
        private static void PropertyItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mpListBox = d as McPropertyListBox;
            if (mpListBox == null)
            {
                return;
            }

            var newValue = e.NewValue;
            if (newValue is IPropertyItemsSourceViewModel)
            {
                mpListBox.PropertyItemsSourceInternal = (IPropertyItemsSourceViewModel)newValue;
            }
            else
            {
                mpListBox.PropertyItemsSourceInternal = new PropertyItemsSourceViewModel(newValue);
            }

            mpListBox.RefreshPropertiesList();
        }

        #endregion

        #region Dependency property accessors

        public object PropertyItemsSource
        {
            get { return GetValue(PropertyItemsSourceProperty); }
            set { SetValue(PropertyItemsSourceProperty, value); }
        }

        protected IPropertyItemsSourceViewModel PropertyItemsSourceInternal { get; set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// Adds the horizontal drag distance to the current width, and Math.Max keeps the result
        /// non-negative before coercion clamps it. For example, 150 plus a drag of 30 gives 180,
        /// which is kept only if ActualWidth is at least 230. The write goes through the key
        /// because the property is read-only.
        /// </summary>
        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            SetValue(NameColumnWidthPropertyKey, Math.Max(0, NameColumnWidth + e.HorizontalChange));
            e.Handled = true;
        }

        #endregion

        #region Event to override

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Detaches from the previous thumb first, so re-applying the template does not leave
            // the old part subscribed to the drag handler.
            if (_dragThumb != null)
            {
                _dragThumb.DragDelta -= new DragDeltaEventHandler(DragThumb_DragDelta);
            }

            _dragThumb = GetTemplateChild(PART_DragThumb) as Thumb;

            if (_dragThumb != null)
            {
                _dragThumb.DragDelta += new DragDeltaEventHandler(DragThumb_DragDelta);
                // Places the thumb at the current width right away, because
                // OnNameColumnWidthChanged only runs on later changes.
                _dragThumb.RenderTransform = new TranslateTransform(NameColumnWidth, 0);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Re-runs the clamp on each resize, so a narrower control also narrows the name
            // column.
            CoerceValue(NameColumnWidthProperty);
        }

        #endregion

        #region Item container generation

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new McPropertyListBoxItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var container = element as McPropertyListBoxItem;
            if (container == null)
            {
                return;
            }

            // Every row binds one-way to this list's width, so a single drag moves the split in
            // all rows at once.
            var binding = new Binding("NameColumnWidth");
            binding.Mode = BindingMode.OneWay;
            binding.Source = this;
            container.SetBinding(McPropertyListBoxItem.NameColumnWidthProperty, binding);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
        }

        #endregion

        #region Mouse click handling

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);

            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            if (!e.Handled)
            {
                var sourceElement = e.OriginalSource as DependencyObject;
                if (sourceElement != null)
                {
                    // The search stops at the nearest ToggleButton or element named
                    // ExpanderHeader. A hit on the ToggleButton is left to that button, so only
                    // double-clicks elsewhere in the header toggle the Expander here.
                    var parentElement = sourceElement.FindVisualParent<FrameworkElement>(x => x is ToggleButton || x.Name == "ExpanderHeader");
                    if (parentElement != null && !(parentElement is ToggleButton))
                    {
                        var expander = parentElement.FindVisualParent<Expander>();
                        if (expander != null)
                        {
                            expander.IsExpanded = !expander.IsExpanded;
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        #endregion

        #region Helper functions

        private void RefreshPropertiesList()
        {
            var itemsSource = this.PropertyItemsSourceInternal;
            if (itemsSource != null)
            {
                // Each refresh builds a new CollectionViewSource over Items, grouped by the
                // category string the converter returns.
                var collectionViewSource = new CollectionViewSource();
                collectionViewSource.Source = itemsSource.Items;
                collectionViewSource.GroupDescriptions.Add(new PropertyGroupDescription(null, new McPropertyListBoxGroupConverter()));

                var catItemsBinding = new Binding();
                catItemsBinding.Source = collectionViewSource;
                this.SetBinding(ItemsControl.ItemsSourceProperty, catItemsBinding);
                

                // The group style is added only once and reused by later refreshes; its
                // VirtualizingStackPanel lays out each group's items.
                if (this.GroupStyle.Count == 0)
                {
                    var groupStyle = new GroupStyle();

                    var template = new ItemsPanelTemplate();
                    var itemPanelFactory = new FrameworkElementFactory(typeof(VirtualizingStackPanel));
                    template.VisualTree = itemPanelFactory;
                    groupStyle.Panel = template;

                    this.GroupStyle.Add(groupStyle);
                }
            }
            else
            {
                // With no source, the ItemsSource binding and any group styles are removed.
                if (BindingOperations.IsDataBound(this, ListBox.ItemsSourceProperty))
                {
                    BindingOperations.ClearBinding(this, ListBox.ItemsSourceProperty);
                }

                if (this.GroupStyle.Count > 0)
                {
                    this.GroupStyle.Clear();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Maps an item to its Category. Empty or missing categories, and values that are not property
    /// items, all become null, so they share one group.
    /// </summary>
    public class McPropertyListBoxGroupConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = null;
            IPropertyItemViewModel propertyItem = value as IPropertyItemViewModel;
            if (propertyItem != null)
            {
                result = propertyItem.Category;
            }
            return string.IsNullOrEmpty(result) ? null : result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
