/*
 * Provides base view models for dialogs. BaseDialogViewModel holds a caption, a help id and an
 * options id, and its constructors turn null arguments into empty strings; it also offers an
 * empty, overridable command list. TabbedDialogViewModel adds the selected tab index and leaves
 * the list of tabs to subclasses, and each tab supplies its caption through TabItemViewModel.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Architecture.ViewModels
{
	internal class BaseDialogViewModel : ViewModelBase
	{
		private string _caption;

		private string _helpId;

		private string _optionsId;

		public BaseDialogViewModel()
		{
			// The constructors chain so each one adds a single value; the public Caption setter
			// still accepts null.
			_caption = string.Empty;
			HelpId = string.Empty;
			OptionsId = string.Empty;
		}

		public BaseDialogViewModel(string caption)
			: this()
		{
			_caption = caption ?? string.Empty;
		}

		public BaseDialogViewModel(string caption, string helpId)
			: this(caption)
		{
			HelpId = helpId ?? string.Empty;
		}

		public BaseDialogViewModel(string caption, string helpId, string optionsId)
			: this(caption, helpId)
		{
			OptionsId = optionsId ?? string.Empty;
		}

		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				if (_caption != value)
				{
					_caption = value;
					NotifyPropertyChanged(() => Caption);
				}
			}
		}

		public string HelpId
		{
			get
			{
				return _helpId;
			}
			private set
			{
				if (_helpId != value)
				{
					_helpId = value;
					NotifyPropertyChanged(() => HelpId);
				}
			}
		}

		public string OptionsId
		{
			get
			{
				return _optionsId;
			}
			private set
			{
				if (_optionsId != value)
				{
					_optionsId = value;
					NotifyPropertyChanged(() => OptionsId);
				}
			}
		}

		public virtual IEnumerable<ICommand> Commands
		{
			get
			{
				// Returns a new empty list on each read; subclasses override this to supply their
				// commands.
				return new List<ICommand>();
			}
		}
	}

	internal abstract class TabbedDialogViewModel : BaseDialogViewModel
	{
		private int _selectedTabIndex;

		public abstract List<TabItemViewModel> Tabs { get; }

		protected TabbedDialogViewModel()
		{
			// -1 means no tab is selected; because the field starts at 0, this assignment raises a
			// notification.
			SelectedTabIndex = -1;
		}

		protected TabbedDialogViewModel(string caption, string helpId, string optionsId, int startTabIndex)
			: base(caption, helpId, optionsId)
		{
			// startTabIndex is not checked against the number of Tabs.
			SelectedTabIndex = startTabIndex;
		}

		public int SelectedTabIndex
		{
			get
			{
				return _selectedTabIndex;
			}
			set
			{
				if (_selectedTabIndex != value)
				{
					_selectedTabIndex = value;
					NotifyPropertyChanged(() => SelectedTabIndex);
				}
			}
		}
	}

	internal abstract class TabItemViewModel : ViewModelBase
	{
		public abstract string Caption { get; }
	}
}
