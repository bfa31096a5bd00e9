/*
 * Base view model for the slab and roof edit dialogs. It offers hatch-edit and reset-contour
 * commands, material and embedded-element tabs, and a property descriptor built from the slab's
 * database entity. Setting Slab moves the change subscriptions to the new slab. Edits then either
 * rebuild Properties or post a value-refresh message, and the slab is redrawn. Tabs and Properties
 * return new objects on every read.
 */
using Pelvira.AplicationServices;
using Pelvira.Architecture.DynamicProperties;
using Pelvira.Architecture.Properties;
using Pelvira.Architecture.SlabDialog;
using Pelvira.Geometry;
using Pelvira.Geometry.UI;
using Pelvira.Properties.Editing;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Pelvira.Architecture.ViewModels
{
	internal class SlabBaseEditDialogViewModel : TabbedDialogViewModel
	{
		public static string PropertyGridStoragePath => McContext.GetDataPath(McContext.DataPathType.ApplicationData) + @"\Architecture\SlabDialog\PropertyGrid";

		private IEnumerable<ICommand> _commands;

		private bool _hasMaterials;
		private McSlabBase _slab;

		protected SlabBaseEditDialogViewModel(McSlabBase slab, string dialogTitle, string helpId, string optionsId, int startTabIndex) :
			base(dialogTitle, helpId, optionsId, startTabIndex)
		{
			// Assigned through the property so the slab change handlers get attached.
			Slab = slab;

			// Snapshot used later to detect materials appearing or disappearing.
			_hasMaterials = slab.Materials.Any();

			EditHatchCommand = new UICommand(EditHatch, null)
			{
				DisplayName = Resources.SlabEditDialog_EditSlabHatch_CommandCaption,
				Description = Resources.SlabEditDialog_EditSlabHatch_CommandCaption,
				CommonImageIdentifier = (int)McContext.Images.Hatching
			};

			ResetContourCommand = new UICommand(ResetContour, null)
			{
				DisplayName = Resources.SlabEditDialog_ResetSlabContour_CommandCaption,
				Description = Resources.SlabEditDialog_ResetSlabContour_CommandCaption,
				CommonImageIdentifier = (int)McContext.Images.EraseRegion
			};

			_commands = new List<ICommand>
			{
				null,
				EditHatchCommand,
				ResetContourCommand
			};
		}

		public McSlabBase Slab
		{
			get => _slab;
			set
			{
				if (_slab != value)
				{
					// Handlers are detached from the old slab before attaching to the new one.
					// Setting the same slab again does nothing, so handlers are never attached
					// twice.
					if (_slab != null)
					{
						_slab.DynamicPropertyChanged -= OnSlabDynamicPropertyChanged;
						_slab.GeometryPropertiesChanged -= OnSlabGeometryPropertiesChanged;
					}

					_slab = value;

					if (_slab != null)
					{
						_slab.DynamicPropertyChanged += OnSlabDynamicPropertyChanged;
						_slab.GeometryPropertiesChanged += OnSlabGeometryPropertiesChanged;
					}
				}
			}
		}

		public override List<TabItemViewModel> Tabs
		{
			get
			{
				// New tab view models are created on every read, so two reads give distinct
				// instances.
				return new List<TabItemViewModel>
				{
					new SlabMaterialsTabItemViewModel(Slab),
					new SlabEmbeddedElementsTabItemViewModel(Slab)
				};
			}
		}

		public override IEnumerable<ICommand> Commands => _commands;

		public ICustomTypeDescriptor Properties
		{
			get
			{
				// A fresh descriptor is built from the entity each time, so a Properties
				// notification yields the current property set.
				var customTypeDescriptor = new Architecture.ComponentModel.ArchEditableTypeDescriptor();
				customTypeDescriptor.AddPropertiesFrom(Slab.DbEntity, false);

				return customTypeDescriptor;
			}
		}

		public ICommand EditHatchCommand { get; private set; }

		public ICommand ResetContourCommand { get; private set; }

		private void EditHatch(DelegateCommand command, object obj)
		{
			if (obj is UIElement uiElement)
			{
				var parentWindow = uiElement.FindVisualParent<Window>();
				if (parentWindow == null)
					return;

				// The hatch entity is edited in place, and the slab is redrawn whatever the dialog
				// returns.
				HatchPropertiesEditor.ShowDialog(Slab.HatchGeomEntity, parentWindow.GetWin32Window());
				Slab.Redraw(McSlabBase.RedrawOptions.Slab);
			}
		}

		private void ResetContour(DelegateCommand command, object obj)
		{
			Window parentWindow = null;
			if (obj is DependencyObject dependencyObject)
				parentWindow = dependencyObject.FindVisualParent<Window>();

			if (parentWindow == null)
				return;

			// The parent window is hidden while the contour is rebuilt and shown again before the
			// redraw.
			parentWindow.HideWindow();
			Slab.ConstructBodyContour();
			parentWindow.ShowWindow();

			Slab.Redraw(McSlabBase.RedrawOptions.Slab);
		}

		public void OnSlabPropertyEdited()
		{
			Slab.Redraw(McSlabBase.RedrawOptions.All);
		}

		private void OnSlabDynamicPropertyChanged(object sender, DynamicPropertyChangedEventArgs e)
		{
			if (!(sender is McSlabBase) || e == null)
				return;

			var propertyName = e.PropertyName;
			// Only these two property names re-raise Properties; any other dynamic change is
			// ignored here.
			if (propertyName == "AxisAlignment" ||
				propertyName == "EdgeType")
			{
				NotifyPropertyChanged("Properties");
			}
		}

		private void OnSlabGeometryPropertiesChanged(object sender, System.EventArgs e)
		{
			// When materials go from none to some, or back, the descriptor is rebuilt. Otherwise a
			// message asks for property values to refresh. Either way the whole slab is redrawn.
			bool hasMaterials = Slab.Materials.Any();
			if (hasMaterials != _hasMaterials)
			{
				_hasMaterials = hasMaterials;
				NotifyPropertyChanged(() => Properties);
			}
			else
			{
				DialogManager.Instance.PostMessage(new UpdateSlabPropertyValuesMessage());
			}

			Slab.Redraw(McSlabBase.RedrawOptions.All);
		}
	}

	/// <summary>
	/// Data-less message posted through DialogManager to request a refresh of slab property values.
	/// </summary>
	internal class UpdateSlabPropertyValuesMessage : DialogManagerMessage
	{
	}
}
