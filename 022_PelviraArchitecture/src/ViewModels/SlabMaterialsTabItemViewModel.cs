/*
 * Tab view model that builds a material-layers model from the slab's thickness, sets its data type
 * by slab kind, and attaches the slab as the layers object.
 */
using Pelvira.Architecture.Properties;

namespace Pelvira.Architecture.ViewModels
{
	internal class SlabMaterialsTabItemViewModel : TabItemViewModel
	{
		private MaterialLayersControlViewModel _materialLayersControlViewModel;

		public SlabMaterialsTabItemViewModel(McSlabBase slab)
		{
			_materialLayersControlViewModel = new MaterialLayersControlViewModel(slab.Thickness);
			// The roof type is tested first. A slab of neither type leaves DataType untouched
			// here.
			if (slab is McRoof)
			{
				_materialLayersControlViewModel.DataType = 678;
			}
			else if (slab is McSlab)
			{
				_materialLayersControlViewModel.DataType = 677;
			}
			_materialLayersControlViewModel.MaterialLayersObject = slab;
		}

		public override string Caption => Resources.SlabEditDialog_MaterialLayers_TabCaption;

		public MaterialLayersControlViewModel MaterialLayersControlViewModel => _materialLayersControlViewModel;
	}
}
