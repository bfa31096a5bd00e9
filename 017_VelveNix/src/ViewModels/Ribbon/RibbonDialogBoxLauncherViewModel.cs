using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon
{
    /// <summary>
    /// Represents a dialog box launcher of a ribbon panel.
    /// </summary>
    internal class RibbonDialogBoxLauncherViewModel : _TreeItemViewModel, IDataErrorInfoExtended
    {
        #region Private fields

        /// <summary>
        /// The launcher has no ItemImage override and derives straight from _TreeItemViewModel, not
        /// RibbonItemViewModel.
        /// </summary>
        private readonly RibbonDialogBoxLauncher _launcher;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="RibbonDialogBoxLauncherViewModel"/> with the specified <see cref="RibbonDialogBoxLauncher"/>
        /// and a reference to the parent.
        /// </summary>
        /// <param name="launcher"></param>
        /// <param name="parent"></param>
        public RibbonDialogBoxLauncherViewModel(RibbonDialogBoxLauncher launcher, _TreeItemViewModel parent) : base(launcher, parent)
        {
            _launcher = launcher;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        public override string ItemName => Resources.TreeItem_RibbonDialogBoxLauncher;

        /// <summary>
        /// Gets the hint of the item.
        /// </summary>
        public override string Hint => Resources.Hint_RibbonDialogBoxLauncher;

        /// <summary>
        /// Gets or sets the CommandId of the item.
        /// </summary>
        [PropertyOrder(0)]
        [ReadOnly(true)]
        public string CommandId
        {
            // CommandId is read-only in the grid, so it can only change through code that calls
            // this setter.
            get => _launcher.CommandId;

            set
            {
                if (_launcher.CommandId != value)
                {
                    _launcher.CommandId = value;
                    RaisePropertyChanged(nameof(CommandId));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// Gets or sets the CommandType of the item.
        /// </summary>
        [PropertyOrder(1)]
        [ReadOnly(true)]
        public string CommandType
        {
            get => _launcher.CommandType;

            set
            {
                if (_launcher.CommandType != value)
                {
                    _launcher.CommandType = value;
                    RaisePropertyChanged(nameof(CommandType));
                }
            }
        }

        /// <summary>
        /// Gets or sets the KeyTip of the item.
        /// </summary>
        [PropertyOrder(2)]
        [ReadOnly(true)]
        public string KeyTip
        {
            get => _launcher.KeyTip;

            set
            {
                if (_launcher.KeyTip != value)
                {
                    _launcher.KeyTip = value;
                    RaisePropertyChanged(nameof(KeyTip));
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Resolved"/> of the item.
        /// </summary>
        public int Resolved
        {
            get => _launcher.Resolved;

            set
            {
                if (_launcher.Resolved != value)
                {
                    // No change notification is raised, so bindings to Resolved will not refresh.
                    _launcher.Resolved = value;
                }
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Gets the error for property.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                string error = string.Empty;
                // Only an empty CommandId is an error; CommandType and KeyTip may be empty.
                if (columnName == nameof(CommandId) && string.IsNullOrEmpty(CommandId))
                {
                    error = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_CommandId);
                }

                return error;
            }
        }

        /// <summary>
        /// Gets empty string as no overall error is used.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid => new HashSet<string> { nameof(CommandId) }.All(prop => string.IsNullOrEmpty(this[prop]));

        #endregion
    }
}
