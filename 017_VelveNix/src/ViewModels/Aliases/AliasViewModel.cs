/*
 * Wraps one Alias for editing and validation in property grids and dialogs. The constructor looks
 * up, once, the command whose Intername matches the alias and caches that command's LocalName.
 * validate_name checks the Name, and three callers use it: the indexer for binding errors, IsValid
 * for the whole item, and SetNameIfPossible to warn before a rename is kept. FindTool sends the
 * command name on the Messenger with the token "FindCommand".
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Aliases;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Aliases;

internal class AliasViewModel : ViewModelBase, IDataErrorInfoExtended
{
    #region Fields

    private readonly AliasFile _aliasFile;

    private readonly CustomizationFile _file;

    private readonly Alias _alias;

    private readonly Command _command;

    // Helper
    private string _localName;
    /// <summary>
    /// Last accepted name; SetNameIfPossible compares against it and restores it when the user
    /// rejects a bad rename.
    /// </summary>
    private string _oldName;
    /// <summary>
    /// Cache for FilterableIntername; cleared whenever Intername changes.
    /// </summary>
    private string _filterableIntername;

    private readonly RelayCommand _findToolCommand;

    #endregion

    #region Constructor and destructor

    public AliasViewModel(Alias alias, AliasFile aliasFile, CustomizationFile file)
    {
        _alias = alias;
        _aliasFile = aliasFile;
        _file = file;

        _oldName = alias.Name;

        // Intername reads _alias, which is already assigned above, so the lookup uses this alias's
        // command.
        _command = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, Intername, System.StringComparison.OrdinalIgnoreCase));

        // Empty when no command matches.
        _localName = _command == null ? string.Empty : _command.LocalName;

        _findToolCommand = new RelayCommand(FindTool);
    }

    #endregion

    #region Properties

    [PropertyOrder(0), ReadOnly(true)]
    public string LocalName
    {
        get
        {
            return _localName;
        }
        set
        {
            if (_localName != value)
            {
                _localName = value;

                if (_command != null)
                    _command.LocalName = value;

                RaisePropertyChanged(nameof(LocalName));
                RaisePropertyChanged("ItemName");
            }
        }
    }

    [PropertyOrder(1), ReadOnly(true)]
    public string Intername
    {
        get
        {
            return _alias.Intername;
        }
        set
        {
            if (_alias.Intername != value)
            {
                _alias.Intername = value;

                RaisePropertyChanged(nameof(Intername));
                // IsValid depends on Intername, so bindings are told it may have changed.
                RaisePropertyChanged(nameof(IsValid));

                _filterableIntername = null;

                RaisePropertyChanged(nameof(FilterableIntername));
            }
        }
    }

    [PropertyOrder(2)]
    public string Name
    {
        get
        {
            return _alias.Name;
        }
        set
        {
            if (_alias.Name != value)
            {
                _alias.Name = value;

                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(IsValid));
            }
        }
    }

    public string FilterableIntername
    {
        get
        {
            // Computed on first read and reused until Intername changes.
            return _filterableIntername ?? (_filterableIntername = StringHelper.StringByRemovingFirstUnderscodeOrHyphen(Intername));
        }
    }

    #endregion

    #region FindToolCommand

    public ICommand FindToolCommand
    {
        get
        {
            return _findToolCommand;
        }
    }

    private void FindTool()
    {
        Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>(Intername, "FindCommand"));
    }

    #endregion

    #region Interface

    #region Methods

    /// <summary>
    /// Returns an empty string when valid. Otherwise it returns the first failure: an empty name, a
    /// failed pattern check, a duplicate of another alias in the file (ignoring case, excluding
    /// this alias), or a clash with a command of another local name.
    /// </summary>
    public string validate_name(string _name)
    {
        if (string.IsNullOrEmpty(_name))
            return string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Alias);

        if (!RegexHelper.ValidateAlias(_name))
            return string.Format(Resources.DataErrorInfo_Input, Resources.Property_Alias);

        if (_aliasFile.Aliases.Any(x => string.Equals(x.Name, _name, System.StringComparison.OrdinalIgnoreCase) && x != _alias))
            return string.Format(Resources.DataErrorInfo_NotUnique, Resources.Property_Alias);

        // does the alias conflict with a command referring to another command
        Command find = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, _name, System.StringComparison.OrdinalIgnoreCase)
                                                                                        || string.Equals(x.LocalName, _name, System.StringComparison.OrdinalIgnoreCase));
        // Yes, there is a command already which has same name as the alias we want to add
        if (find != null)
        {
            Command curCmd = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, Intername, System.StringComparison.OrdinalIgnoreCase));

            // The clash counts only if this alias's own command has a LocalName different from the
            // matched command's. An alias named after its own command's LocalName passes, and so
            // does any name when no own command is found.
            if (curCmd != null && !string.Equals(curCmd.LocalName, find.LocalName, System.StringComparison.OrdinalIgnoreCase))
                return string.Format(Resources.DataErrorInfo_ReferToAnotherCommand, Resources.Property_Alias);
        }

        return string.Empty;
    }

    #endregion

    #region IDataErrorInfo

    public string this[string columnName]
    {
        get
        {
            string result = string.Empty;

            // Only Intername and Name are checked; any other column reports no error.
            switch (columnName)
            {
                case "Intername":
                    if (string.IsNullOrEmpty(Intername))
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Intername);
                    break;

                case "Name":
                    result = validate_name(Name);
                    break;
            }

            return result;
        }
    }

    public string Error
    {
        get
        {
            return string.Empty;
        }
    }

    public bool IsValid
    {
        get
        {
            // Valid only when both checked properties return an empty message.
            return new[] { "Intername", "Name" }.All(prop => this[prop] == string.Empty);
        }
    }

    #endregion

    #endregion

    #region Methods

    public void SetNameIfPossible(string name)
    {
        // An unchanged name skips validation and the prompt.
        if (_oldName != name)
        {
            string message = validate_name(name);

            if (!string.IsNullOrEmpty(message))
            {
                message += "\n\n" + string.Format(Resources.Message_BadAlias, name, _alias.Intername);

                // The user may keep an invalid name: Yes makes it the new baseline, No restores
                // the previous name.
                if (MessageBoxResult.No == MessageBox.Show(message, Resources.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning))
                    Name = _oldName;
                else
                    _oldName = name;
            }
            else
            {
                _oldName = name;
            }
        }
    }

    #endregion
}
