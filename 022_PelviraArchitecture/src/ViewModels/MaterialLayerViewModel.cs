/*
 * Wraps one MaterialLayer for data binding. Each property reads and writes straight through to the
 * wrapped layer, and raises a change notification only when the value actually differs. The
 * Material getter builds a MaterialViewModel whose list of choices comes from the owning control
 * view model. Setting Material copies that material's priority and hatch onto the layer. Setting
 * MaterialName builds a new Material that keeps the old category, priority and hatch, then routes
 * it through the Material setter. HatchName is cached, and setting Hatch refreshes it.
 */
using System.Collections.Generic;
using Pelvira.Geometry;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Architecture.ViewModels
{
	internal class MaterialLayerViewModel : ViewModelBase
	{
		private readonly MaterialLayersControlViewModel _matLayersControlVm;

		private readonly MaterialLayer _materialLayer;

		private string _hatchName;

		public MaterialLayerViewModel(MaterialLayersControlViewModel matLayersControlVm, MaterialLayer layer)
		{
			_matLayersControlVm = matLayersControlVm;
			_materialLayer = layer;
			// Caches the hatch's display name so reads of HatchName need not recompute it; the
			// Hatch setter keeps the cache in step.
			_hatchName = MaterialViewModel.GetHatchName(layer?.Hatch);
		}

		public string HatchName
		{
			get
			{
				return _hatchName;
			}
			private set
			{
				if (_hatchName != value)
				{
					_hatchName = value;
					NotifyPropertyChanged(() => HatchName);
				}
			}
		}

		public EntityGeometry Hatch
		{
			get
			{
				return _materialLayer.Hatch;
			}
			set
			{
				_materialLayer.Hatch = value;
				HatchName = MaterialViewModel.GetHatchName(value);
			}
		}

		public MaterialViewModel Material
		{
			get
			{
				// A new wrapper is built on every read; the as-cast yields null when the layer
				// holds an IMaterial that is not a Material.
				return new MaterialViewModel(_materialLayer.Material as Material, _GetMaterials());
			}
			set
			{
				IMaterial material = null;
				if (value != null)
				{
					material = value.Material;
				}
				// This is a reference comparison, so assigning the same material again does
				// nothing and does not reapply its priority or hatch.
				if (_materialLayer.Material != material)
				{
					_materialLayer.Material = material;
					NotifyPropertyChanged(() => Material);
					// Clearing the material to null leaves the layer's previous priority and hatch
					// in place.
					if (material != null)
					{
						_materialLayer.Priority = material.Priority;
						_materialLayer.Hatch = material.Hatch;
					}
					NotifyPropertyChanged(() => Priority);
					NotifyPropertyChanged(() => MaterialName);
					if (material != null)
					{
						// Going through the Hatch setter refreshes HatchName; the direct
						// assignment above has already stored the same hatch.
						Hatch = material.Hatch;
					}
				}
			}
		}

		public MaterialLayer MaterialLayer
		{
			get
			{
				return _materialLayer;
			}
		}

		public int Priority
		{
			get
			{
				return _materialLayer.Priority;
			}
			set
			{
				if (_materialLayer.Priority != value)
				{
					_materialLayer.Priority = value;
					NotifyPropertyChanged(() => Priority);
				}
			}
		}

		public double Width
		{
			get
			{
				return _materialLayer.Width;
			}
			set
			{
				if (_materialLayer.Width != value)
				{
					_materialLayer.Width = value;
					NotifyPropertyChanged(() => Width);
				}
			}
		}

		public string MaterialName
		{
			get
			{
				if (_materialLayer.Material != null)
				{
					return _materialLayer.Material.Name;
				}
				return string.Empty;
			}
			set
			{
				IMaterial material = _materialLayer.Material;
				if (material != null)
				{
					// A rename creates a new Material object instead of renaming the existing one,
					// carrying over its category, priority and hatch; an identical name changes
					// nothing.
					if (string.Compare(material.Name, value) != 0)
					{
						Material material2 = new Material(value, material.Category, material.Priority, material.Hatch);
						Material = new MaterialViewModel(material2, _GetMaterials());
						NotifyPropertyChanged(() => MaterialName);
						return;
					}
				}
				else
				{
					// With no material yet, the new one takes the layer's own priority and hatch
					// and has no category.
					Material material3 = new Material(value, null, _materialLayer.Priority, _materialLayer.Hatch);
					Material = new MaterialViewModel(material3, _GetMaterials());
					NotifyPropertyChanged(() => MaterialName);
				}
			}
		}

		private IEnumerable<MaterialViewModel> _GetMaterials()
		{
			// Returns null when there is no owning control view model, so MaterialViewModel then
			// receives no list of choices.
			IEnumerable<MaterialViewModel> materials = null;
			if (_matLayersControlVm != null)
			{
				materials = _matLayersControlVm.Materials;
			}
			return materials;
		}
	}
}
