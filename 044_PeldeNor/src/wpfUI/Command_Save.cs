namespace PeldeNor.wpfUI
{
    /// <summary>
    /// Command to save animation to the current note.
    /// </summary>
    /// <seealso cref="PeldeNor.wpfUI.AnimationDialog_Command" />
    public class Command_Save
        : AnimationDialog_Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command_Save"/> class.
        /// </summary>
        /// <param name="dialogVM">The dialog view model.</param>
        public Command_Save(ViewModels.AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Resources.Strings.Save)
        {
            EnabledImage = ImageCache.Save_16x16;
            DisabledImage = ImageCache.Save_16x16;

            System.Text.StringBuilder tmp = new();
            _ = tmp.Append(Name);
            // Key names stay untranslated so the shortcut text matches the keys the user actually
            // presses.
            _ = tmp.Append(" (Ctrl + S)"); // DO NOT TRANSLATE KEY TEXT
            Description = tmp.ToString();
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Optional command parameter.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public override bool CanExecute(
            object? parameter)
        {
            // Does not call base.CanExecute; all enabling conditions are checked here.
            if (DialogVM is null)
            {
                return false;
            }
            if (DialogVM.Dialog_DisplayExtended == false)
            {
                return false;
            }
            if (DialogVM.IsAnimationPlayStarted)
            {
                return false;
            }
            // Save is enabled only when there are unsaved changes, unlike the key frame copy
            // commands.
            if (DialogVM.HasChanges)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Optional command parameter.</param>
        public override void Execute(
            object? parameter)
        {
            if (DialogVM is null)
            {
                return;
            }
            // Execute repeats the display and playback checks but not HasChanges, so a direct
            // invocation saves even when nothing has changed.
            if (DialogVM.Dialog_DisplayExtended == false)
            {
                return;
            }
            if (DialogVM.IsAnimationPlayStarted)
            {
                return;
            }

            DialogVM.SaveAnimationDataToDocument();
        }
    }
}
