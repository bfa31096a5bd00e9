/*
 * Copies the Value property of the key frame that follows a target key frame into that target,
 * then records an undo state or refreshes the dialog. The target is either a key frame fixed
 * through CreateInstance or, if none was given, the dialog's currently selected item when it is a
 * key frame. CanExecute and Execute apply the same last-index guard, so a target at index count −
 * 1 has no next frame and is refused.
 */
namespace PeldeNor.wpfUI
{
    /// <summary>
    /// Command to copy the value of the next key frame into the current key frame.
    /// </summary>
    public class Command_GetValueFromNextKeyFrame
        : AnimationDialog_Command
    {
        /// <summary>
        /// Set only by the private constructor; it stays null for the dialog-wide instance, which
        /// lets KeyFrameVM fall back to the current selection.
        /// </summary>
        private ViewModels.AnimationKeyFrame_ViewModel? m_KeyFrameVM;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Command_GetValueFromNextKeyFrame(ViewModels.AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Resources.Strings.GetValueFromNextKeyFrame)
        {
            EnabledImage = ImageCache.Next_16x16;
            DisabledImage = ImageCache.Next_16x16;

            // The shortcut text is appended after the localized Name, so the tooltip reads as the
            // name followed by the key combination.
            System.Text.StringBuilder tmp = new();
            _ = tmp.Append(Name);
            _ = tmp.Append(" (Alt + R)"); // DO NOT TRANSLATE KEY TEXT
            Description = tmp.ToString();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private Command_GetValueFromNextKeyFrame(ViewModels.AnimationKeyFrame_ViewModel keyFrameVM)
            : this(keyFrameVM.PropertyVM.DialogVM)
        {
            // Pins this instance to one key frame, so later selection changes in the dialog do not
            // move its target.
            m_KeyFrameVM = keyFrameVM;
        }

        /// <summary>
        /// Gets the key frame VM object this command is working on.
        /// </summary>
        public ViewModels.AnimationKeyFrame_ViewModel? KeyFrameVM => m_KeyFrameVM ?? DialogVM?.AnimationSelectedItem as ViewModels.AnimationKeyFrame_ViewModel;
        public override bool CanExecute(
            object? parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            if (DialogVM is null)
            {
                return false;
            }

            if (!DialogVM.Dialog_DisplayExtended)
            {
                return false;
            }
            // Editing is refused while the animation is playing.
            if (DialogVM.IsAnimationPlayStarted)
            {
                return false;
            }
            if (KeyFrameVM is not ViewModels.AnimationKeyFrame_ViewModel kfVM)
            {
                return false;
            }
            if (kfVM.IsPropertySupported == false)
            {
                return false;
            }
            ViewModels.AnimationProperty_ViewModel? vm = kfVM.PropertyVM;
            if (vm is null)
            {
                return false;
            }

            // With 3 key frames, indices 0 and 1 pass the check below and index 2 fails, since 2
            // >= 2; with 0 or 1 key frames, no index passes.
            int keyFramesCount = vm.GetKeyFramesCount();
            // Check if there is next key frame available.
            if (kfVM.KeyFrameIndex >= keyFramesCount - 1)
            {
                return false;
            }

            // We are not checking for HasChanges value here.
            return true;
        }
        public override void Execute(
            object? parameter)
        {
            if (DialogVM is null)
            {
                return;
            }

            if (DialogVM.Dialog_DisplayExtended == false)
            {
                return;
            }

            if (KeyFrameVM is not ViewModels.AnimationKeyFrame_ViewModel keyFrameVM)
            {
                return;
            }

            ViewModels.AnimationProperty_ViewModel? vm = keyFrameVM.PropertyVM;
            if (vm is null)
            {
                return;
            }

            int keyFramesCount = vm.GetKeyFramesCount();
            // Check if there is next key frame available.
            if (keyFrameVM.KeyFrameIndex >= keyFramesCount - 1)
            {
                return;
            }


            int nextIndex = keyFrameVM.KeyFrameIndex + 1;
            // Even after the index check, the property view model can still return no view model
            // for the next index, and then nothing is changed.
            ViewModels.AnimationKeyFrame_ViewModel? nextKeyFrameVM = vm.GetKeyFrameViewModel(nextIndex);
            if (nextKeyFrameVM is null)
            {
                return;
            }
            // If the next frame cannot supply its value, the target is left untouched and no undo
            // state is added.
            if (nextKeyFrameVM.GetPropertyValue(AnimationApp.AnimationUtils.PropSysName_Value, out object oPrevValue) == false)
            {
                return;
            }
            // An undo state is recorded only when SetPropertyValue reports true; otherwise the
            // dialog is merely refreshed through Update.
            if (keyFrameVM.SetPropertyValue(AnimationApp.AnimationUtils.PropSysName_Value, oPrevValue, true))
            {
                DialogVM.AddStateToUndoRedoColl();
            }
            else
            {
                DialogVM.Update();
            }
        }

        /// <summary>
        /// Cretes a new command object instance.
        /// </summary>
        /// <param name="keyFrameVM">The view model object for a key frame.</param>
        /// <returns>
        /// Object command.
        /// </returns>
        public static Command_GetValueFromNextKeyFrame? CreateInstance(
            ViewModels.AnimationKeyFrame_ViewModel? keyFrameVM)
        {

            // These checks protect the private constructor, whose chained call reads
            // keyFrameVM.PropertyVM.DialogVM before its body runs.
            if (keyFrameVM is null)
            {
                return null;
            }
            if (keyFrameVM.PropertyVM is null)
            {
                return null;
            }
            if (keyFrameVM.PropertyVM.DialogVM is null)
            {
                return null;
            }

            return new Command_GetValueFromNextKeyFrame(keyFrameVM);
        }
    }

}
