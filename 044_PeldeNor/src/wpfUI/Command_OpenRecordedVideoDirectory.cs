namespace PeldeNor.wpfUI
{
    /// <summary>
    /// Command to open recorded folder.
    /// </summary>
    /// <seealso cref="PeldeNor.wpfUI.AnimationDialog_Command" />
    public class Command_OpenRecordedVideoDirectory
        : AnimationDialog_Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command_OpenRecordedVideoDirectory"/> class.
        /// </summary>
        /// <param name="dialogVM">The dialog view model.</param>
        public Command_OpenRecordedVideoDirectory(ViewModels.AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Resources.Strings.OpenRecordedViewFolder)
        {
            EnabledImage = ImageCache.Folder_16x16;
            DisabledImage = ImageCache.Folder_16x16;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Optional command parameter.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public override bool CanExecute(
            object? parameter)
        {
            // Does not call base.CanExecute and does not require the extended dialog display, so
            // it is available in the compact view too.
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
            // Needed because DialogVM is nullable and Execute can run without a prior CanExecute.
            if (DialogVM is null)
            {
                return;
            }

            DialogVM.OpenRecordedVideoDirectory();
        }
    }
}
