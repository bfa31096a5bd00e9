/*
 * Drives an accelerator import. It builds an import scheme from a source file, lists its
 * shortcut-to-command entries as checkable wrappers in a sorted view, and on ImportCommand writes
 * the checked entries into the target file's accelerator collection. Entries whose shortcut is
 * already bound to the same command start unchecked and disabled. Each IsChecked change refreshes
 * the header tri-state and AnyChecked, and AnyChecked gates the command. Cleanup detaches those
 * handlers. A conflicting shortcut is taken from its current holder before it is added to the
 * imported command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Cfg;
using VelveNix.Comparers;
using VelveNix.Models;
using VelveNix.Models.Accelerators;

namespace VelveNix.ViewModels.Import
{
    internal class ImportViewModel : ViewModelBase
    {
        private readonly CustomizationFile _targetFile;

        private readonly ICollectionView _collectionView;
        private readonly ObservableCollection<AcceleratorWrapper> _accelerators;
        private readonly RelayCommand _importCommand;

        public ImportViewModel(string sourceFileName, CustomizationFile targetFile)
        {
            _targetFile = targetFile;
            
            // Finds the target accelerator whose comma-separated Shortcut list contains the given
            // shortcut, ignoring case; for example, "Ctrl+S" matches "Ctrl+O,ctrl+s". It returns
            // null when none matches.
            var currentAcceleratorProvider = new Func<string, Accelerator?>(shortcut => _targetFile.AcceleratorCollection.Accelerators.FirstOrDefault(
                x => x.Shortcut.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(shortcut, StringComparer.OrdinalIgnoreCase)));
            var factory = new ImportSchemeFactory(currentAcceleratorProvider);
            var importScheme = factory.MakeImportSheme(sourceFileName);

            _accelerators = new ObservableCollection<AcceleratorWrapper>(importScheme.Accelerators);
            // The default view is shared by every binding to this collection; the custom sort is
            // set only when that view is a ListCollectionView.
            _collectionView = CollectionViewSource.GetDefaultView(_accelerators);
            if (this._collectionView is ListCollectionView listCollectionView)
                listCollectionView.CustomSort =
                    new AcceleratorWrapperComparer(
                        nameof(AcceleratorWrapper.Intername),
                        ListSortDirection.Ascending);

            foreach (var accelerator in _accelerators)
            {
                // These handlers stay attached until Cleanup runs.
                accelerator.PropertyChanged += AcceleratorOnPropertyChanged;
            }

            _importCommand = new RelayCommand(Import, CanImport);
        }

        public override void Cleanup()
        {
            foreach (var accelerator in _accelerators)
            {
                accelerator.PropertyChanged -= AcceleratorOnPropertyChanged;
            }

            base.Cleanup();
        }

        public ICollectionView CollectionView => _collectionView;

        public List<AcceleratorWrapper> CheckedAccelerators =>
            _accelerators.Where(x => x.IsChecked).ToList();

        /// <summary>
        /// Only enabled wrappers count. All checked gives true, none checked gives false, and a mix
        /// gives null; with no enabled wrappers, All is vacuously true, so the result is true.
        /// </summary>
        public bool? HeaderIsChecked
        {
            get
            {
                var accelerators = _accelerators.Where(x => x.IsEnabled).ToList();
                return accelerators.All(x=>x.IsChecked)
                    ? true
                    : accelerators.All(x => !x.IsChecked) ? false : null;
            }

            set
            {
                // A null assignment changes nothing; true or false is applied to every enabled
                // wrapper, and disabled ones are left as they are.
                if (!value.HasValue)
                    return;

                foreach (var accelerator in _accelerators.Where(x => x.IsEnabled))
                {
                    accelerator.IsChecked = value.Value;
                }
            }
        }

        public bool AnyChecked => _accelerators.Any(x=>x.IsChecked);

        public ICommand ImportCommand => _importCommand;

        private void Import()
        {
            var checkedAccelerators = CheckedAccelerators;

            // Non-conflicting entries are written first, then conflicting ones, each after its
            // shortcut is taken from its current holder.
            foreach (var accelerator in checkedAccelerators.Where(x => !x.ShortcutConflict))
            {
                CreateOrUpdateAccelerator(accelerator, _targetFile);
            }

            foreach (var accelerator in checkedAccelerators.Where(x => x.ShortcutConflict))
            {
                // Uses the same comma-split, ignore-case lookup as the constructor's provider; if
                // no holder is found, the entry is skipped.
                var current = _targetFile.AcceleratorCollection.Accelerators.FirstOrDefault(x =>
                    x.Shortcut
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Contains(accelerator.Shortcut, StringComparer.OrdinalIgnoreCase));
                
                if (current == null) 
                    continue;

                // удалим шорткат у текущего
                var shortcuts = current.Shortcut.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .ToList();

                // Example: a holder with "Ctrl+S,Ctrl+Shift+S" that loses "ctrl+s" keeps
                // "Ctrl+Shift+S". A holder whose only shortcut is taken is deleted outright, and
                // no RemoveShortcut message is sent.
                if (shortcuts.Count > 1)
                {
                    // Parts are matched ignoring case, as in the lookup above.
                    shortcuts.RemoveAll(x => string.Equals(x, accelerator.Shortcut, StringComparison.OrdinalIgnoreCase));
                    current.Shortcut = string.Join(",", shortcuts);

                    Messenger.Default.Send(accelerator.Shortcut, "RemoveShortcut");
                }
                else
                {
                    _targetFile.AcceleratorCollection.DeleteAccelerator(current);
                }

                // Runs after the removal, so the holder no longer lists this shortcut when the
                // shortcut is added here.
                CreateOrUpdateAccelerator(accelerator, _targetFile);
            }
        }

        private bool CanImport()
        {
            // True while any wrapper is checked, enabled or not.
            return AnyChecked;
        }

        private void AcceleratorOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked changes refresh the header state and AnyChecked.
            if (e.PropertyName == nameof(AcceleratorWrapper.IsChecked))
            {
                RaisePropertyChanged(nameof(HeaderIsChecked));
                RaisePropertyChanged(nameof(AnyChecked));
            }
        }

        private void CreateOrUpdateAccelerator(AcceleratorWrapper accelerator, CustomizationFile file)
        {
            // Matches the command by Intername, ignoring case. An unknown command gets a new
            // accelerator built from a single property, and no message is sent for it.
            var existing = file.AcceleratorCollection.Accelerators.FirstOrDefault(x =>
                string.Equals(x.Intername, accelerator.Intername, StringComparison.OrdinalIgnoreCase));

            if (existing == null)
            {
                var cfgProperty = new CfgProperty(accelerator.Intername, accelerator.Shortcut, "s");
                file.AcceleratorCollection.AddAccelerator(
                    new Accelerator(new List<CfgProperty> { cfgProperty }),
                    cfgProperty);
            }
            else
            {
                var currentList = existing.Shortcut.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                // Example: "Ctrl+O" plus "Ctrl+S" becomes "Ctrl+O,Ctrl+S"; the AddShortcut message
                // carries the accelerator and the added shortcut.
                currentList.Add(accelerator.Shortcut);
                existing.Shortcut = string.Join(",", currentList);

                Messenger.Default.Send(new Tuple<Accelerator, string>(existing, accelerator.Shortcut),
                    "AddShortcut");
            }
        }
    }

    /// <summary>
    /// One importable entry: a shortcut, the command it should run, and the command that currently
    /// holds that shortcut in the target, which is empty if none does.
    /// </summary>
    internal class AcceleratorWrapper : ViewModelBase
    {
        private readonly string _shortcut;
        private readonly string _intername;
        private readonly string _currentIntername;
        private readonly bool _exists;

        private bool _isChecked;

        public AcceleratorWrapper(string shortcut, string intername, string currentIntername)
        {
            _shortcut = shortcut;
            _intername = intername;
            _currentIntername = currentIntername;

            // Needs _currentIntername assigned first, because ShortcutConflict reads it. Example:
            // a shortcut held by "Save" and imported as "save" counts as existing, so the entry
            // starts unchecked and disabled.
            _exists = ShortcutConflict &&
                      string.Equals(CurrentIntername, Intername, StringComparison.OrdinalIgnoreCase);

            _isChecked = !_exists;
        }

        public bool IsEnabled => !_exists;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                }
            }
        }
        public string Shortcut => _shortcut;

        public string Intername => _intername;

        public string CurrentIntername => _currentIntername;

        /// <summary>
        /// Any non-empty current holder marks a conflict, and Import resolves it by removing the
        /// shortcut from that holder first.
        /// </summary>
        public bool ShortcutConflict => !string.IsNullOrEmpty(CurrentIntername);
    }
}
