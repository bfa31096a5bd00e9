/*
 * Defines two RoutedUICommand singletons, one for starting an edit and one for cancelling it. Both
 * have their own key gesture. Because these are routed commands, a key press only has an effect
 * where an element binds the command with a CommandBinding.
 */
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory 
{
    public class EditRoutedCommand : RoutedUICommand
    {
        private static EditRoutedCommand _instance = new EditRoutedCommand();
        /// <summary>
        /// The static field is filled when the class is first used, so the fallback only runs if
        /// the field is null.
        /// </summary>
        public static EditRoutedCommand Instance => _instance ?? (_instance = new EditRoutedCommand());

        private EditRoutedCommand() : base("Edit", "Edit", typeof(EditRoutedCommand))
        {
            // Enter triggers Edit, and Escape triggers CancelEditRoutedCommand below.
            InputGestures.Add(new KeyGesture(Key.Enter));
        }
    }

    public class CancelEditRoutedCommand : RoutedUICommand
    {
        private static CancelEditRoutedCommand _instance = new CancelEditRoutedCommand();
        public static CancelEditRoutedCommand Instance => _instance ?? (_instance = new CancelEditRoutedCommand());

        private CancelEditRoutedCommand() : base("Cancel edit", "CancelEdit", typeof(CancelEditRoutedCommand))
        {
            InputGestures.Add(new KeyGesture(Key.Escape));
        }
    }
}
