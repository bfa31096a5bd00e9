using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;
using MCADDO = Pelvira.DatabaseServices;
using MODA = Pelvira.ApplicationServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// A base class for commands "Suppress" and "Unsuppress".
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public abstract class SuppressUnsuppressCommandBase : CmdRequiredMenuCommandBase
	{
		#region Protected Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SuppressUnsuppressCommandBase"/> class.
		/// </summary>
		protected SuppressUnsuppressCommandBase()
		{
		}
		#endregion
		#region CmdRequiredMenuCommandBase Members
		/// <summary>
		/// Returns <see langword="true"/> if the command is available for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to check.</param>
		/// <returns>True or false.</returns>
		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			if (base.CanExecuteForItem(item))
			{
				// Array occurrences are available whenever the base class allows, without the
				// edit-state check.
				if (item is OccurrenceTreeItemViewModel)
					return true;
				// Other object items are blocked while they are being edited or depend on an
				// edited object; all other items are unavailable.
				if (item is ObjectTreeItemViewModel)
					return !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(((ObjectTreeItemViewModel)item).ObjectId);
			}
			return false;
		}
		#endregion
	}
}
