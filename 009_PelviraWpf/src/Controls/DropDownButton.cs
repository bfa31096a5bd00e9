/*
 * Button that, when clicked, opens its attached ContextMenu directly below itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    public class DropDownButton : Button
    {
        #region Dependency properties

        /// <summary>
        /// Menu to open on click; when null, clicking has no effect.
        /// </summary>
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown",
                                        typeof(ContextMenu),
                                        typeof(DropDownButton),
                                        new UIPropertyMetadata(null));

        #endregion

        #region CLR accessors

        public DropDownButton() { }

        public ContextMenu DropDown
        {
            get
            { return (ContextMenu)GetValue(DropDownProperty); }

            set
            { SetValue(DropDownProperty, value); }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Does not call base.OnClick, so neither Click nor Command fires. Instead the menu is
        /// anchored to this button, placed below it and opened.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null)
            {
                DropDown.PlacementTarget = this;
                DropDown.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                DropDown.IsOpen = true;
            }
        }

        #endregion
    }
}
