/*
 * Roof variant of the slab edit dialog, passing its own title and options id and opening on the
 * first tab.
 */
using Pelvira.Architecture.Properties;

namespace Pelvira.Architecture.ViewModels
{
	internal class RoofEditDialogViewModel : SlabBaseEditDialogViewModel
	{
		public RoofEditDialogViewModel(McSlabBase slabBase) :
			base(slabBase, Resources.RoofEditDialog_Title, "MCS_HELP_SLAB_DLG", "28400", 0)
		{
		}
	}
}
