/*
 * Edits the ordered material layers of an IMaterialLayersObject, showing them as
 * MaterialLayerViewModel items with toolbar commands. Setting MaterialLayersObject rebuilds the
 * observable MaterialLayers list from the object's collection. From then on,
 * MaterialLayers_CollectionChanged replays every add, move and remove on that list onto the
 * underlying MaterialLayerCollectionBase, so both keep the same order. SelectedLayerIndex chooses
 * the layer that commands act on and re-queries their availability. DataType decides whether
 * template save and load are offered: loading goes through a database Connection and saving
 * through a native call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Pelvira.AplicationServices;
using Pelvira.Architecture.Controls;
using Pelvira.Architecture.Materials;
using Pelvira.Architecture.Properties;
using Pelvira.Architecture.ViewModels.Commands;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Geometry.UI;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Architecture.ViewModels
{
	internal class MaterialLayersControlViewModel : ViewModelBase
	{
		private ObservableCollection<MaterialLayerViewModel> _materialLayers;

		private IMaterialLayersObject _materialLayersObject;

		private bool _isValidDataType;

		/// <summary>
		/// -1 means no data type has been set; DataTypeIsValid accepts only the three codes checked
		/// in the setter.
		/// </summary>
		private int _dataType = -1;

		private int _selectedLayerIndex = -1;

		private double _defaultLayerWidth;

		private List<MaterialViewModel> _materials;

		public MaterialLayersControlViewModel(double defaultLayerWidth)
		{
			// Runs the MaterialLayersObject setter, which builds an empty MaterialLayers list and
			// subscribes to its changes; the MaterialLayers notification it raises calls the
			// virtual RedrawDependentObjects, so an override runs before a derived constructor
			// body.
			MaterialLayersObject = CreateDefaultMaterialLayersObject();
			_defaultLayerWidth = defaultLayerWidth;
			SaveAsTemplateCommand = new UICommand(SaveAsTemplate, CanSaveAsTemplate)
			{
				DisplayName = Resources.MaterialsControl_SaveAsTemplate_CommandCaption,
				Description = Resources.MaterialsControl_SaveAsTemplate_CommandCaption,
				CommonImageIdentifier = 165
			};
			LoadFromTemplateCommand = new UICommand(LoadFromTemplate, CanLoadFromTemplate)
			{
				DisplayName = Resources.MaterialsControl_LoadFromTemplate_CommandName,
				Description = Resources.MaterialsControl_LoadFromTemplate_CommandName,
				CommonImageIdentifier = 207
			};
			ShowMaterialLibraryCommand = new ImageCachingCommandBase(Resources.MaterialsControl_ShowMaterialLibrary_CommandCaption, (McContext.Images)577, ShowMaterialLibrary);
			AddLayerCommand = new ImageCachingCommandBase(Resources.MaterialsControl_AddLayer_CommandCaption, (McContext.Images)2, AddLayer);
			RemoveLayerCommand = new ImageCachingCommandBase(Resources.MaterialsControl_RemoveLayer_CommandCaption, (McContext.Images)3, RemoveLayer, CanExecuteSelectedLayerCommands);
			EditLayerHatchCommand = new ImageCachingCommandBase(Resources.MaterialsControl_EditLayerHatch_CommandCaption, (McContext.Images)506, EditLayerHatch, CanExecuteSelectedLayerCommands);
			// Move up needs a selection below the first row; move down needs a selection above the
			// last, so with 3 layers only indices 0 and 1 can move down.
			MoveLayerUpCommand = new ImageCachingCommandBase(Resources.MaterialsControl_MoveLayerUp_CommandCaption, (McContext.Images)258, MoveLayerUp, (object obj) => _selectedLayerIndex > 0);
			MoveLayerDownCommand = new ImageCachingCommandBase(Resources.MaterialsControl_MoveLayerDown_CommandCaption, (McContext.Images)259, MoveLayerDown, (object obj) => -1 < _selectedLayerIndex && _selectedLayerIndex < _materialLayers.Count - 1);
		}

		public int DataType
		{
			get
			{
				return _dataType;
			}
			set
			{
				if (_dataType != value)
				{
					_dataType = value;
					NotifyPropertyChanged("DataType");
					// A change in validity re-publishes Commands, so the template commands appear
					// or disappear from the toolbar.
					DataTypeIsValid = _dataType == 678 || _dataType == 677 || _dataType == 671;
				}
			}
		}

		public bool DataTypeIsValid
		{
			get
			{
				return _isValidDataType;
			}
			private set
			{
				if (_isValidDataType != value)
				{
					_isValidDataType = value;
					NotifyPropertyChanged("DataTypeIsValid");
					NotifyPropertyChanged("Commands");
				}
			}
		}

		public IEnumerable<ICommand> Commands
		{
			get
			{
				// Commands is rebuilt on every read; the null entries sit in the list between
				// groups of commands.
				List<ICommand> list = new List<ICommand>
				{
					ShowMaterialLibraryCommand,
					null,
					AddLayerCommand,
					RemoveLayerCommand,
					null,
					EditLayerHatchCommand,
					null,
					MoveLayerUpCommand,
					MoveLayerDownCommand
				};
				if (DataTypeIsValid)
				{
					// With a valid data type, the two template commands and another null are put
					// at the front, giving 12 entries instead of 9.
					list.InsertRange(0, new List<ICommand> { SaveAsTemplateCommand, LoadFromTemplateCommand, null });
				}
				return list;
			}
		}

		public ObservableCollection<MaterialLayerViewModel> MaterialLayers
		{
			get
			{
				return _materialLayers;
			}
			private set
			{
				if (_materialLayers != value)
				{
					if (_materialLayers != null)
					{
						_materialLayers.CollectionChanged -= new NotifyCollectionChangedEventHandler(MaterialLayers_CollectionChanged);
					}
					// Null is turned into an empty collection, so after any assignment the field
					// is never null.
					_materialLayers = value ?? new ObservableCollection<MaterialLayerViewModel>();
					if (_materialLayers != null)
					{
						_materialLayers.CollectionChanged += new NotifyCollectionChangedEventHandler(MaterialLayers_CollectionChanged);
					}
					NotifyPropertyChanged("MaterialLayers");
					// Selection resets to the first layer, or to -1 when the list is empty.
					SelectedLayerIndex = ((_materialLayers.Count > 0) ? 0 : (-1));
				}
			}
		}

		public IMaterialLayersObject MaterialLayersObject
		{
			get
			{
				if (_materialLayersObject == null)
				{
					_materialLayersObject = CreateDefaultMaterialLayersObject();
				}
				return _materialLayersObject;
			}
			set
			{
				if (_materialLayersObject != value)
				{
					// Null is replaced by a fresh default object, so clearing the object leaves an
					// empty, stand-alone layer list.
					_materialLayersObject = value ?? CreateDefaultMaterialLayersObject();
					NotifyPropertyChanged("MaterialLayersObject");
					MaterialLayerCollectionBase materials = _materialLayersObject.Materials;
					if (materials != null)
					{
						// Filling the collection through its constructor raises no
						// CollectionChanged, so the layers are not inserted a second time into the
						// collection they came from.
						MaterialLayers = new ObservableCollection<MaterialLayerViewModel>(from layer in materials
																						  select new MaterialLayerViewModel(this, layer));
					}
					else
					{
						MaterialLayers = new ObservableCollection<MaterialLayerViewModel>();
					}
				}
			}
		}

		public IEnumerable<MaterialViewModel> Materials
		{
			get
			{
				// Built once from a new MaterialCollection and cached until ShowMaterialLibrary
				// clears it; every MaterialViewModel receives this same list as its choices, while
				// the list is still being filled.
				if (_materials == null)
				{
					_materials = new List<MaterialViewModel>();
					_materials.AddRange(from material in new MaterialCollection()
										select new MaterialViewModel(material, _materials));
				}
				return _materials;
			}
		}

		public int SelectedLayerIndex
		{
			get
			{
				return _selectedLayerIndex;
			}
			set
			{
				if (_selectedLayerIndex != value)
				{
					_selectedLayerIndex = value;
					NotifyPropertyChanged("SelectedLayerIndex");
					// Refreshes CanExecute across the command list, so commands that need a
					// selection change state with it.
					Commands.RaiseCanExecuteChangedEvent();
				}
			}
		}

		public ICommand AddLayerCommand { get; private set; }

		public ICommand EditLayerHatchCommand { get; private set; }

		public ICommand LoadFromTemplateCommand { get; private set; }

		public ICommand MoveLayerDownCommand { get; private set; }

		public ICommand MoveLayerUpCommand { get; private set; }

		public ICommand RemoveLayerCommand { get; private set; }

		public ICommand SaveAsTemplateCommand { get; private set; }

		public ICommand ShowMaterialLibraryCommand { get; private set; }

		private void AddLayer(object parameter)
		{
			MaterialLayer materialLayer;
			int insertIndex;
			// Three cases: an empty list, layers with no selection, or a selected layer.
			if (!_materialLayers.Any())
			{
				materialLayer = new MaterialLayer(_defaultLayerWidth);
				materialLayer.Priority = 1;
				// Only the very first layer gets a default hatch with weight 15; a layer appended
				// while nothing is selected has none.
				EntityGeometry hatchGeometry = new EntityGeometry(new Hatch());
				hatchGeometry.Weight = 15;
				materialLayer.Hatch = hatchGeometry;
				insertIndex = 0;
			}
			else if (SelectedLayerIndex == -1)
			{
				materialLayer = new MaterialLayer(_defaultLayerWidth);
				materialLayer.Priority = 1;
				insertIndex = _materialLayers.Count;
			}
			else
			{
				MaterialLayer selectedLayer = _materialLayers[SelectedLayerIndex].MaterialLayer;
				// The clone goes directly below the selected layer with priority one higher:
				// selected index 2 with priority 4 gives a new layer at index 3 with priority 5;
				// priorities of the layers after it are not changed.
				materialLayer = (MaterialLayer)selectedLayer.Clone();
				materialLayer.Priority = selectedLayer.Priority + 1;
				insertIndex = SelectedLayerIndex + 1;
			}
			// The insert fires CollectionChanged, which places the same MaterialLayer at the same
			// index in the underlying collection.
			MaterialLayers.Insert(insertIndex, new MaterialLayerViewModel(this, materialLayer));
			SelectedLayerIndex = insertIndex;
		}

		private bool CanExecuteSelectedLayerCommands(object parameter)
		{
			return _materialLayers.Count > 0 && SelectedLayerIndex != -1;
		}

		private void EditLayerHatch(object parameter)
		{
			if (SelectedLayerIndex < 0 || MaterialLayers.Count <= SelectedLayerIndex)
			{
				return;
			}
			// The parameter must be a UI element inside a Window, which becomes the dialog's
			// owner; otherwise nothing happens.
			if (parameter is UIElement)
			{
				Window window = ((UIElement)parameter).FindVisualParent<Window>();
				if (window == null)
				{
					return;
				}
				EntityGeometry entityGeometry = MaterialLayers[SelectedLayerIndex].MaterialLayer.Hatch;
				if (entityGeometry == null)
				{
					// A layer without a hatch edits a new Hatch geometry, which is stored only if
					// the dialog is confirmed.
					entityGeometry = new EntityGeometry(new Hatch());
				}
				if (HatchPropertiesEditor.ShowDialog(entityGeometry, window.GetWin32Window()))
				{
					// The selection is saved and then set again around the MaterialLayers
					// notification, which also triggers RedrawDependentObjects.
					int selectedLayerIndex = SelectedLayerIndex;
					MaterialLayers[SelectedLayerIndex].Hatch = entityGeometry;
					NotifyPropertyChanged(() => MaterialLayers);
					SelectedLayerIndex = selectedLayerIndex;
				}
			}
		}

		public void EditSelectedLayerHatch(object sender)
		{
			EditLayerHatch(sender);
		}

		private bool CanLoadFromTemplate(DelegateCommand command, object parameter)
		{
			return DataTypeIsValid;
		}

		private void LoadFromTemplate(DelegateCommand command, object parameter)
		{
			if (parameter is DependencyObject)
			{
				Window window = ((DependencyObject)parameter).FindVisualParent<Window>();
				if (window != null)
				{
					System.Windows.Interop.WindowInteropHelper windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(window);
					LoadTemplate(windowInteropHelper.Handle);
				}
			}
		}

		private void LoadTemplate(IntPtr hWndParent)
		{
			if (!DataTypeIsValid)
			{
				return;
			}
			// Returns quietly if the connection is not open, nothing is picked, the object fails
			// to load, or its entity holds no material layers.
			Connection connection = new Connection();
			if (!connection.IsOpen)
			{
				return;
			}
			ElementFilter elementFilter = new ElementFilter();
			elementFilter.DataType = DataType;
			ICollection<Element> collection = connection.ShowElementBrowseDialog(elementFilter, hWndParent);
			if (collection.Count <= 0)
			{
				return;
			}
			// Only the first picked element is used.
			Element element = collection.First();
			McDbEntity mcDbEntity = new McDataBaseObjectManagerBase().LoadObject(element, null);
			if (mcDbEntity == null)
			{
				return;
			}
			MaterialLayerCollectionBase materialLayerCollectionBase = null;
			if (mcDbEntity.Entity is IMaterialLayersObject)
			{
				materialLayerCollectionBase = ((IMaterialLayersObject)mcDbEntity.Entity).Materials;
			}
			else
			{
				return;
			}
			// The loaded collection replaces the object's own collection before the view models
			// are rebuilt from it; building through the constructor avoids replaying inserts.
			MaterialLayersObject.Materials = materialLayerCollectionBase;
			if (materialLayerCollectionBase != null)
			{
				MaterialLayers = new ObservableCollection<MaterialLayerViewModel>(from layer in materialLayerCollectionBase
																				  select new MaterialLayerViewModel(this, layer));
			}
			else
			{
				MaterialLayers = new ObservableCollection<MaterialLayerViewModel>();
			}
		}

		private void MoveLayerDown(object parameter)
		{
			MoveSelectedLayer(1);
		}

		private void MoveLayerUp(object parameter)
		{
			MoveSelectedLayer(-1);
		}

		private void MoveSelectedLayer(int moveDist)
		{
			// -1 moves the selected layer up and +1 moves it down; a target outside the list is
			// ignored.
			if (moveDist == 0 || SelectedLayerIndex < 0)
			{
				return;
			}
			int newIndex = SelectedLayerIndex + moveDist;
			if (0 <= newIndex && newIndex < MaterialLayers.Count)
			{
				// The Move event replays as a removal and an insertion on the underlying
				// collection; SelectedLayerIndex itself is not changed here.
				MaterialLayers.Move(SelectedLayerIndex, newIndex);
			}
		}

		private bool CanSaveAsTemplate(DelegateCommand command, object parameter)
		{
			return DataTypeIsValid && MaterialLayers.Count > 0;
		}

		private void SaveAsTemplate(DelegateCommand command, object parameter)
		{
			// Checks the underlying collection rather than MaterialLayers; the change handler
			// keeps both at the same count.
			if (!DataTypeIsValid || MaterialLayersObject.Materials.Count == 0)
			{
				return;
			}
			string name = ARRoot.GenerateMaterialCollectionName(MaterialLayersObject.Materials);
			McDbEntity mcDbEntity = GetDbEntity();
			if (mcDbEntity == null)
			{
				return;
			}
			NativeMethods.McSaveObjectAsTemplate(mcDbEntity.Entity, name);
		}

		private void RemoveLayer(object parameter)
		{
			if (SelectedLayerIndex < 0 || SelectedLayerIndex >= MaterialLayers.Count)
			{
				return;
			}
			int selectedLayerIndex = SelectedLayerIndex;
			MaterialLayers.RemoveAt(SelectedLayerIndex);
			// The selection stays at the same index, which now holds the next layer, or moves to
			// the new last layer: removing index 2 of 3 selects index 1, and removing the only
			// layer gives -1.
			if (selectedLayerIndex < MaterialLayers.Count)
			{
				SelectedLayerIndex = selectedLayerIndex;
			}
			else
			{
				SelectedLayerIndex = MaterialLayers.Count - 1;
			}
		}

		private void ShowMaterialLibrary(object parameter)
		{
			if (parameter is UIElement)
			{
				Window window = ((UIElement)parameter).FindVisualParent<Window>();
				if (window == null)
				{
					return;
				}
				MaterialLibraryDialogViewModel materialLibraryDialogViewModel = new MaterialLibraryDialogViewModel(MaterialLibrary.Materials);
				if (DialogManager.Instance.ShowDialog<MaterialLibraryDialog>(window.GetWin32Window().Handle, materialLibraryDialogViewModel))
				{
					materialLibraryDialogViewModel.UpdateMaterialLibrary();
					// Clearing the cache makes the next read of Materials build the list again
					// from a new MaterialCollection.
					_materials = null;
					NotifyPropertyChanged(() => Materials);
				}
			}
		}

		public static IMaterialLayersObject CreateDefaultMaterialLayersObject()
		{
			return new DefaultMaterialLayersObject();
		}

		private McDbEntity GetDbEntity()
		{
			McDbEntity mcDbEntity = null;
			// For an existing slab or wall, a clone of its database entity is saved with its
			// embedded elements or sub-objects cleared; any other entity type yields null and
			// nothing is saved.
			if (MaterialLayersObject is McEntity)
			{
				if (!(MaterialLayersObject is McSlabBase) && !(MaterialLayersObject is McPTWall))
				{
					return null;
				}
				mcDbEntity = (McDbEntity)((McEntity)MaterialLayersObject).DbEntity.Clone();
				McEntity entity = mcDbEntity.Entity;
				McSlabBase mcSlabBase = entity as McSlabBase;
				if (mcSlabBase != null)
				{
					mcSlabBase.EmbeddedElements.Clear();
				}
				else
				{
					((McPTBaseWall)(McPTWall)entity).SubObjects.Clear();
				}
			}
			else
			{
				McEntity mcEntity = null;
				// Without an entity, a new roof, slab or wall is created according to DataType and
				// given the current layer collection.
				if (DataType == 678)
				{
					mcEntity = new McRoof();
				}
				else if (DataType == 677)
				{
					mcEntity = new McSlab();
				}
				else if (DataType == 671)
				{
					mcEntity = new McPTWall();
				}
				if (mcEntity is IMaterialLayersObject)
				{
					((IMaterialLayersObject)mcEntity).Materials = MaterialLayersObject.Materials;
					mcDbEntity = mcEntity.DbEntity;
				}
			}
			return mcDbEntity;
		}

		/// <summary>
		/// Only Add, Move and Remove are replayed; Replace and Reset leave the underlying
		/// collection untouched.
		/// </summary>
		private void MaterialLayers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			MaterialLayerCollectionBase materials = MaterialLayersObject.Materials;
			if (materials == null)
			{
				return;
			}
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				int insertIndex = e.NewStartingIndex;
				foreach (MaterialLayerViewModel matLayerVm in e.NewItems)
				{
					materials.Insert(insertIndex++, matLayerVm.MaterialLayer);
				}
				return;
			}
			if (e.Action == NotifyCollectionChangedAction.Move)
			{
				int oldStartingIndex = e.OldStartingIndex;
				// Each old item is removed at the same start index, because later items shift
				// down: moving one item from 0 to 2 removes index 0, then inserts at 2.
				foreach (object oldItem in e.OldItems)
				{
					MaterialLayerViewModel materialLayerViewModel = (MaterialLayerViewModel)oldItem;
					materials.RemoveAt(oldStartingIndex);
				}
				oldStartingIndex = e.NewStartingIndex;
				foreach (MaterialLayerViewModel matLayerVm2 in e.NewItems)
				{
					materials.Insert(oldStartingIndex++, matLayerVm2.MaterialLayer);
				}
				return;
			}
			if (e.Action != NotifyCollectionChangedAction.Remove)
			{
				return;
			}
			int oldStartingIndex2 = e.OldStartingIndex;
			foreach (object oldItem in e.OldItems)
			{
				MaterialLayerViewModel materialLayerViewModel2 = (MaterialLayerViewModel)oldItem;
				materials.RemoveAt(oldStartingIndex2);
			}
		}

		public virtual void RedrawDependentObjects()
		{
		}

		protected override void NotifyPropertyChanged(string propertyName)
		{
			base.NotifyPropertyChanged(propertyName);
			// Compares against the name that NameOf produces for MaterialLayers, so only that
			// property's notification triggers a redraw.
			if (propertyName == base.NameOf(() => MaterialLayers))
			{
				RedrawDependentObjects();
			}
		}

		/// <summary>
		/// Stand-alone holder used when no entity is supplied; Materials starts as an empty
		/// MaterialLayerCollection and can be replaced, null included.
		/// </summary>
		private class DefaultMaterialLayersObject : IMaterialLayersObject
		{
			private MaterialLayerCollectionBase _materials = new MaterialLayerCollection();

			private bool _bComponentsAreReversed;

			public MaterialLayerCollectionBase Materials
			{
				get
				{
					return _materials;
				}
				set
				{
					_materials = value;
				}
			}

			public bool ComponentsAreReversed
			{
				get
				{
					return _bComponentsAreReversed;
				}
				set
				{
					_bComponentsAreReversed = value;
				}
			}
		}
	}
}
