/*
 * Exposes a custom menu item to the tree and the property grid. Each property reads and writes the
 * wrapped CustomMenuItem directly and raises change notifications, while the indexer reports
 * validation errors for Uid and DisplayName. ItemName and ItemImage are derived from DisplayName
 * and Icon for the tree display, and the PropertyOrder attributes fix the grid order Uid,
 * DisplayName, CustomId, Icon.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VelveNix.Helpers;
using VelveNix.Models.Menus;
using VelveNix.Properties;
using VelveNix.Views;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.ViewModels.Menus
{
    internal class CustomMenuItemViewModel : MenuItemBaseViewModel, IDataErrorInfoExtended
    {
        #region Fields

        private readonly CustomMenuItem _item;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// The item goes to the base class as well and is also kept here, typed as CustomMenuItem,
        /// for the custom-item properties.
        /// </summary>
        public CustomMenuItemViewModel(CustomMenuItem item, General.TreeItemViewModel parent) : base(item, parent)
        {
            _item = item;
        }

        #endregion // Constructors

        #region TreeItemViewModel

        /// <summary>
        /// The tree label is computed from DisplayName by RegexHelper rather than shown raw, which
        /// is why the DisplayName setter also raises ItemName.
        /// </summary>
        public override string ItemName => RegexHelper.GetDisplayName(DisplayName);

        public override System.Windows.Media.Imaging.BitmapImage ItemImage =>
            IconHelper.Instance.GetIconForCommand(string.Empty, string.Empty, Icon);

        public override string Hint => Resources.Hint_CustomMenuItem;

        #endregion // TreeItemViewModel

        #region Public Properties

        /// <summary>
        /// Uid has no setter, so the grid shows it but cannot change it; it is still validated by
        /// the indexer.
        /// </summary>
        [PropertyOrder(0)]
        public string Uid => _item.Uid;

        [PropertyOrder(1)]
        [Editor(typeof(CustomTextBox), typeof(TextBoxEditor))]
        public string DisplayName
        {
            get => _item.DisplayName;
            set
            {
                if (_item.DisplayName != value)
                {
                    _item.DisplayName = value;
                    RaisePropertyChanged("DisplayName");
                    RaisePropertyChanged("IsValid");
                    RaisePropertyChanged("ItemName");
                }
            }
        }

        [PropertyOrder(2)]
        public int CustomId
        {
            get => _item.CustomId;
            set
            {
                if (_item.CustomId != value)
                {
                    _item.CustomId = value;
                    RaisePropertyChanged("CustomId");
                }
            }
        }

        [PropertyOrder(3)]
        public string Icon
        {
            get => _item.Icon;
            set
            {
                if (_item.Icon != value)
                {
                    _item.Icon = value;
                    RaisePropertyChanged("Icon");
                }
            }
        }

        #endregion // Public Properties
        
        #region IDataErrorInfoExtended

        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                switch (columnName)
                {
                    // Uid must be non-empty and pass RegexHelper.ValidateUid; an empty Uid gets
                    // the empty-value message rather than the format message.
                    case "Uid":
                    {
                        if (string.IsNullOrEmpty(Uid))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Uid);
                        }
                        else if (!RegexHelper.ValidateUid(Uid))
                        {
                            result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_Uid);
                        }

                        break;
                    }
                    // DisplayName only has to be non-empty here; unlike the create-menu dialog,
                    // surrounding spaces are not rejected.
                    case "DisplayName":
                    {
                        if (string.IsNullOrEmpty(DisplayName))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_DisplayName);
                        }

                        break;
                    }
                }

                return result;
            }
        }

        public string Error => string.Empty;

        public bool IsValid
        {
            get
            {
                // CustomId and Icon are not checked, so the item counts as valid once both Uid and
                // DisplayName report no error.
                return new List<string>() { "Uid", "DisplayName" }
                    .All(prop => this[prop] == string.Empty);
            }
        }

        #endregion // IDataErrorInfoExtended;
    }
}
