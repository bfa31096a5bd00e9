/*
 * Holds one shared "Edit" routed UI command, bound to the Enter key and reached through Instance;
 * the constructor is private, so no other copy exists.
 */
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class EditRoutedCommand : RoutedUICommand
	{
		public static EditRoutedCommand Instance
		{
			get
			{
				return _instance ?? (_instance = new EditRoutedCommand());
			}
		}

		private static EditRoutedCommand _instance = new EditRoutedCommand();

		private EditRoutedCommand() : base("Edit", "Edit", typeof(EditRoutedCommand))
		{
			this.InputGestures.Add(new KeyGesture(Key.Enter));
		}
	}
}
