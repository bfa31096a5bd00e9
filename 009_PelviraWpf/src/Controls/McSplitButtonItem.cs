using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    ///     Element of panel
    /// </summary>
    public class McSplitButtonItem : Button
    {
        #region public functions

        #region Buttons handling

        /// <summary>
        ///     Executes the code as if the user had the button pressed
        /// </summary>
        public void DoClick()
        {
            // A disabled item ignores programmatic clicks as well as mouse clicks.
            if (IsEnabled)
                OnClick();
        }

        #endregion

        #endregion

        #region Event Handlers

        #region Override methods

        /// <inheritdoc cref="Button" />
        /// <summary>
        ///     Raises the Click routed event:
        ///     - make event,
        ///     - call methods for event handlers on this item, then
        ///     - call virtual methods that overload this.
        /// </summary>
        protected override void OnClick()
        {
            // General event used in the reception actions of events

            var args = new SplitItemSelectedEventArgs
            {
                RoutedEvent = McSplitButton.SplitItemSelectedEvent,
                Source = this
            };
            // The split button decides first. Click and the command run only if a handler set
            // NeedExecute; with no split button above, the click does nothing.
            RaiseEvent(args);

            if (args.NeedExecute)
                base.OnClick();
        }

        #endregion

        #endregion
    }
}
