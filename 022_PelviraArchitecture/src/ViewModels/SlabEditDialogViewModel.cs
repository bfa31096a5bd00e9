/*
 * Slab variant of the edit dialog, passing its own title and options id and opening on the first
 * tab.
 */
using Pelvira.Architecture.Properties;

namespace Pelvira.Architecture.ViewModels
{
	internal class SlabEditDialogViewModel : SlabBaseEditDialogViewModel
	{
		public SlabEditDialogViewModel(McSlabBase slabBase) :
			base(slabBase, Resources.SlabEditDialog_Caption, "MCS_HELP_SLAB_DLG", "28230", 0)
		{
		}
	}
}
