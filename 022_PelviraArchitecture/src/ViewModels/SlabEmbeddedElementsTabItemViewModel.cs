/*
 * Tab view model over a slab's embedded elements. Its commands add an element by picking a drawing
 * object, remove the selected one, and replace it with another picked object. Each pick hides the
 * dialog window found from the command parameter and shows it again after the selection. A
 * successful change redraws the slab and updates the selection. Every selection change re-queries
 * the commands, so remove and reselect are enabled only while an element is selected.
 */
using Pelvira.AplicationServices;
using Pelvira.Architecture.DynamicProperties;
using Pelvira.Architecture.Properties;
using Pelvira.Architecture.ViewModels.Commands;
using Pelvira.DatabaseServices;
using Pelvira.DynamicProperties;
using Pelvira.Extensions;
using Pelvira.Geometry;
using Pelvira.ServicesImplementation;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Pelvira.Architecture.ViewModels
{
	internal class SlabEmbeddedElementsTabItemViewModel : TabItemViewModel
	{
		private IEnumerable<ICommand> _commands;
		private McSlabBase _slabBase;
		private SlabEmbeddedElement _selectedEmbeddedElement;

		internal readonly ImageCachingCommandBase AddEmbeddedElementCommand;
		internal readonly ImageCachingCommandBase RemoveEmbeddedElementCommand;
		internal readonly ImageCachingCommandBase SelectEmbeddedElementCommand;

		public SlabEmbeddedElementsTabItemViewModel(McSlabBase slab)
		{
			_slabBase = slab;

			AddEmbeddedElementCommand = new ImageCachingCommandBase(Resources.SlabEmbeddedElementControl_AddElement_CommandCaption,
				McContext.Images.CreateNew, AddEmbeddedElement);

			RemoveEmbeddedElementCommand = new ImageCachingCommandBase(Resources.SlabEmbeddedElementControl_RemoveElement_CommandCaption,
				McContext.Images.Delete, RemoveEmbeddedElement, CanRemoveEmbeddedElement);

			SelectEmbeddedElementCommand = new ImageCachingCommandBase(Resources.SlabEmbeddedElementControl_ReselectElement_CommandCaption,
				McContext.Images.ObjectReselect, SelectEmbeddedElement, CanSelectEmbeddedElement);

			// The null entry sits between the add/remove pair and the reselect command.
			_commands = new List<ICommand>
			{
				AddEmbeddedElementCommand,
				RemoveEmbeddedElementCommand,
				null,
				SelectEmbeddedElementCommand
			};
		}

		public override string Caption => Resources.SlabEditDialog_EmbeddedElements_TabCaption;

		public IEnumerable<ICommand> Commands => _commands;

		public SlabEmbeddedElement SelectedEmbeddedElement
		{
			get => _selectedEmbeddedElement;
			set
			{
				if (_selectedEmbeddedElement != value)
				{
					_selectedEmbeddedElement = value;

					// Remove and reselect depend on the selection, so their enabled state is
					// re-evaluated.
					_commands.RaiseCanExecuteChangedEvent();

					NotifyPropertyChanged(() => SelectedEmbeddedElement);
				}
			}
		}

		/// <summary>
		/// Read from the slab on every access.
		/// </summary>
		public SlabEmbeddedElementCollection EmbeddedElements => _slabBase.EmbeddedElements;

		public IEnumerable<string> AvailableNames => GetAvailableNames(EmbeddedElements);

		private void AddEmbeddedElement(object parameter)
		{
			// A parameter outside any window makes the command do nothing.
			var dialogWindow = GetDialogWindow(parameter);
			if (dialogWindow == null)
				return;

			dialogWindow.HideWindow();
			var objId = McObjectManager.SelectObject(Resources.SlabEmbeddedElementControl_SelectNewEmbeddedElement_UserPrompt);
			dialogWindow.ShowWindow();

			var embeddedElement = _slabBase.EmbeddedElements.Add(objId);
			// When Add returns null, nothing is redrawn and the selection stays as it was.
			if (embeddedElement != null)
			{
				_slabBase.Redraw(McSlabBase.RedrawOptions.Slab);

				SelectedEmbeddedElement = embeddedElement;
			}
		}

		private void RemoveEmbeddedElement(object parameter)
		{
			if (SelectedEmbeddedElement != null)
			{
				// The index is captured before removal so the element that moves into that slot
				// gets selected. Removing index 1 of 3 selects the former index 2; removing the
				// last element clears the selection.
				var embeddedElementIndex = EmbeddedElements.IndexOf(SelectedEmbeddedElement);
				if (_slabBase.EmbeddedElements.Remove(SelectedEmbeddedElement.ElementId))
				{
					_slabBase.Redraw(McSlabBase.RedrawOptions.Slab);

					SelectedEmbeddedElement = embeddedElementIndex < EmbeddedElements.Count() ? EmbeddedElements[embeddedElementIndex] : null;
				}
			}
		}

		/// <summary>
		/// Gets the object for reselection of the embedded element. Can be overriden in the derived classes.
		/// </summary>
		/// <param name="obj">Command parameter</param>
		/// <returns><see cref="Pelvira.McObjectId"/> if user has selected the proper object. Otherwise <see cref="Pelvira.McObjectId.Null"/></returns>
		protected virtual McObjectId GetObjectForReselectionOfEmbeddedElement(object obj)
		{
			var dialogWindow = GetDialogWindow(obj);
			if (dialogWindow == null)
				return McObjectId.Null;

			dialogWindow.HideWindow();
			var objId = McObjectManager.SelectObject(Resources.SlabEmbeddedElementControl_ReselectEmbeddedElement_UserPrompt);
			dialogWindow.ShowWindow();

			return objId;
		}

		private void SelectEmbeddedElement(object parameter)
		{
			if (SelectedEmbeddedElement != null)
			{
				var objId = GetObjectForReselectionOfEmbeddedElement(parameter);
				// A null id, including the case where no dialog window was found, leaves the
				// element unchanged.
				if (objId.IsNull)
					return;

				var substitutedElement = _slabBase.EmbeddedElements.SubstituteAt(SelectedEmbeddedElement, objId);
				// Getting the same element back means no substitution happened, so there is no
				// redraw or selection change.
				if (substitutedElement != SelectedEmbeddedElement)
				{
					_slabBase.Redraw(McSlabBase.RedrawOptions.Slab);

					SelectedEmbeddedElement = substitutedElement;
				}
			}
		}

		private bool CanRemoveEmbeddedElement(object parameter)
		{
			return SelectedEmbeddedElement != null;
		}

		private bool CanSelectEmbeddedElement(object parameter)
		{
			return SelectedEmbeddedElement != null;
		}

		private Window GetDialogWindow(object parameter)
		{
			// Returns null when the parameter is not a UI element.
			if (!(parameter is UIElement uiElement))
				return null;

			return uiElement.FindVisualParent<Window>();
		}

		private static IEnumerable<string> GetAvailableNames(IEnumerable<SlabEmbeddedElement> elements)
		{
			// Captions are projected, deduplicated, stripped of null or empty values, then sorted
			// with NaturalComparer. For example, "B", "", "B", null becomes just "B".
			var availableNames = elements.Select(element => element.Caption).ToList().Distinct().ToList().Where((string a) => { return !string.IsNullOrEmpty(a); }).ToList();

			availableNames.Sort(new NaturalComparer());

			return availableNames;
		}
	}
}
