/*
 * Provides the row container that McPropertyListBox generates for each property, and a selector
 * that picks a value-editor template for a row. The row carries NameColumnWidth, which the owning
 * list binds, plus style, template and template-selector properties for its name and value parts.
 * Moving keyboard focus into a row selects that row. The selector chooses a template from the
 * item's standard values and value type, then looks it up by resource key starting at the
 * container.
 */
using Pelvira.Wpf.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    [TemplatePart(Name = "PART_PropertyNameEditor", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "PART_PropertyValueEditor", Type = typeof(ContentPresenter))]
    public class McPropertyListBoxItem : ListBoxItem
    {
        #region Constructors

        static McPropertyListBoxItem()
        {
            // NameColumnWidth defaults to 0 until the owning list binds it to its own width.
            NameColumnWidthProperty = DependencyProperty.Register("NameColumnWidth", typeof(double), typeof(McPropertyListBoxItem),
                new FrameworkPropertyMetadata(0.0));

            NameStyleProperty = DependencyProperty.Register("NameStyle", typeof(Style), typeof(McPropertyListBoxItem));
            NameTemplateProperty = DependencyProperty.Register("NameTemplate", typeof(DataTemplate), typeof(McPropertyListBoxItem));
            NameTemplateSelectorProperty = DependencyProperty.Register("NameTemplateSelector", typeof(DataTemplateSelector), typeof(McPropertyListBoxItem));

            ValueStyleProperty = DependencyProperty.Register("ValueStyle", typeof(Style), typeof(McPropertyListBoxItem));
            ValueTemplateProperty = DependencyProperty.Register("ValueTemplate", typeof(DataTemplate), typeof(McPropertyListBoxItem));
            ValueTemplateSelectorProperty = DependencyProperty.Register("ValueTemplateSelector", typeof(DataTemplateSelector), typeof(McPropertyListBoxItem));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(McPropertyListBoxItem), new FrameworkPropertyMetadata(typeof(McPropertyListBoxItem)));
        }

        public McPropertyListBoxItem() : base()
        {
        }

        #endregion

        #region TemplateParts

        public const string PART_PropertyNameEditor = "PART_PropertyNameEditor";
        public const string PART_PropertyValueEditor = "PART_PropertyValueEditor";

        #endregion

        #region Dependency properties

        public static readonly DependencyProperty NameColumnWidthProperty;
        public static readonly DependencyProperty NameStyleProperty;
        public static readonly DependencyProperty NameTemplateProperty;
        public static readonly DependencyProperty NameTemplateSelectorProperty;
        public static readonly DependencyProperty ValueStyleProperty;
        public static readonly DependencyProperty ValueTemplateProperty;
        public static readonly DependencyProperty ValueTemplateSelectorProperty;

        #endregion

        #region Dependency property accessors

        public double NameColumnWidth
        {
            get { return (double)GetValue(NameColumnWidthProperty); }
            set { SetValue(NameColumnWidthProperty, value); }
        }

        public Style NameStyle
        {
            get { return (Style)GetValue(NameStyleProperty); }
            set { SetValue(NameStyleProperty, value); }
        }

        public DataTemplate NameTemplate
        {
            get { return (DataTemplate)GetValue(NameTemplateProperty); }
            set { SetValue(NameTemplateProperty, value); }
        }

        public DataTemplateSelector NameTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(NameTemplateSelectorProperty); }
            set { SetValue(NameTemplateSelectorProperty, value); }
        }

        public Style ValueStyle
        {
            get { return (Style)GetValue(ValueStyleProperty); }
            set { SetValue(ValueStyleProperty, value); }
        }

        public DataTemplate ValueTemplate
        {
            get { return (DataTemplate)GetValue(ValueTemplateProperty); }
            set { SetValue(ValueTemplateProperty, value); }
        }

        public DataTemplateSelector ValueTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ValueTemplateSelectorProperty); }
            set { SetValue(ValueTemplateSelectorProperty, value); }
        }

        #endregion

        #region Event to override

        /// <summary>
        /// Selects the row whenever focus enters it or any child, such as its value editor, so
        /// clicking straight into an editor also highlights the row. Losing focus leaves the
        /// selection unchanged.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);

            if ((bool)e.NewValue)
            {
                IsSelected = true;
            }
        }

        #endregion
    }

    public class McPropertyListBoxItemValueTemplateSelector : DataTemplateSelector
    {
        #region DataTemplateSelector

        /// <summary>
        /// Chooses a template in this order. A non-empty StandardValues collection gives
        /// EnumValueEditorTemplate whatever the type. Otherwise string and the built-in numeric
        /// types give TextBoxValueEditorTemplate, enums give EnumValueEditorTemplate and bool gives
        /// BooleanValueEditorTemplate. Anything else gets DefaultValueEditorTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var wndContainer = container as FrameworkElement;
            if (wndContainer == null)
            {
                return null;
            }

            // The view model comes from the container's DataContext. If that is missing, it falls
            // back to Content when the container is a ContentControl or ContentPresenter.
            var context = wndContainer.DataContext as IPropertyItemViewModel;
            if (context == null && container is ContentControl)
            {
                context = ((ContentControl)container).Content as IPropertyItemViewModel;
            }
            if (context == null && container is ContentPresenter)
            {
                context = ((ContentPresenter)container).Content as IPropertyItemViewModel;
            }

            // Find appropriate template to use for value editor
            var standartValues = context != null ? context.StandardValues as System.Collections.ICollection : null;

            string itemTemplateName = null;
            // StandardValues counts only when it is an ICollection with at least one entry; a null
            // context or a non-collection value goes on to the type checks.
            if (standartValues != null && standartValues.Count > 0)
            {
                itemTemplateName = "EnumValueEditorTemplate";
            }
            else
            {
                // The type is read from the item argument, not from the context found above. So an
                // item that is not an IPropertyItemViewModel yields a null type and ends at the
                // default template.
                var valueType = GetValueType(item);
                // These are exact type matches. A nullable such as int? or bool?, or a nullable
                // enum, fails every test and gets DefaultValueEditorTemplate.
                if (valueType == typeof(string) ||
                    valueType == typeof(sbyte) || valueType == typeof(byte) ||
                    valueType == typeof(short) || valueType == typeof(ushort) ||
                    valueType == typeof(int) || valueType == typeof(uint) ||
                    valueType == typeof(long) || valueType == typeof(ulong) ||
                    valueType == typeof(float) || valueType == typeof(double) ||
                    valueType == typeof(decimal))
                {
                    itemTemplateName = "TextBoxValueEditorTemplate";
                }
                else if (valueType != null && valueType.IsEnum)
                {
                    itemTemplateName = "EnumValueEditorTemplate";
                }
                else if (valueType == typeof(bool))
                {
                    itemTemplateName = "BooleanValueEditorTemplate";
                }
            }

            // TryFindResource searches upward from the container through the element and
            // application resources, and returns null when no template has that key.
            return wndContainer.TryFindResource(itemTemplateName ?? "DefaultValueEditorTemplate") as DataTemplate;
        }

        #endregion

        #region Helper functions

        private Type GetValueType(object item)
        {
            if (item is IPropertyItemViewModel)
            {
                return ((IPropertyItemViewModel)item).ValueType;
            }
            return null;
        }

        #endregion
    }
}
