/*
 * Defines the toolbar and menu commands of an animation editing dialog, plus two general commands
 * that open an options page and a help topic. Each animation command holds one shared
 * AnimationDialog_ViewModel. Its CanExecute decides availability from the view model's state:
 * whether playback is running, whether video is recording, whether the dialog is in extended
 * display, and what is selected. Its Execute then hands the action to one view-model method or
 * sets the player position directly. The base CanExecute requires a selected animation and a
 * non-empty object collection, and most subclasses chain to it first. Execute repeats only some of
 * these guards, so a direct call skips the checks it does not repeat.
 */
using Renlelia.Settings;
using PeldeNor.AnimationCore;
using Pelvira;
using Pelvira.Wpf.ViewModels.Commands;
using System;
using System.Text;
using System.Windows;
using Pelvira.Wpf;
using Pelvira.Wpf.Media;
using Pelvira.AplicationServices;
using PeldeNor.Resources;
using static Renlelia.Gate.IMGate;
using Pelvira.Wpf.Extensions;
using System.Windows.Interop;
using System.Windows.Controls;
using PeldeNor.wpfUI.ViewModels;
using PeldeNor.wpfUI.Views;
using Renlelia.DocData;


namespace PeldeNor.wpfUI
{
    // Команда диалога создания объекта анимации
    public class AnimationDialog_Command : Pelvira.Wpf.ViewModels.Commands.UICommand
    {
        /// <summary>
        /// Shared view model, set once by the constructor and never replaced. The constructor does
        /// not reject null, so every CanExecute here returns false and every Execute of the derived
        /// commands returns early when it is null.
        /// </summary>
        private ViewModels.AnimationDialog_ViewModel m_DialogVM;


        /// <summary>
        /// The command name goes to the base UICommand and is also copied into Description as the
        /// default tooltip text.
        /// </summary>
        public AnimationDialog_Command(ViewModels.AnimationDialog_ViewModel dialogVM, string strCommandName)
            : base(strCommandName)
        {
            m_DialogVM = dialogVM;

            // Commands that have a keyboard shortcut overwrite this later in their own
            // constructors, with the name followed by the shortcut text.
            this.Description = strCommandName;
        }


        public AnimationDialog_ViewModel DialogVM
        {
            get { return m_DialogVM; }
        }


        /// <summary>
        /// Empty virtual hook. None of the commands in this file override it, so calling it on them
        /// changes nothing.
        /// </summary>
        public virtual void UpdateCommand()
        {
        }


        /// <summary>
        /// Common precondition for the playback and editing commands: a selected animation and at
        /// least one object in the animation collection. Subclasses that skip this call, such as
        /// Undo, Redo and the create commands, stay available without a selection.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (DialogVM == null)
                return false;

            if (DialogVM.SelectedAnimationItemViewModel == null)
                return false;

            // The collection view is checked for null before Count is read, so the order of these
            // two checks matters.
            if (DialogVM.ObjectsInAnimCollView == null)
                return false;

            if (DialogVM.ObjectsInAnimCollView.Count == 0)
                return false;


