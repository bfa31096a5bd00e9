/*
 * The fallback editor for a property row. It shows Value as converted text in both its TextBlock
 * presenter and its TextBox editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pelvira.Wpf.Controls
{
    [TemplatePart(Name = "PART_Presenter", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Editor", Type = typeof(TextBox))]
    public class McPropertyListBoxItemEditor_Default : McPropertyListBoxItemEditor
    {
        static McPropertyListBoxItemEditor_Default()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McPropertyListBoxItemEditor_Default), new FrameworkPropertyMetadata(typeof(McPropertyListBoxItemEditor_Default)));
        }

        public McPropertyListBoxItemEditor_Default() : base()
        {
        }

        public new TextBox Editor
        {
            get { return base.Editor as TextBox; }
        }

        public new TextBlock Presenter
        {
            get { return base.Presenter as TextBlock; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // OneWay mode means text typed into the TextBox is never written back to Value. The
            // converter gets the DataContext as it was when the template was applied.
            var binding = new Binding("Value") { Converter = McPropertyListBoxItemValueToStringDefaultConverter.Instance, ConverterParameter = DataContext, Mode = BindingMode.OneWay };

            var presenter = Presenter;
            if (presenter != null)
            {
                presenter.SetBinding(TextBlock.TextProperty, binding);
            }

            var editor = Editor;
            if (editor != null)
            {
                editor.SetBinding(TextBox.TextProperty, binding);
            }
        }
    }
}
