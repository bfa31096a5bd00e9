/*
 * A combo-box editor for a property row. Once its template is applied, it shows the current Value
 * as text in a TextBlock and offers the row's StandardValues as choices in a ComboBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls
{
    [TemplatePart(Name = "PART_Presenter", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Editor", Type = typeof(ComboBox))]
    public class McPropertyListBoxItemEditor_ComboBox : McPropertyListBoxItemEditor
    {
        static McPropertyListBoxItemEditor_ComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McPropertyListBoxItemEditor_ComboBox), new FrameworkPropertyMetadata(typeof(McPropertyListBoxItemEditor_ComboBox)));
        }

        public McPropertyListBoxItemEditor_ComboBox() : base()
        {
        }

        public new ComboBox Editor
        {
            get { return base.Editor as ComboBox; }
        }

        public new TextBlock Presenter
        {
            get { return base.Presenter as TextBlock; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // One binding serves both parts. The converter turns Value into text and receives the
            // DataContext as read at this moment, so a later DataContext change does not reach the
            // parameter.
            var binding = new Binding("Value") { Converter = McPropertyListBoxItemValueToStringDefaultConverter.Instance, ConverterParameter = DataContext };

            var presenter = Presenter;
            if (presenter != null)
            {
                presenter.SetBinding(TextBlock.TextProperty, binding);
            }

            var editor = Editor;
            if (editor != null)
            {
                // Each choice is rendered through the same converter as the current value, so list
                // entries match the displayed text.
                editor.ItemTemplate = CreateItemTemplate();
                editor.SetBinding(ComboBox.ItemsSourceProperty, new Binding("StandardValues"));
                editor.SetBinding(ComboBox.TextProperty, binding);
            }
        }

        protected DataTemplate CreateItemTemplate()
        {
            var template = new DataTemplate();

            // A binding with no path hands each list entry itself to the converter.
            var binding = new Binding() { Converter = McPropertyListBoxItemValueToStringDefaultConverter.Instance, ConverterParameter = DataContext, };
            var factory = new FrameworkElementFactory(typeof(TextBlock));
            factory.SetBinding(TextBlock.TextProperty, binding);

            template.VisualTree = factory;
            // The template is sealed, which makes it read-only before it is assigned to the
            // ComboBox.
            template.Seal();

            return template;
        }
    }
}
