/*
 * Wraps one material for binding. Name, priority and hatch are forwarded to the material, and a
 * change is notified only when a value differs. The hatch pattern name is cached in HatchName and
 * recomputed whenever Hatch is set. Name uniqueness is counted against the sibling collection on
 * every read.
 */
using Pelvira.Geometry;
using Pelvira.Wpf.ViewModels;
using System.Collections.Generic;

namespace Pelvira.Architecture.ViewModels
{
	internal class MaterialViewModel : ViewModelBase
	{
		private readonly IEnumerable<MaterialViewModel> _parentCollection;

		private string _hatchName;
		private readonly Material _material;

		public MaterialViewModel(Material material, IEnumerable<MaterialViewModel> parentCollection)
		{
			_material = material;
			_parentCollection = parentCollection;
			// A null material or hatch gives an empty hatch name.
			_hatchName = GetHatchName(material?.Hatch);
		}

		public Material Material => _material;

		public string Name
		{
			get
			{
				if (_material == null)
					return string.Empty;

				return _material.Name;
			}

			set
			{
				if (!string.Equals(_material.Name, value))
				{
					_material.Name = value;

					NotifyPropertyChanged(() => Name);
					// A rename can change uniqueness, so this item's flag is re-raised as well.
					NotifyPropertyChanged(() => IsNameUnique);
				}
			}
		}

		public int Priority
		{
			get => _material.Priority;
			set
			{
				if (_material.Priority != value)
				{
					_material.Priority = value;
					NotifyPropertyChanged(() => Priority);
				}
			}
		}

		public EntityGeometry Hatch
		{
			get => _material.Hatch;
			set
			{
				// There is no equality check here: every set writes through and recomputes the
				// name. HatchName raises only when the pattern name itself differs.
				_material.Hatch = value;
				HatchName = GetHatchName(value);
			}
		}

		public string HatchName
		{
			get => _hatchName;
			private set
			{
				if (_hatchName != value)
				{
					_hatchName = value;

					NotifyPropertyChanged(() => HatchName);
				}
			}
		}

		/// <summary>
		/// Returns empty when either the entity or its hatch geometry is null.
		/// </summary>
		public static string GetHatchName(EntityGeometry hatchEntity)
		{
			if (hatchEntity == null)
				return string.Empty;

			var hatchGeom = hatchEntity.HatchGeom;
			if (hatchGeom == null)
				return string.Empty;

			return hatchGeom.PatternName;
		}

		public bool IsNameUnique
		{
			get
			{
				if (_parentCollection != null)
				{
					// The item counts itself, so one match is normal and two or more mean a
					// duplicate. Comparison is an ordinal string match. A null parent collection
					// always counts as unique.
					int countMatches = 0;
					foreach (var materialVm in _parentCollection)
					{
						if (string.Equals(materialVm.Name, this.Name))
							++countMatches;
					}
					if (countMatches > 1)
						return false;
				}
				return true;
			}
		}
	}
}
