/*
 * A check-box editor for a property row: it registers its own default style key and narrows the
 * inherited Editor and Presenter parts to CheckBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    [TemplatePart(Name = "PART_Presenter", Type = typeof(CheckBox))]
    [TemplatePart(Name = "PART_Editor", Type = typeof(CheckBox))]
    public class McPropertyListBoxItemEditor_CheckBox : McPropertyListBoxItemEditor
    {
        static McPropertyListBoxItemEditor_CheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McPropertyListBoxItemEditor_CheckBox), new FrameworkPropertyMetadata(typeof(McPropertyListBoxItemEditor_CheckBox)));
        }

        public McPropertyListBoxItemEditor_CheckBox() : base()
        {
        }

        /// <summary>
        /// The as cast returns null when the base part is missing or is not a CheckBox, so callers
        /// must check before use.
        /// </summary>
        public new CheckBox Editor
        {
            get { return base.Editor as CheckBox; }
        }

        public new CheckBox Presenter
        {
            get { return base.Presenter as CheckBox; }
        }
    }
}
