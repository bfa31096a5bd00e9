/*
 * Base tree-item view model for tool models. It exposes the shared ToolBase fields to a property
 * grid and validates them through an IDataErrorInfo-style indexer. The checks for DisplayName and
 * Keyword apply only when the instance is a CommandViewModel, found by a type test, so every
 * subclass shares one indexer and one IsValid. It also caches a filter form of Intername and
 * discards the cache whenever Intername changes.
 */
using VelveNix.Helpers;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Control = VelveNix.Models.Tools.Control;

namespace VelveNix.ViewModels.Tools
{
    class ToolBaseViewModel : TreeItemViewModel, IDataErrorInfoExtended
    {
        /// <summary>
        /// The underlying model; subclasses pass in their own model type here and may keep a typed
        /// reference of their own.
        /// </summary>
        private readonly ToolBase _tool;

        /// <summary>
        /// Cache for FilterableIntername; null means it has not been computed yet.
        /// </summary>
        private string _filterableIntername;

        public ToolBaseViewModel(ToolBase tool, TreeItemViewModel parent) : base(parent)
        {
            _tool = tool;
        }

        public string Category => _tool.Category;

        [PropertyOrder(0)]
        public string Uid => _tool.Uid;

        /// <summary>
        /// ReadOnly(true) only stops editing in the property grid; code can still assign the value
        /// through the setter.
        /// </summary>
        [PropertyOrder(1), ReadOnly(true)]
        public string LocalName
        {
            get => _tool.LocalName;
            set
            {
                if (_tool.LocalName != value)
                {
                    _tool.LocalName = value;
                    RaisePropertyChanged(nameof(LocalName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(2), ReadOnly(true)]
        public string Intername
        {
            get => _tool.Intername;
            set
            {
                if (_tool.Intername != value)
                {
                    _tool.Intername = value;
                    RaisePropertyChanged(nameof(Intername));
                    RaisePropertyChanged(nameof(IsValid));
                    // The cache is cleared before the notification, so a listener that reads
                    // FilterableIntername recomputes it from the new Intername.
                    _filterableIntername = null;
                    RaisePropertyChanged(nameof(FilterableIntername));
                }
            }
        }

        /// <summary>
        /// Computed with StringHelper.StringByRemovingFirstUnderscodeOrHyphen on the first read
        /// after a reset, then reused.
        /// </summary>
        public string FilterableIntername => _filterableIntername ??= StringHelper.StringByRemovingFirstUnderscodeOrHyphen(Intername);

        /// <summary>
        /// Puts one container file on each line; an empty collection gives an empty string.
        /// </summary>
        [PropertyOrder(50)]
        public string ContainerFiles => string.Join("\n", _tool.ContainerFiles);


        #region Validation

        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                switch (columnName)
                {
                    // As with the other checks, an empty value gets the "empty" message, and only
                    // a non-empty value reaches the regex.
                    case nameof(Uid):
                        if (string.IsNullOrEmpty(Uid))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Uid);
                        }
                        else if (!RegexHelper.ValidateUid(Uid))
                        {
                            result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_Uid);
                        }
                        break;

                    case nameof(Intername):
                        if (string.IsNullOrEmpty(Intername))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Intername);
                        }
                        else if (!RegexHelper.ValidateIntername(Intername))
                        {
                            result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_Intername);
                        }
                        break;

                    case nameof(LocalName):
                        // LocalName is validated only for commands; for other tools it never
                        // reports an error.
                        if (this is CommandViewModel)
                        {
                            if (string.IsNullOrEmpty(LocalName))
                            {
                                result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_LocalName);
                            }
                            else if (!RegexHelper.ValidateLocalName(LocalName))
                            {
                                result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_LocalName);
                            }
                        }
                        break;

                    // Given as a string literal because DisplayName is a CommandViewModel member,
                    // not a member of this class. The name must match that property's name for the
                    // check to run.
                    case "DisplayName":
                        if (this is CommandViewModel commandViewModel)
                        {
                            // An empty name is an error only for user commands. Otherwise it must
                            // have no surrounding whitespace and pass the regex.
                            if (commandViewModel.IsUserCommand && string.IsNullOrEmpty(commandViewModel.DisplayName))
                            {
                                result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_DisplayName);
                            }
                            else if (commandViewModel.DisplayName != commandViewModel.DisplayName.Trim() || !RegexHelper.ValidateDisplayName(commandViewModel.DisplayName))
                            {
                                result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_DisplayName);
                            }
                        }
                        break;

                    case "Keyword":
                        // Keyword is required only for a virtual command; every other case returns
                        // an empty message.
                        if (this is CommandViewModel command && command.IsVirtual && string.IsNullOrEmpty(command.Keyword))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Keyword);
                        }
                        break;
                }

                return result;
            }
        }

        public string Error => string.Empty;

        /// <summary>
        /// All five names are always checked. For tools that are not commands, LocalName,
        /// DisplayName and Keyword always pass, so validity depends on Uid and Intername alone.
        /// </summary>
        public bool IsValid =>
            new List<string>
            {
                nameof(Uid),
                nameof(Intername),
                nameof(LocalName),
                "DisplayName",
                "Keyword"
            }.All(prop => this[prop] == string.Empty);

        #endregion validation
    }
}
