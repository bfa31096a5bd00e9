/*
 * Holds an editable, ordered list of names copied from the constructor argument, with commands to
 * add, remove and reorder entries. ResultString joins the current list with commas. The
 * can-execute checks and the moves read SelectedNameIndex, which only its own setter changes.
 * RemoveName removes by SelectedName, so the two selection properties are independent in this
 * class.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace VelveNix.ViewModels.Tools;

internal class WindowNameViewModel : ViewModelBase
{
    #region Fields

    private readonly ObservableCollection<string> _names;

    private string _selectedName;
    private int _selectedNameIndex;
    private string _newName;

    private RelayCommand _addNameCommand;
    private RelayCommand _removeNameCommand;
    private RelayCommand _moveUpCommand;
    private RelayCommand _moveDownCommand;

    #endregion
    #region Constructors

    /// <summary>
    /// The names are copied into a new collection, so edits here do not touch the caller's
    /// sequence. The first name is preselected, or null if there are none, while SelectedNameIndex
    /// stays at 0.
    /// </summary>
    public WindowNameViewModel(IEnumerable<string> names)
    {
        _names = new ObservableCollection<string>(); 
        foreach (var name in names)
            _names.Add(name);
       
        SelectedName = Names.FirstOrDefault();
    }

    #endregion

    #region Properties

    public ObservableCollection<string> Names => _names;

    public string SelectedName
    {
        get => _selectedName;
       
        set
        {
            if (_selectedName != value)
            {
                _selectedName = value;
                RaisePropertyChanged(nameof(SelectedName));
            }
        }
    }

    public int SelectedNameIndex
    {
        get => _selectedNameIndex;

        set
        {
            if (_selectedNameIndex != value)
            {
                _selectedNameIndex = value;
                RaisePropertyChanged(nameof(SelectedNameIndex));
            }
        }
    }

    public string NewName
    {
        get => _newName;

        set
        {
            if (_newName != value)
            {
                _newName = value;
                RaisePropertyChanged(nameof(NewName));
            }
        }
    }

    public string ResultString
    {
        get
        {
            // Each name is followed by a comma and the final comma is then cut off: ["A","B"]
            // gives "A,B" and an empty list gives "".
            var builder = new StringBuilder();
            foreach (var name in Names)
            {
                builder.Append(name);
                builder.Append(',');
            }

            if (builder.Length > 0)
                builder.Length--; // remove extra comma

            return builder.ToString();
        }
    }
    
    #endregion
    #region Commands

    public ICommand AddNameCommand => 
        _addNameCommand ?? (_addNameCommand = new RelayCommand(AddName, () => CanAdd));

    public bool CanAdd => !string.IsNullOrEmpty(NewName);

    private void AddName()
    {
        // Duplicates are appended as is. Clearing NewName afterwards makes CanAdd false until new
        // text is typed.
        Names.Add(NewName);
        NewName = string.Empty;
    }

    public ICommand RemoveNameCommand => 
        _removeNameCommand ?? (_removeNameCommand = new RelayCommand(RemoveName, () => CanRemove));

    /// <summary>
    /// The index must not be -1, which denotes no selection.
    /// </summary>
    public bool CanRemove => Names.Count > 0 && SelectedNameIndex != -1;

    private void RemoveName()
    {
        // The index is captured before removal so the next selection can be chosen from the old
        // position.
        var selectedNameIndex = SelectedNameIndex;
        // Remove takes out the first entry equal to SelectedName; with duplicate names, that may
        // precede the selected position.
        Names.Remove(SelectedName);

        var count = Names.Count;
        // With ["a","b","c"], removing index 2 leaves count 2, so "b" is selected. Removing index
        // 1 selects "c", which now sits at index 1.
        SelectedName = count == 0
            ? null
            : selectedNameIndex == 0
                ? Names[0]
                : selectedNameIndex == count
                    ? Names[count - 1]
                    : Names[selectedNameIndex];
    }

    public ICommand MoveUpCommand =>
        _moveUpCommand ?? (_moveUpCommand = new RelayCommand(MoveUp, () => CanMoveUp));

    /// <summary>
    /// The first row cannot move up.
    /// </summary>
    public bool CanMoveUp => SelectedNameIndex > 0;

    private void MoveUp()
    {
        // The entry swaps places with its upper neighbour. SelectedNameIndex itself is not changed
        // here.
        Names.Move(SelectedNameIndex, SelectedNameIndex - 1);
    }

    public ICommand MoveDownCommand =>
        _moveDownCommand ?? (_moveDownCommand = new RelayCommand(MoveDown, () => CanMoveDown));

    /// <summary>
    /// There must be a selection, and the last row cannot move down.
    /// </summary>
    public bool CanMoveDown => SelectedNameIndex != -1 && SelectedNameIndex < Names.Count - 1;

    private void MoveDown()
    {
        // The entry swaps places with its lower neighbour, and SelectedNameIndex again stays as it
        // was.
        Names.Move(SelectedNameIndex, SelectedNameIndex + 1);
    }

    #endregion
}
