namespace PeldeNor.wpfUI
{
    /// <summary>
    /// Command to change animation settings.
    /// </summary>
    /// <seealso cref="PeldeNor.wpfUI.AnimationDialog_Command" />
    public class Command_Settings
        : AnimationDialog_Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command_Settings"/> class.
        /// </summary>
        /// <param name="dialogVM">The dialog view model.</param>
        public Command_Settings(ViewModels.AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Resources.Strings.Settings)
        {
            EnabledImage = ImageCache.Settings_16x16;
            DisabledImage = ImageCache.Settings_16x16;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Optional command parameter.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public override bool CanExecute(
            object? parameter)
        {
            // Unlike the key frame commands, this does not call base.CanExecute and does not
            // require the extended dialog display.
            if (DialogVM is null)
            {
                return false;
            }
            // Disabled during playback, like the other dialog commands.
            if (DialogVM.IsAnimationPlayStarted)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Optional command parameter.</param>
        public override void Execute(
            object? parameter)
        {
            // Execute only reads DialogVM and performs no action.
            _ = DialogVM;
        }
    }
}
