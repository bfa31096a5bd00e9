/*
 * Chooses a WPF data template for a parameter value by its element type. BoolElement gets
 * BooleanTemplate; EnumElement gets the buttons, radio-button or combobox template depending on
 * its flags; anything else, including null, gets DefaultTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pelvira;
using VelleVel.UserInterface;

namespace VelleVel.UserInterface
{
    public class ParameterValueDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate BooleanTemplate { get; set; }
        public DataTemplate ComboboxTemplate { get; set; }
        public DataTemplate EnumButtonsTemplate { get; set; }
        public DataTemplate EnumRadioButtonsTemplate { get; set; }

        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            if (item is BoolElement)
            {
                return BooleanTemplate;
            }
            if (item is EnumElement)
            {
                var el = item as EnumElement;
                if (el != null)
                { 
                    // IsButton is tested before IsRadioButton, so an element with both flags set
                    // gets the buttons template.
                    if (el.IsButton)
                        return EnumButtonsTemplate;
                    else if (el.IsRadioButton)
                        return EnumRadioButtonsTemplate;
                    else
                        return ComboboxTemplate;
                }
            }
            return DefaultTemplate;
        }
    }

}
