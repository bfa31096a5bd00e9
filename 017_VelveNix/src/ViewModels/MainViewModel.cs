/*
 * Drives the main customization window. It owns a ConfigurationFileManager that holds the loaded
 * main file and its partial files. For the selected file it builds a slice and pushes it, with the
 * manager's alias file and ribbon configuration, into the collection view models behind the tabs.
 * Nothing is loaded in the constructor; loading happens when a "MainWindowLoaded" notification
 * arrives through the default messenger, after which an optional quick-launch message picks a tab
 * and item. File commands go through the manager and then rebuild the slice, either by changing
 * the selected index or by refreshing directly, while Ok and Cancel set ShouldClose before running
 * the inherited close command.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HostMgd.Native;
using Microsoft.Win32;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.ViewModels.Accelerators;
using VelveNix.ViewModels.Aliases;
using VelveNix.ViewModels.Menus;
using VelveNix.ViewModels.ObjectActions;
using VelveNix.ViewModels.QuickObjects;
using VelveNix.ViewModels.Ribbon;
using VelveNix.ViewModels.Statusbar;
using VelveNix.ViewModels.Tools;
using VelveNix.ViewModels.Toolbars;
using VelveNix.Views.Import;
using Properties = VelveNix.Properties;

namespace VelveNix.ViewModels;

internal class MainViewModel : General.CloseableViewModel
{
	#region Private Fields

	/// <summary>
	/// Holds the list of open files and their changed state; every file command and every slice
	/// goes through it.
	/// </summary>
	private readonly ConfigurationFileManager _manager;
	/// <summary>
	/// Slice built for the selected file by the most recent refresh; Import hands it to the import
	/// window.
	/// </summary>
	private CustomizationFile _currentSlice;

	private readonly MainMenuCollectionViewModel _mainMenuCollection;
	private readonly ToolbarCollectionViewModel _toolbarCollection;
	private readonly StatusbarViewModel _statusbar;
	private readonly PopupMenuCollectionViewModel _popupMenuCollection;
	private readonly AcceleratorCollectionViewModel _acceleratorCollection;
	private readonly ObjectActionCollectionViewModel _objectActionCollection;
	private readonly RolloverTooltipCollectionViewModel _rolloverTooltipCollection;
	/// <summary>
	/// A single tool collection is given to every tab view model built in the constructor, so all
	/// tabs work on the same instance.
	/// </summary>
	private readonly ToolCollectionViewModel _toolCollection;
	private readonly AliasCollectionViewModel _aliasCollection;
	private readonly RibbonTabSourceCollectionViewModel _ribbonTabSourceCollection;
	private readonly RibbonPanelSourceCollectionViewModel _ribbonPanelSourceCollection;
	private readonly RibbonTabSelectorCollectionViewModel _ribbonTabSelectorCollection;
	private readonly RibbonQuickAccessToolbarViewModel _ribbonQuickAccessToolbar;
		
	private ObservableCollection<string> _fileNames;
	/// <summary>
	/// Starts at 0, the same index the load handler selects; code that must force a rebuild writes
	/// -1 here directly, which bypasses the setter's guard against negative values.
	/// </summary>
	private int _selectedFileNameIndex;
	private int _tabIndex;

	/// <summary>
	/// Item name given at construction; when not empty it is sent with TabIndex in a
	/// QuickLaunchMessage once the window has loaded.
	/// </summary>
	private string _itemName;

	#endregion

	#region Constructor & Clean-up

	/// <summary>
	/// Opens on tab 0 with an empty item name, so no quick-launch message is sent after load.
	/// </summary>
	public MainViewModel()
		: this(0, string.Empty)
	{
	}

	/// <summary>
	/// Only wires up view models and commands; no file is opened until the MainWindowLoaded
	/// notification is handled.
	/// </summary>
	public MainViewModel(int tabIndex, string itemName)
	{
		_manager = new ConfigurationFileManager();

		_mainMenuCollection = new MainMenuCollectionViewModel();
		_toolbarCollection = new ToolbarCollectionViewModel();
		_statusbar = new StatusbarViewModel();
		_popupMenuCollection = new PopupMenuCollectionViewModel();
		_acceleratorCollection = new AcceleratorCollectionViewModel();
		_objectActionCollection = new ObjectActionCollectionViewModel();
		_rolloverTooltipCollection = new RolloverTooltipCollectionViewModel();
		_toolCollection = new ToolCollectionViewModel();
		_aliasCollection = new AliasCollectionViewModel();
		_ribbonTabSourceCollection = new RibbonTabSourceCollectionViewModel();
		_ribbonPanelSourceCollection = new RibbonPanelSourceCollectionViewModel();
		_ribbonTabSelectorCollection = new RibbonTabSelectorCollectionViewModel();
		_ribbonQuickAccessToolbar = new RibbonQuickAccessToolbarViewModel();

		// Each tab view model gets its own collection plus the shared tool collection; RibbonRoot
		// receives the four ribbon collections.
		MainMenuTabVm = new MainMenuTabViewModel
		{
			MenuCollectionVm = _mainMenuCollection,
			ToolCollectionVm = _toolCollection,
		};
		PopupMenuTabVm = new PopupMenuTabViewModel
		{
			MenuCollectionVm = _popupMenuCollection,
			ToolCollectionVm = _toolCollection,
		};
		AcceleratorTabVm = new AcceleratorTabViewModel
		{
			AcceleratorCollectionVm = _acceleratorCollection,
			ToolCollectionVm = _toolCollection,
		};
		AliasTabVm = new AliasTabViewModel
		{
			AliasCollectionVm = _aliasCollection,
			ToolCollectionVm = _toolCollection,
		};
		ObjectActionTabVm = new ObjectActionTabViewModel
		{
			ObjectActionCollectionVm = _objectActionCollection,
			ToolCollectionVm = _toolCollection,
		};
		ToolbarTabVm = new ToolbarTabViewModel
		{
			ToolbarCollectionVm = _toolbarCollection,
			ToolCollectionVm = _toolCollection,
		};
		StatusbarTabVm = new StatusbarTabViewModel
		{
			StatusbarVm = _statusbar,
			ToolCollectionVm = _toolCollection,
		};
		RibbonRoot = new RibbonRootViewModel
		{
			RibbonTabSourceCollectionVm = _ribbonTabSourceCollection,
			RibbonPanelSourceCollectionVm = _ribbonPanelSourceCollection,
			RibbonTabSelectorCollectionVm = _ribbonTabSelectorCollection,
			RibbonQuickAccessToolbarVm = _ribbonQuickAccessToolbar,
			ToolCollectionVm = _toolCollection
		};
		// Set through the property, so a change notification is raised only when tabIndex differs
		// from the default 0.
		TabIndex = tabIndex;
		_itemName = itemName;

		ShouldClose = false;

		_openCommand = new RelayCommand(Open);
		_addNewPartialCommand = new RelayCommand(AddNewPartial);
		// The ribbon quick access toolbar view model is refreshed on window load and when the
		// file selection changes, not when a partial is added.
		_openPartialCommand = new RelayCommand(OpenPartial, CanOpenPartial);
		_unloadPartialCommand = new RelayCommand(UnloadPartialFile, CanUnloadPartialFile);
		_importCommand = new RelayCommand(Import);
		_saveCommand = new RelayCommand(Save);
		_saveAsCommand = new RelayCommand(SaveAs);
		_clearCommand = new RelayCommand(Clear);
		_okCommand = new RelayCommand(Ok);
		_cancelCommand = new RelayCommand(Cancel);

		// Registration comes last, after every view model the message handlers touch has been
		// created.
		Subscribe();
	}

	/// <summary>
	/// The collection view models listed here are cleaned up before the base class clean-up runs.
	/// </summary>
	public override void Cleanup()
	{
		MainMenuCollection.Cleanup();
		ToolbarCollection.Cleanup();
		Statusbar.Cleanup();
		PopupMenuCollection.Cleanup();
		AcceleratorCollection.Cleanup();
		ObjectActionCollection.Cleanup();
		RolloverTooltipCollection.Cleanup();
		ToolCollection.Cleanup();
		AliasCollection.Cleanup();
		RibbonTabSourceCollection.Cleanup();
		RibbonPanelSourceCollection.Cleanup();

		base.Cleanup();
	}

	#endregion

	#region MainFormCollections

	public MainMenuCollectionViewModel MainMenuCollection => _mainMenuCollection;

	public ToolbarCollectionViewModel ToolbarCollection => _toolbarCollection;

	public StatusbarViewModel Statusbar => _statusbar;

	public PopupMenuCollectionViewModel PopupMenuCollection => _popupMenuCollection;

	public AcceleratorCollectionViewModel AcceleratorCollection => _acceleratorCollection;

	public ObjectActionCollectionViewModel ObjectActionCollection => _objectActionCollection;

	public RolloverTooltipCollectionViewModel RolloverTooltipCollection => _rolloverTooltipCollection;

	public ToolCollectionViewModel ToolCollection => _toolCollection;

	public AliasCollectionViewModel AliasCollection => _aliasCollection;

	public RibbonTabSourceCollectionViewModel RibbonTabSourceCollection => _ribbonTabSourceCollection;

	public RibbonPanelSourceCollectionViewModel RibbonPanelSourceCollection => _ribbonPanelSourceCollection;

	public RibbonTabSelectorCollectionViewModel RibbonTabSelectorCollection => _ribbonTabSelectorCollection;

	public RibbonQuickAccessToolbarViewModel RibbonQuickAccessToolbar => _ribbonQuickAccessToolbar;

	#endregion

	#region Files

	/// <summary>
	/// Recomputed from the manager's files as full paths on every read, so the counts taken in
	/// OpenPartial and UnloadPartialFile see the list as it is after the change; raising
	/// "FileNames" is what makes bindings re-read it.
	/// </summary>
	public System.Collections.Generic.IEnumerable<string> FileNames => _manager.Files.Select(x => Path.GetFullPath(x.FileName));

	public int SelectedFileNameIndex
	{
		get => _selectedFileNameIndex;
		set
		{
			// A negative value, such as the -1 a list control reports while nothing is selected,
			// is ignored and the current slice stays.
			if (value < 0)
			{
				return;
			}

			// Setting the same index does not rebuild the slice, so after the file list changes at
			// an unchanged index the views keep the old slice. Every view is refreshed here, as on
			// window load.
			if (_selectedFileNameIndex != value)
			{
				_selectedFileNameIndex = value;
				// The manager-wide alias file and ribbon configuration are passed along with the
				// slice, and RibbonRoot gets the configuration before the ribbon collections are
				// refreshed.
				_currentSlice = _manager.MakeSlice(_selectedFileNameIndex);
				MainMenuCollection.Refresh(_currentSlice);
				ToolbarCollection.Refresh(_currentSlice);
				PopupMenuCollection.Refresh(_currentSlice);
				Statusbar.Refresh(_currentSlice);
				AcceleratorCollection.Refresh(_currentSlice);
				RolloverTooltipCollection.Refresh(_currentSlice);
				ObjectActionCollection.Refresh(_currentSlice, _manager.AliasFile);
				ToolCollection.Refresh(_currentSlice, _manager.AliasFile);
				AliasCollection.Refresh(_manager.AliasFile, _currentSlice);
				RibbonRoot.Configuration = _manager.RibbonConfiguration;
				RibbonPanelSourceCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
				RibbonTabSourceCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
				RibbonTabSelectorCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
				RibbonQuickAccessToolbar.Refresh(_currentSlice, _manager.RibbonConfiguration);

				// Raised only after every view has been refreshed, and only when the index
				// actually changed.
				RaisePropertyChanged("SelectedFileNameIndex");
			}
		}
	}

	public int TabIndex
	{
		get => _tabIndex;

		set
		{
			if (_tabIndex != value)
			{
				_tabIndex = value;
				RaisePropertyChanged("TabIndex");
			}
		}
	}

	public bool ShouldClose { get; set; }

	#endregion

	#region OpenCommand

	private readonly RelayCommand _openCommand;
	public ICommand OpenCommand => _openCommand;

	/// <summary>
	/// Before the dialog opens, unsaved changes bring up a Yes/No prompt: Yes saves through the
	/// manager and No goes on without saving; cancelling the dialog afterwards leaves the current
	/// files loaded.
	/// </summary>
	private void Open()
	{
		if (_manager.WasChanged)
		{
			if (MessageBox.Show(Properties.Resources.Message_SaveWithoutIncludes, Properties.Resources.MessageBox_Warning,
				    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
			{
				_manager.Save();
			}
		}

		var openFileDialog = new OpenFileDialog
		{
			Filter = "CFG Files (*.cfg)|*.cfg",
			RestoreDirectory = true,
			InitialDirectory = Path.GetDirectoryName(Utils.UserCfgName)
		};

		var result = openFileDialog.ShowDialog();

		if (result is true)
		{
			_manager.OpenFile(openFileDialog.FileName);
			// If the open leaves no files, the selection and slice stay as they were.
			RaisePropertyChanged("FileNames");

			// The index is cleared first: if index 0 was already selected, the setter would skip
			// the refresh and the views would keep the slice made before this open.
			if (FileNames.Any())
			{
				_selectedFileNameIndex = -1;
				SelectedFileNameIndex = 0;
			}
		}
	}

	#endregion

	#region AddNewPartialCommand

	private readonly RelayCommand _addNewPartialCommand;
	public ICommand AddNewPartialCommand => _addNewPartialCommand;

	/// <summary>
	/// Adds a partial and rebuilds the slice for the index that is already selected, without moving
	/// the selection; going through the setter would skip the rebuild because the index is
	/// unchanged.
	/// </summary>
	private void AddNewPartial()
	{
		_manager.AddNewPartialFile();
		RaisePropertyChanged("FileNames");

		_currentSlice = _manager.MakeSlice(SelectedFileNameIndex);
		MainMenuCollection.Refresh(_currentSlice);
		ToolbarCollection.Refresh(_currentSlice);
		PopupMenuCollection.Refresh(_currentSlice);
		Statusbar.Refresh(_currentSlice);
		AcceleratorCollection.Refresh(_currentSlice);
		RolloverTooltipCollection.Refresh(_currentSlice);
		ObjectActionCollection.Refresh(_currentSlice, _manager.AliasFile);
		ToolCollection.Refresh(_currentSlice, _manager.AliasFile);
		AliasCollection.Refresh(_manager.AliasFile, _currentSlice);
		RibbonRoot.Configuration = _manager.RibbonConfiguration;
		RibbonPanelSourceCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
		RibbonTabSourceCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
		RibbonTabSelectorCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
	}

	#endregion

	#region OpenPartialCommand

	private readonly RelayCommand _openPartialCommand;
	public ICommand OpenPartialCommand => _openPartialCommand;

	/// <summary>
	/// After the manager opens the partial, the last entry of the list is selected; when that index
	/// differs from the current one, the setter rebuilds every view.
	/// </summary>
	private void OpenPartial()
	{
		var openFileDialog = new OpenFileDialog
		{
			Filter = "CFG Files (*.cfg)|*.cfg",
			RestoreDirectory = true,
			InitialDirectory = Path.GetDirectoryName(Utils.UserCfgName)
		};

		var result = openFileDialog.ShowDialog();

		if (result is true)
		{
			_manager.OpenPartialFile(openFileDialog.FileName);
			RaisePropertyChanged("FileNames");

			SelectedFileNameIndex = FileNames.Count() - 1;
		}
	}

	/// <summary>
	/// Partials can be opened only once at least one file is loaded.
	/// </summary>
	private bool CanOpenPartial() => _manager.Files.Any();

	#endregion

	#region UnloadPartialCommand

	private readonly RelayCommand _unloadPartialCommand;
	public ICommand UnloadPartialCommand => _unloadPartialCommand;

	private void UnloadPartialFile()
	{
		// The manager gets the selected index, which CanUnloadPartialFile keeps above 0.
		_manager.UnloadPartialFile(SelectedFileNameIndex);
		RaisePropertyChanged("FileNames");

		// After unloading, selection moves to the last remaining file; with one file left this is
		// index 0, the main file. The index is cleared first, so the views are rebuilt even when
		// the last file now sits at the unloaded one's index.
		_selectedFileNameIndex = -1;
		SelectedFileNameIndex = FileNames.Count() - 1;
	}

	/// <summary>
	/// Index 0 is never unloaded through this command; while it is selected the command is
	/// disabled.
	/// </summary>
	private bool CanUnloadPartialFile() => SelectedFileNameIndex > 0;

	#endregion

	#region ImportCommand

	private readonly RelayCommand _importCommand;
	public ICommand ImportCommand => _importCommand;

	/// <summary>
	/// Accepts .cfg and .cuix files and passes the chosen file with the current slice to a modal
	/// ImportWindow; only when that window returns true does the view switch to tab index 5, and
	/// cancelling either dialog changes nothing.
	/// </summary>
	private void Import()
	{
		var openFileDialog = new OpenFileDialog
		{
			Filter = "Configuration files (*.cfg, *.cuix)|*.cfg;*.cuix|CFG files (*.cfg)|*.cfg|CUIx files (*.cuix)|*.cuix",
			RestoreDirectory = true
		};

		var result = openFileDialog.ShowDialog();
		if (result is true)
		{
			var file = openFileDialog.FileName;
			var slice = _currentSlice;
			var importWindow = new ImportWindow(file, slice);

			var importResult = importWindow.ShowDialog();
			if (importResult is true)
			{
				TabIndex = 5;
			}
		}
	}

	#endregion

	#region SaveCommand

	private readonly RelayCommand _saveCommand;
	public ICommand SaveCommand => _saveCommand;

	private void Save() => _manager.Save();

	/// <summary>
	/// Returns true, meaning go on, when nothing changed or the user answers Yes; returns false
	/// only on No. It never saves.
	/// </summary>
	public bool AskForSave()
	{
		if (!_manager.WasChanged)
		{
			return true;
		}

		if (MessageBox.Show(Properties.Resources.Message_CloseWithoutSaving,
			    Properties.Resources.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) ==
		    MessageBoxResult.No)
		{
			return false;
		}

		return true;
	}

	#endregion

	#region SaveAsCommand

	private readonly RelayCommand _saveAsCommand;
	public ICommand SaveAsCommand => _saveAsCommand;

	/// <summary>
	/// Writes through the manager to the chosen path and re-raises FileNames so bindings re-read
	/// the list; the selected index is left as it was.
	/// </summary>
	private void SaveAs()
	{
		var saveFileDialog = new SaveFileDialog
		{
			Filter = "CFG Files (*.cfg)|*.cfg",
			RestoreDirectory = true,
			InitialDirectory = Path.GetDirectoryName(Utils.UserCfgName)
		};

		var result = saveFileDialog.ShowDialog();

		if (result is true)
		{
			_manager.SaveAs(saveFileDialog.FileName);
			RaisePropertyChanged("FileNames");
		}
	}

	#endregion

	#region ClearCommand

	private readonly RelayCommand _clearCommand;
	public ICommand ClearCommand => _clearCommand;

	private void Clear()
	{ }

	#endregion

	#region OkCommand

	private readonly RelayCommand _okCommand;
	public ICommand OkCommand => _okCommand;

	/// <summary>
	/// Uses the same prompt as Open; whatever the answer, the window is closed afterwards.
	/// </summary>
	private void Ok()
	{
		if (_manager.WasChanged)
		{
			if (MessageBox.Show(Properties.Resources.Message_SaveWithoutIncludes, Properties.Resources.MessageBox_Warning,
				    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
			{
				_manager.Save();
			}
		}

		// ShouldClose is set before CloseCommand runs, so it is already true while the close is
		// processed.
		ShouldClose = true;
		CloseCommand.Execute(null);
	}

	#endregion

	#region CancelCommand

	private readonly RelayCommand _cancelCommand;
	public ICommand CancelCommand => _cancelCommand;
	/// <summary>
	/// A No answer to the unsaved-changes prompt aborts and keeps the window open; with no changes,
	/// or on Yes, the window closes without saving.
	/// </summary>
	private void Cancel()
	{
		if (_manager.WasChanged)
		{
			if (MessageBox.Show(Properties.Resources.Message_CloseWithoutSaving, Properties.Resources.MessageBox_Warning,
				    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
			{
				return;
			}
		}

		ShouldClose = true;
		CloseCommand.Execute(null);
	}

	#endregion

	#region Subscription

	private void Subscribe()
	{
		// Both handlers stay registered on the default messenger until Unsubscribe removes every
		// registration of this instance.
		Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
		Messenger.Default.Register<NotificationMessage>(this, MainWindowLoadedNotificationReceived);
	}

	public void Unsubscribe() => Messenger.Default.Unregister(this);

	/// <summary>
	/// Accepts tab indices 0 to 8; anything else, for example 9 or -1, leaves the current tab
	/// unchanged.
	/// </summary>
	private void NotificationReceived(QuickLaunchMessage message)
	{
		if (message.TabIndex >= 0 && message.TabIndex <= 8)
		{
			TabIndex = message.TabIndex;
		}
	}

	private void MainWindowLoadedNotificationReceived(NotificationMessage message)
	{
		// Every NotificationMessage reaches this handler, so all notifications other than
		// "MainWindowLoaded" are ignored.
		if (message.Notification != "MainWindowLoaded")
		{
			return;
		}

		// WaitCursor is disposed when the block ends, including on the early return.
		using (new WaitCursor())
		{
			var fileName = Utils.UserCfgName;
			// A missing or unset user configuration file aborts the load; the window closes only
			// if the message box returns OK.
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
			{
				var result = MessageBox.Show(Properties.Resources.Message_FileNotFound, Properties.Resources.MessageBox_Warning, MessageBoxButton.OK);
				if (result == MessageBoxResult.OK)
				{
					CloseCommand.Execute(null);
				}
				return;
			}

			_manager.OpenFile(fileName);
			RaisePropertyChanged("FileNames");

			// The field is written directly instead of through the setter, because the index
			// already holds 0 and the setter would skip the rebuild.
			_currentSlice = _manager.MakeSlice(0);
			_selectedFileNameIndex = 0;

			MainMenuCollection.Refresh(_currentSlice);
			ToolbarCollection.Refresh(_currentSlice);
			PopupMenuCollection.Refresh(_currentSlice);
			Statusbar.Refresh(_currentSlice);
			AcceleratorCollection.Refresh(_currentSlice);
			RolloverTooltipCollection.Refresh(_currentSlice);
			ObjectActionCollection.Refresh(_currentSlice, _manager.AliasFile);
			ToolCollection.Refresh(_currentSlice, _manager.AliasFile);
			AliasCollection.Refresh(_manager.AliasFile, _currentSlice);
			RibbonRoot.Configuration = _manager.RibbonConfiguration;
			RibbonPanelSourceCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
			RibbonTabSourceCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
			RibbonTabSelectorCollection.Refresh(_currentSlice, _manager.RibbonConfiguration);
			RibbonQuickAccessToolbar.Refresh(_currentSlice, _manager.RibbonConfiguration);

			if (!string.IsNullOrEmpty(_itemName))
			{
				// Sent only after every view has been refreshed, so receivers see the loaded
				// slice; this instance is registered for the message too and sets the same
				// TabIndex again.
				Messenger.Default.Send(new QuickLaunchMessage(TabIndex, _itemName));
			}
		}
	}

	#endregion

	#region Update

	private void RefreshViewModels()
	{
	}

	#endregion

	#region TabVm

	/// <summary>
	/// Set once in the constructor; the private setters keep the tab view models from being
	/// replaced from outside.
	/// </summary>
	public MainMenuTabViewModel MainMenuTabVm { get; private set; }
	public ToolbarTabViewModel ToolbarTabVm { get; private set; }
	public StatusbarTabViewModel StatusbarTabVm { get; private set; }
	public PopupMenuTabViewModel PopupMenuTabVm { get; private set; }
	public AcceleratorTabViewModel AcceleratorTabVm { get; private set; }
	public ObjectActionTabViewModel ObjectActionTabVm { get; private set; }
	public AliasTabViewModel AliasTabVm { get; private set; }
	public RibbonRootViewModel RibbonRoot { get; private set; }

	#endregion
}
