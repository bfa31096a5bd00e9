/*
 * Holds one shared "Cancel edit" routed UI command, bound to the Escape key and reached through
 * Instance; the private constructor stops any other copy from being made.
 */
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class CancelEditRoutedCommand : RoutedUICommand
	{
		public static CancelEditRoutedCommand Instance
		{
			get
			{
				return _instance ?? (_instance = new CancelEditRoutedCommand());
			}
		}

		private static CancelEditRoutedCommand _instance = new CancelEditRoutedCommand();

		private CancelEditRoutedCommand() : base("Cancel edit", "CancelEdit", typeof(CancelEditRoutedCommand))
		{
			this.InputGestures.Add(new KeyGesture(Key.Escape));
		}
	}
}
