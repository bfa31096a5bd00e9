/*
 * A singleton WPF RoutedUICommand with localized text and the name "ShowStatusInfo". It has no
 * execute logic of its own; that comes from whatever CommandBinding handles it. SupportedByItem
 * accepts only object items that report HasStatusInfo.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Mc3D.GUI.Mc3dHistory;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class ShowStatusInfoRoutedCommand : RoutedUICommand
	{
		private static readonly ShowStatusInfoRoutedCommand _instance = new ShowStatusInfoRoutedCommand();

		private ShowStatusInfoRoutedCommand()
			: base(Resources.CommandHeader_ShowStatusInfo, "ShowStatusInfo", typeof(ShowStatusInfoRoutedCommand))
		{}

		public static ShowStatusInfoRoutedCommand Instance {get {return _instance;}}

		public bool SupportedByItem(TreeItemViewModel item)
		{
			return (item is ObjectTreeItemViewModel)
				&& (((ObjectTreeItemViewModel) item).HasStatusInfo);
		}
		
	}


}
