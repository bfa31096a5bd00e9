/*
 * Chooses the DataTemplate that shows a property row of the animation dialog. Only
 * PanelProperty_ViewModel items are inspected: the owner's ObjectPropertyID and the row's
 * PropSysName select a template in a fixed order. Visibility values come first as booleans, then
 * the row's value type (Color or bool), then camera-position and assembly-scheme translation and
 * rotation rows. Anything unmatched, and any other item, gets DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using PeldeNor.wpfUI.ViewModels;
using PeldeNor.wpfUI.Interfaces;
using PeldeNor.AnimationCore;
using PeldeNor.AnimationApp;
using System.Drawing;


namespace PeldeNor.wpfUI.TemplateSelectors
{
    public class AnimationItemPropertyTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate ColorPropTemplate { get; set; }
        public DataTemplate BooleanTemplate { get; set; }
        public DataTemplate ComboboxTemplate { get; set; }
        public DataTemplate CameraPositionTemplate { get; set; }
        public DataTemplate AssemblyScheme_Transition_Template { get; set; }
        public DataTemplate AssemblyScheme_Rotation_Template { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            PanelProperty_ViewModel propPanel = item as PanelProperty_ViewModel;
            if (propPanel != null)
            {
                // Stays null when the row has no owner, so the property-ID checks further down are
                // skipped.
                ObjectPropertyID propId = null;
                IAnimationPropertySource propOwner = propPanel.Owner;
                if (propOwner != null)
                    propId = propOwner.ObjectPropertyID;

                // Visibility rows are tested first so their Value or CurrentValue row gets the
                // boolean editor whatever type Value holds; if BooleanTemplate isn't set,
                // selection goes on to the type checks.
                if (AnimationUtils.IsVisibilityProperty(propId))
                {
                    if (AnimationUtils.PropSysName_Value == propPanel.PropSysName ||
                       AnimationUtils.PropSysName_CurrentValue == propPanel.PropSysName)
                    {
                        if (BooleanTemplate != null)
                        {
                            return BooleanTemplate;
                        }
                    }
                }

                // Value is read through PanelProperty_ViewModel.Value, so it is already converted:
                // a double given a DoubleToString_Converter arrives here as a string and matches
                // neither check below. Color here is System.Drawing.Color, from the using
                // directive.
                object valueObject = propPanel.Value;

                // PropertyTemplate для Цвета
                if (valueObject is Color)
                {
                    if (ColorPropTemplate != null)
                    {
                        return ColorPropTemplate;
                    }
                }

                // PropertyTemplate для bool
                else if (valueObject is bool)
                {
                    if (BooleanTemplate != null)
                    {
                        return BooleanTemplate;
                    }
                }

                // The three cases below match only the Value or CurrentValue row of a property;
                // its other rows, such as start or end values, fall through to DefaultTemplate.
                if (propId != null)
                {
                    // PropertyTemplate для AnimationObjInfo_Type_CameraPosition
                    if (PropertyID.ePropertyOwnerType.Camera == propId.PropertyOwnerType &&
                        AnimationUtils.PropSysName_Position == propId.PropertySystemName)
                    {
                        if (AnimationUtils.PropSysName_Value == propPanel.PropSysName || AnimationUtils.PropSysName_CurrentValue == propPanel.PropSysName)
                            return CameraPositionTemplate;
                    }

                    // Схемы сборки. Трансляция 
                    if (PropertyID.ePropertyOwnerType.McEntity == propId.PropertyOwnerType &&
                        AnimationUtils.PropSysName_AssemblyScheme_Translation == propId.PropertySystemName)
                    {
                        if (AnimationUtils.PropSysName_Value == propPanel.PropSysName || AnimationUtils.PropSysName_CurrentValue == propPanel.PropSysName)
                            return AssemblyScheme_Transition_Template;
                    }

                    // Схемы сборки. Ротация 
                    if (PropertyID.ePropertyOwnerType.McEntity == propId.PropertyOwnerType &&
                        AnimationUtils.PropSysName_AssemblyScheme_Rotation == propId.PropertySystemName)
                    {
                        if (AnimationUtils.PropSysName_Value == propPanel.PropSysName || AnimationUtils.PropSysName_CurrentValue == propPanel.PropSysName)
                            return AssemblyScheme_Rotation_Template;
                    }
                }
            }

            // Reached for non-panel items, for rows no case matches, and for the earlier cases
            // when their template property is null.
            return DefaultTemplate;
        }
    }
}
