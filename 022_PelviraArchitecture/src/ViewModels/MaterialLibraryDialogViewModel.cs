/*
 * Dialog view model that edits a material collection through a working list of material view
 * models. The list is built on the first read of Materials and written back to the collection only
 * by UpdateMaterialLibrary. The add, delete and hatch-edit commands work on the item at
 * SelectedMaterialIndex. Each index change re-queries the commands, so delete and hatch edit are
 * enabled only while the index lies inside the list.
 */
using Pelvira.AplicationServices;
using Pelvira.Architecture.Materials;
using Pelvira.Architecture.Properties;
using Pelvira.Architecture.ViewModels.Commands;
using Pelvira.Geometry;
using Pelvira.Geometry.UI;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Pelvira.Architecture.ViewModels
{
	internal class MaterialLibraryDialogViewModel : BaseDialogViewModel
	{
		private readonly IMaterialCollection _materialCollection;
		private List<MaterialViewModel> _materials;
		private int _selectedMaterialIndex;

		public MaterialLibraryDialogViewModel(IMaterialCollection materialCollection) :
			base(Resources.MaterialLibraryDialog_Caption, "MCS_HELP_ARCHITECTURE_MATERIALS_DLG")
		{
			// -1 stands for no selection.
			_selectedMaterialIndex = -1;
			_materialCollection = materialCollection;
		}

		private IEnumerable<ICommand> _commands;
		public override IEnumerable<ICommand> Commands
		{
			get
			{
				// The command list is built once so that the same instances receive later
				// CanExecuteChanged raises.
				if (_commands == null)
				{
					var commands = new List<ICommand>();

					commands.Add(null);

					var addMaterialCommand = new ImageCachingCommandBase(Resources.MaterialLibraryControl_CreateMaterial_CommandCaption,
						McContext.Images.CreateNew, AddMaterial);
					commands.Add(addMaterialCommand);

					var deleteMaterialCommand = new ImageCachingCommandBase(Resources.MaterialLibraryControl_DeleteMaterial_CommandCaption,
						McContext.Images.Delete, RemoveMaterial, CanExecuteSelectedMaterialCommands);
					commands.Add(deleteMaterialCommand);

					commands.Add(null);

					var editMaterialHatchCommand = new ImageCachingCommandBase(Resources.MaterialLibraryControl_EditMaterialHatch_CommandCaption,
						McContext.Images.Hatching, EditMaterialHatch, CanExecuteSelectedMaterialCommands);
					commands.Add(editMaterialHatchCommand);

					_commands = commands;
				}

				return _commands;
			}
		}

		public IEnumerable<MaterialViewModel> Materials
		{
			get
			{
				if (_materials == null)
				{
					_materials = new List<MaterialViewModel>();
					// Each item gets the working list itself as its parent, so IsNameUnique also
					// counts items added or removed later.
					_materials.AddRange(_materialCollection.Select(material => new MaterialViewModel(material, _materials)));
				}

				// Bindings get a read-only view; changes to the list happen only through the
				// commands.
				return _materials.AsReadOnly();
			}
		}

		public int SelectedMaterialIndex
		{
			get => _selectedMaterialIndex;
			set
			{
				if (_selectedMaterialIndex != value)
				{
					_selectedMaterialIndex = value;

					NotifyPropertyChanged(() => SelectedMaterialIndex);
					// Delete and hatch edit depend on the index, so all commands re-evaluate
					// whether they can execute.
					Commands.RaiseCanExecuteChangedEvent();
				}
			}
		}

		public void UpdateMaterialLibrary()
		{
			// If Materials was never read, nothing is written. Otherwise the collection is cleared
			// and refilled in working-list order.
			if (_materials != null)
			{
				_materialCollection.Clear();
				_materialCollection.AddRange(_materials.Select(materialVm => materialVm.Material), true);
			}
		}

		private void AddMaterial(object obj)
		{
			MaterialViewModel material;
			// There are three cases. An empty list gets a blank material with priority 1. A valid
			// selection is cloned and inserted right after it with priority raised by one; for
			// example, selection 2 with priority 5 inserts a priority-6 copy at index 3. With no
			// valid selection, the last material is cloned and appended.
			if (!_materials.Any())
			{
				material = new MaterialViewModel(new Material("", "", 1, null), _materials);
				_materials.Add(material);
			}
			else if (0 <= _selectedMaterialIndex && _selectedMaterialIndex < _materials.Count)
			{
				var clone = new Material(_materials[_selectedMaterialIndex].Material);
				clone.Priority = clone.Priority + 1;

				material = new MaterialViewModel(clone, _materials);
				_materials.Insert(SelectedMaterialIndex + 1, material);
			}
			else
			{
				var clone = new Material(Materials.Last().Material);
				clone.Priority = clone.Priority + 1;

				material = new MaterialViewModel(clone, _materials);
				_materials.Add(material);
			}

			// Materials is notified before the index moves, so the new item is present when the
			// view selects it.
			NotifyPropertyChanged(() => Materials);
			SelectedMaterialIndex = _materials.IndexOf(material);
		}

		private void RemoveMaterial(object obj)
		{
			if (!_materials.Any())
				return;

			if (0 <= _selectedMaterialIndex && _selectedMaterialIndex < _materials.Count)
			{
				var selectedIndex = SelectedMaterialIndex;
				_materials.RemoveAt(_selectedMaterialIndex);

				NotifyPropertyChanged(() => Materials);
				// The old index is kept so the following item becomes selected. Removing index 2
				// of 3 leaves a count of 2, so the selection clears to -1.
				SelectedMaterialIndex = selectedIndex < _materials.Count ? selectedIndex : -1;
			}
		}

		/// <summary>
		/// Public wrapper that runs the same hatch edit with a sender, outside the command.
		/// </summary>
		public void EditSelectedMaterialHatch(object sender)
		{
			EditMaterialHatch(sender);
		}

		private void EditMaterialHatch(object obj)
		{
			// The parameter must be a UI element inside a window; that window parents the hatch
			// editor.
			if (obj is UIElement uiElement)
			{
				var parentWindow = uiElement.FindVisualParent<Window>();
				if (parentWindow == null)
					return;

				// A missing hatch is replaced by a new empty one for editing. Assigning it back
				// only on success also refreshes HatchName.
				var hatchEntity = _materials[_selectedMaterialIndex].Hatch;
				if (hatchEntity == null)
					hatchEntity = new EntityGeometry(new Hatch());

				if (HatchPropertiesEditor.ShowDialog(hatchEntity, parentWindow.GetWin32Window()))
				{
					_materials[_selectedMaterialIndex].Hatch = hatchEntity;
				}
			}
		}

		/// <summary>
		/// Shared by the delete and hatch-edit commands.
		/// </summary>
		private bool CanExecuteSelectedMaterialCommands(object obj)
		{
			var selectedIndex = SelectedMaterialIndex;
			return 0 <= selectedIndex && selectedIndex < _materials.Count;
		}
	}
}