            return true;
        }
    }


    // Воспроизвести или продолжить воспроизведение анимации
    public class Command_Play : AnimationDialog_Command
    {
        public Command_Play(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.Play)
        {
            this.EnabledImage = ImageCache.Play_16x16;
            this.DisabledImage = ImageCache.Play_16x16;
        }


        /// <summary>
        /// Play is blocked while video records and while playback already runs. It is also blocked
        /// once the position is past the duration.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.IsVideoRecording)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            // The comparison is strict. With a duration of 10 s, a position of exactly 10 s still
            // allows Play, while 10.5 s disables it.
            if (DialogVM.SelectedAnimation_PlayerPosition > DialogVM.SelectedAnimationDuration)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            // false selects forward playback; Command_ReversePlay passes true to the same method.
            DialogVM.Animation_Play(false);
        }
    }


    // Приостановить воспроизведение анимации
    public class Command_Pause : AnimationDialog_Command
    {
        public Command_Pause(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.Pause)
        {
            this.EnabledImage = ImageCache.Pause_16x16;
            this.DisabledImage = ImageCache.Pause_16x16;
        }


        /// <summary>
        /// Pause needs running playback, the opposite of Play's playback check, and is also blocked
        /// during video recording.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.IsVideoRecording)
                return false;

            if (!DialogVM.IsAnimationPlayStarted)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            DialogVM.Animation_Pause();
        }
    }


    // Воспроизвести анимацию в обратном направлении, или продолжить воспроизведение анимации в обратном направлении
    public class Command_ReversePlay : AnimationDialog_Command
    {
        public Command_ReversePlay(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.ReversePlay)
        {
            this.EnabledImage = ImageCache.ReversePlay_16x16;
            this.DisabledImage = ImageCache.ReversePlay_16x16;
        }


        /// <summary>
        /// Same gates as Play, but with no position-against-duration check, so reverse play stays
        /// enabled even when the position lies beyond the duration.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.IsVideoRecording)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            DialogVM.Animation_Play(true);
        }
    }


    // Остановить воспроизведение анимации
    public class Command_Stop : AnimationDialog_Command
    {
        public Command_Stop(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.Stop)
        {
            this.EnabledImage = ImageCache.Stop_16x16;
            this.DisabledImage = ImageCache.Stop_16x16;
        }


        /// <summary>
        /// Stop is enabled when playback runs or when the position has moved off zero. Unlike Play
        /// and Pause, it does not look at IsVideoRecording.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return true;

            // Example: paused at 3 s gives true here, while stopped at 0 s with no playback falls
            // through to false.
            if (DialogVM.SelectedAnimation_PlayerPosition > TimeSpan.Zero)
                return true;


            return false;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            DialogVM.Animation_Stop();
        }
    }


    // Отменить действие
    public class Command_Undo : AnimationDialog_Command
    {
        public Command_Undo(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.Undo)
        {
            this.EnabledImage = ImageCache.Undo_16x16;
            this.DisabledImage = ImageCache.Undo_16x16;


            // Builds the tooltip as the localized name followed by the shortcut text, for example
            // "Undo (Ctrl + Z)" when Name is "Undo".
            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Ctrl + Z)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Undo does not call the base check, so it needs no selected animation or objects. It
        /// needs only extended display, no running playback and CanUndo from the view model.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            if (DialogVM.CanUndo)
                return true;


            return false;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            // Execute repeats only the extended-display check; the playback and CanUndo conditions
            // are left to CanExecute.
            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            DialogVM.Undo();
        }
    }


    // Повторить действие
    public class Command_Redo : AnimationDialog_Command
    {
        public Command_Redo(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.Redo)
        {
            this.EnabledImage = ImageCache.Redo_16x16;
            this.DisabledImage = ImageCache.Redo_16x16;


            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Ctrl + Y)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Mirrors Undo: extended display, no running playback, and CanRedo from the view model,
        /// with no base check.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            if (DialogVM.CanRedo)
                return true;


            return false;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            // As in Undo, only the extended-display condition is repeated before Redo runs.
            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            DialogVM.Redo();
        }
    }


    // Функция для добавления ключевого кадра в текущую позицию воспроизведения.
    public class Command_AddKeyFrame : AnimationDialog_Command
    {
        public Command_AddKeyFrame(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.AddKeyFrame)
        {
            this.EnabledImage = ImageCache.Plus_16x16;
            this.DisabledImage = ImageCache.Plus_16x16;


            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Alt + Insert)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Adding a key frame needs extended display, no playback and a position after zero. A key
        /// frame must not itself be the selected item, and a supported property must be selected.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            // The comparison uses <=, so at exactly 0 s the command is disabled.
            if (DialogVM.SelectedAnimation_PlayerPosition <= TimeSpan.Zero)
                return false;

            if (DialogVM.AnimationSelectedItem is AnimationKeyFrame_ViewModel)
                return false;

            if (DialogVM.Selected_InclInAnim_Property == null)
                return false;

            if (DialogVM.Selected_InclInAnim_Property.IsSupported == false)
                return false;

            // The value found is discarded; only the success flag matters. When GetKeyFrameValue
            // succeeds for the current position, the command is disabled.
            if (DialogVM.Selected_InclInAnim_Property.GetKeyFrameValue(DialogVM.SelectedAnimation_PlayerPosition, out _))
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            // Execute re-checks extended display and playback but not the position, selection or
            // property conditions from CanExecute.
            if (DialogVM.IsAnimationPlayStarted)
                return;

            DialogVM.AddKeyFrame();
        }

    }


    // Удалить ключевой кадр или анимационное изменение свойства объекта
    public class Command_DeleteSelectedItem : AnimationDialog_Command
    {
        public Command_DeleteSelectedItem(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.DeleteSelectedItem)
        {
            this.EnabledImage = ImageCache.RedMinus_16x16;
            this.DisabledImage = ImageCache.RedMinus_16x16;


            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Alt + Delete)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Deletion depends on the type of the selected item. A key frame can be deleted unless it
        /// is the first or last one, or its property is unsupported. A property-change rectangle
        /// follows its own CanBeDeleted flag. A null selection or any other type yields false.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;


            if (DialogVM.AnimationSelectedItem is AnimationKeyFrame_ViewModel akfvm)
            {
                // First and last key frames are never deletable through this command, whatever the
                // property support.
                if (akfvm.IsItFirstOrLast)
                    return false;

                if (akfvm.IsPropertySupported == false)
                    return false;

                return true;
            }
            else if (DialogVM.AnimationSelectedItem is AnimationPropChangingRect_ViewModel apcrvm)
            {
                if (apcrvm.CanBeDeleted)
                    return true;
                else
                    return false;
            }


            return false;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            if (DialogVM.IsAnimationPlayStarted)
                return;

            // Dispatches on the same two types as CanExecute. Any other selection, including null,
            // leaves Execute doing nothing.
            if (DialogVM.AnimationSelectedItem is AnimationKeyFrame_ViewModel)
            {
                DialogVM.DeleteKeyFrame();
            }
            else if (DialogVM.AnimationSelectedItem is AnimationPropChangingRect_ViewModel)
            {
                DialogVM.DeletePropChangeRect();
            }
        }
    }


    // Получить позицию камеры из данных анимации
    public class Command_CameraPos_GetFromAnimation : AnimationDialog_Command
    {
        public Command_CameraPos_GetFromAnimation(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.TakeFromAnimationData)
        {
            this.Description = Strings.TakeFromAnimationData;
        }


        /// <summary>
        /// Reading the camera position needs the base selection and objects, extended display and
        /// no running playback.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;


            return true;
        }


        /// <summary>
        /// Only the null and extended-display checks are repeated here, not the playback one.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            DialogVM.TakeCameraPosFromAnimation();
        }
    }


    // Записать позицию текущей камеры в данные анимации
    public class Command_CameraPos_SetToAnimation : AnimationDialog_Command
    {
        public Command_CameraPos_SetToAnimation(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.SetCurrentPositionToAnimationData)
        {
            this.Description = Strings.SetCurrentPositionToAnimationData;
        }


        /// <summary>
        /// Same availability rules as reading the camera position: base check, extended display, no
        /// playback.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;


            return true;
        }


        /// <summary>
        /// As with the reverse command, Execute repeats only the extended-display guard before
        /// writing the current camera position.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            DialogVM.SetCurrentCameraPosToAnimation();
        }
    }


    // Создать анимацию по умолчанию
    public class Command_CreateDefaultAnimation : AnimationDialog_Command
    {
        public Command_CreateDefaultAnimation(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.AddNewAnimation)
        {
            this.EnabledImage = ImageCache.Animation_16x16;
            this.DisabledImage = ImageCache.Animation_16x16;
        }


        /// <summary>
        /// Without the base call, a new animation can be created even when no animation is selected
        /// or the object collection is empty.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            DialogVM.CreateDefaultAnimation();
        }
    }


    // Создать стандартную анимацию когда объект объединяет под-детали
    public class Command_CreateDefaultAssemblyScheme : AnimationDialog_Command
    {
        public Command_CreateDefaultAssemblyScheme(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.AddNewAssemblyScheme)
        {
            this.EnabledImage = ImageCache.AssemblyScheme_16x16;
            this.DisabledImage = ImageCache.AssemblyScheme_16x16;
        }


        /// <summary>
        /// Same availability as creating a default animation: only extended display and no running
        /// playback.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            DialogVM.CreateDefaultAssemblyScheme();
        }
    }


    // Создать стандартную анимацию когда над объектом выполняется над конструктивная операция
    public class Command_CreateDefaultDiversityScheme : AnimationDialog_Command
    {
        public Command_CreateDefaultDiversityScheme(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.AddNewDiversityScheme)
        {
            this.EnabledImage = ImageCache.Explosion_16x16;
            this.DisabledImage = ImageCache.Explosion_16x16;
        }


        /// <summary>
        /// Same availability as the other create commands; no base check is made.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (DialogVM == null)
                return false;

            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;


            // The owning window is found only when the command parameter is a DependencyObject
            // inside a Window. Otherwise wnd stays null and the handle below stays zero.
            Window wnd = null;

            if (parameter is DependencyObject depObject)
            {
                wnd = depObject.FindVisualParent<Window>();
            }


            nint parentWindowHandle = IntPtr.Zero;

            if (wnd != null)
            {
                // WindowInteropHelper gives the native handle of the WPF window. That handle is
                // zero if the window's native source does not exist yet.
                WindowInteropHelper helper = new WindowInteropHelper(wnd);
                parentWindowHandle = helper.Handle;
            }


            // The handle, possibly zero, is passed to the view model for the scheme creation.
            DialogVM.CreateDefaultDiversityScheme(parentWindowHandle);
        }
    }


    // Удалить текущую анимацию
    public class Command_DeleteSelectedAnimation : AnimationDialog_Command
    {
        public Command_DeleteSelectedAnimation(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.DeleteCurrentAnimation)
        {
            this.EnabledImage = ImageCache.RedMinus_16x16;
            this.DisabledImage = ImageCache.RedMinus_16x16;
        }


        /// <summary>
        /// This command checks the selected animation itself instead of calling the base. It
        /// therefore stays available when the object collection is null or empty.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (DialogVM == null)
                return false;


            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            if (DialogVM.SelectedAnimationItemViewModel == null)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;


            // The playback and selection checks are not repeated here; only extended display is.
            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            DialogVM.DeleteSelectedAnimation();
        }
    }


    // Записать видео
    public class Command_VideoRecording : AnimationDialog_Command
    {
        public Command_VideoRecording(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.VideoRecording)
        {
            this.EnabledImage = ImageCache.Record_16x16;
            this.DisabledImage = ImageCache.Record_16x16;
        }


        /// <summary>
        /// Recording needs the base selection and objects, extended display and no running
        /// playback.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;


            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;


            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            // Stays null unless the parameter is a DependencyObject with an AnimationDialog
            // ancestor. In that case Animation_Record receives null storage.
            RegStorage regStorage = null;

            if (parameter is DependencyObject depObject)
            {
                // Получим родительский диалог в который вставлен элемент
                AnimationDialog animationDialog = depObject.FindVisualParent<AnimationDialog>();

                if (animationDialog != null)
                {
                    // Получим хранилище реестра из диалога
                    regStorage = animationDialog.GetRegStorage();
                }
            }


            // false records the animation in forward direction.
            DialogVM.Animation_Record(false, regStorage);
        }
    }


    // Записать видео реверсной анимации
    public class Command_VideoReverseRecording : AnimationDialog_Command
    {
        public Command_VideoReverseRecording(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.ReverseRecord)
        {
            this.EnabledImage = ImageCache.ReverseRecord_16x16;
            this.DisabledImage = ImageCache.ReverseRecord_16x16;
        }


        /// <summary>
        /// Same availability as forward recording.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;


            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;


            if (DialogVM.Dialog_DisplayExtended == false)
                return;

            // Resolved the same way as in forward recording; it can be null when the parameter
            // gives no path to an AnimationDialog.
            RegStorage regStorage = null;

            if (parameter is DependencyObject depObject)
            {
                // Получим родительский диалог в который вставлен элемент
                AnimationDialog animationDialog = depObject.FindVisualParent<AnimationDialog>();

                if (animationDialog != null)
                {
                    // Получим хранилище реестра из диалога
                    regStorage = animationDialog.GetRegStorage();
                }
            }


            // true records the animation in reverse direction.
            DialogVM.Animation_Record(true, regStorage);
        }
    }


    // Перейти к предыдущему ключевому кадру. 
    public class Command_GoToPrevKeyFrame : AnimationDialog_Command
    {
        public Command_GoToPrevKeyFrame(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.GoToPrevKeyFrame)
        {
            this.EnabledImage = ImageCache.Previous_16x16;
            this.DisabledImage = ImageCache.Previous_16x16;


            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Alt + ←)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Needs a selected property and a position after zero, since there can be no earlier key
        /// frame to move back to otherwise.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;


            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            if (DialogVM.Selected_InclInAnim_Property == null)
                return false;

            if (DialogVM.SelectedAnimation_PlayerPosition <= TimeSpan.Zero)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;


            // The selected property is read again here, so Execute does not rely on the state
            // CanExecute saw.
            AnimationProperty_ViewModel vm_prop = DialogVM.Selected_InclInAnim_Property;

            if (vm_prop == null)
                return;


            TimeSpan currentTime = DialogVM.SelectedAnimation_PlayerPosition;

            int keyFramesCount = vm_prop.GetKeyFramesCount();

            // A property with no key frames leaves the position unchanged.
            if (keyFramesCount <= 0)
                return;


            // Walks indices from last to first and jumps to the first key frame whose time is
            // strictly before the position. Indices whose value cannot be read are skipped.
            // Example: frames at 0 s, 2 s and 5 s with the position at 5 s. Index 2 (5 s) is not
            // earlier, index 1 (2 s) is, so the position becomes 2 s. If no frame is earlier,
            // nothing changes.
            for (int k = keyFramesCount - 1; k >= 0; k--)
            {
                if (vm_prop.GetKeyFrameValue(k, out TimeSpan span, out PropertyTrackValue propertyTrackValue))
                {
                    if (currentTime > span)
                    {
                        DialogVM.SelectedAnimation_PlayerPosition = span;
                        return;
                    }
                }
            }
        }
    }


    // Перейти к следующему ключевому кадру. 
    public class Command_GoToNextKeyFrame : AnimationDialog_Command
    {
        public Command_GoToNextKeyFrame(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.GoToNextKeyFrame)
        {
            this.EnabledImage = ImageCache.Next_16x16;
            this.DisabledImage = ImageCache.Next_16x16;


            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Alt + →)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Needs a selected property and a position before the duration; at or past the end the
        /// command is disabled.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;


            if (DialogVM.Dialog_DisplayExtended == false)
                return false;

            if (DialogVM.IsAnimationPlayStarted)
                return false;

            if (DialogVM.Selected_InclInAnim_Property == null)
                return false;

            if (DialogVM.SelectedAnimation_PlayerPosition >= DialogVM.SelectedAnimationDuration)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            if (DialogVM.Dialog_DisplayExtended == false)
                return;


            AnimationProperty_ViewModel vm_prop = DialogVM.Selected_InclInAnim_Property;

            if (vm_prop == null)
                return;


            TimeSpan currentTime = DialogVM.SelectedAnimation_PlayerPosition;

            // With zero key frames the loop below is skipped by the early return, and the position
            // stays where it is.
            int keyFramesCount = vm_prop.GetKeyFramesCount();

            if (keyFramesCount <= 0)
                return;


            // Walks indices from first to last and jumps to the first key frame whose time is
            // strictly after the position. Example: frames at 0 s, 2 s and 5 s with the position
            // at 2 s. Index 1 is not later, index 2 (5 s) is, so the position becomes 5 s.
            for (int k = 0; k < keyFramesCount; k++)
            {
                if (vm_prop.GetKeyFrameValue(k, out TimeSpan span, out PropertyTrackValue propertyTrackValue))
                {
                    if (currentTime < span)
                    {
                        DialogVM.SelectedAnimation_PlayerPosition = span;
                        return;
                    }
                }
            }
        }
    }


    // Перейти в начало анимации.
    public class Command_GoToBeginningOfAnimation : AnimationDialog_Command
    {
        public Command_GoToBeginningOfAnimation(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.GoToBeginningOfAnimation)
        {
            this.EnabledImage = ImageCache.GoToStart_16x16;
            this.DisabledImage = ImageCache.GoToStart_16x16;


            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Alt + Home)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Unlike the key-frame navigation, this command does not require extended display. It is
        /// disabled only during playback or when the position is already exactly zero.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;


            if (DialogVM.IsAnimationPlayStarted)
                return false;

            if (DialogVM.SelectedAnimation_PlayerPosition == TimeSpan.Zero)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            // Setting the property is the whole action; the view model reacts to the new position.
            TimeSpan position = TimeSpan.Zero;
            DialogVM.SelectedAnimation_PlayerPosition = position;
        }
    }


    // Перейти в конец анимации.
    public class Command_GoToEndOfAnimation : AnimationDialog_Command
    {
        public Command_GoToEndOfAnimation(AnimationDialog_ViewModel dialogVM)
            : base(dialogVM, Strings.GoToEndOfAnimation)
        {
            this.EnabledImage = ImageCache.GoToEnd_16x16;
            this.DisabledImage = ImageCache.GoToEnd_16x16;


            StringBuilder sbDescript = new StringBuilder();

            sbDescript.Append(this.Name);
            sbDescript.Append(" (Alt + End)");

            this.Description = sbDescript.ToString();
        }


        /// <summary>
        /// Disabled during playback and when the position is already at or beyond the duration.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (DialogVM == null)
                return false;


            if (DialogVM.IsAnimationPlayStarted)
                return false;

            if (DialogVM.SelectedAnimation_PlayerPosition >= DialogVM.SelectedAnimationDuration)
                return false;


            return true;
        }


        public override void Execute(object parameter)
        {
            if (DialogVM == null)
                return;

            // The position is set to the duration itself, the same bound that disables this
            // command afterwards.
            TimeSpan position = DialogVM.SelectedAnimationDuration;
            DialogVM.SelectedAnimation_PlayerPosition = position;
        }
    }


    /// <summary>
    /// A general command that does not use the animation view model. CanExecute is not overridden
    /// here, so availability follows UICommand.
    /// </summary>
    public class OptionsCommand : UICommand
    {
        /// <summary>
        /// Identifier handed unchanged to the options service on every Execute.
        /// </summary>
        private string m_strOptionsID = string.Empty;


        public OptionsCommand(string optionsID)
            : base(Strings.Options)
        {
            m_strOptionsID = optionsID;


            // Only the enabled image is assigned; DisabledImage is left to whatever UICommand
            // provides.
            this.EnabledImage = McImageService.GetCommonImage(CommonImages.Options);
        }


        public string OptionsID
        {
            get { return m_strOptionsID; }
        }


        /// <summary>
        /// Unlike the diversity-scheme command, this accepts only a Window itself as the parameter.
        /// A child element, or anything else, leaves the handle at zero.
        /// </summary>
        public override void Execute(object parameter)
        {
            IntPtr parentWindowHandle = IntPtr.Zero;

            if (parameter is Window parentWindow)
            {
                WindowInteropHelper helper = new WindowInteropHelper(parentWindow);
                parentWindowHandle = helper.Handle;
            }


            // Calls the options service through Gate, passing the stored identifier and the parent
            // handle, which may be zero.
            Gate.CallService(Renlelia.Gate.IMGate.ContextServiceType.mcserv_Option, OptionsID, parentWindowHandle);
        }
    }


    /// <summary>
    /// Same pattern as OptionsCommand, but it opens a help topic identified by the stored help ID.
    /// </summary>
    public class HelpCommand : UICommand
    {
        private string m_HelpID = string.Empty;


        public HelpCommand(string helpID)
            : base(Strings.Help)
        {
            m_HelpID = helpID;


            this.EnabledImage = McImageService.GetCommonImage(CommonImages.Help);
        }


        public string HelpID
        {
            get { return m_HelpID; }
        }


        /// <summary>
        /// As with options, the parent handle is taken only when the parameter is a Window, and
        /// otherwise stays zero.
        /// </summary>
        public override void Execute(object parameter)
        {
            IntPtr parentWindowHandle = IntPtr.Zero;

            if (parameter is Window parentWindow)
            {
                WindowInteropHelper helper = new WindowInteropHelper(parentWindow);
                parentWindowHandle = helper.Handle;
            }


            // The help ID and the parent handle, possibly zero, go to McContext.CallHelp.
            McContext.CallHelp(HelpID, parentWindowHandle);
        }
    }
}
