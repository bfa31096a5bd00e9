using VelveNix.Helpers;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Implementation.Attributes;

namespace VelveNix.ViewModels.Ribbon
{
    /// <summary>
    /// Represents a control of a ribbon.
    /// </summary>
    internal class RibbonControlViewModel : RibbonItemViewModel, IDataErrorInfoExtended
    {
        #region Private fields

        private readonly RibbonControl _control;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="RibbonControlViewModel"/> with the specified <see cref="RibbonControl"/>
        /// and a reference to the parent.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="parent"></param>
        public RibbonControlViewModel(RibbonControl control, _TreeItemViewModel parent) : base(control, parent)
        {
            // Every other member reads _control, so a null control fails as soon as one of them is
            // used.
            _control = control;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        public override string ItemName => string.IsNullOrEmpty(Text) ? _control == null ? Id : _control.Id : Text;

        /// <summary>
        /// Gets the image of the item.
        /// </summary>
        public override BitmapImage ItemImage => IconHelper.Instance.GetImageFromResources("Control");

        /// <summary>
        /// Gets the hint of the item.
        /// </summary>
        public override string Hint => Resources.Hint_RibbonControl;

        /// <summary>
        /// Gets the Id of this ribbon control.
        /// </summary>
        [PropertyOrder(0)]
        public string Id => _control.Id;

        /// <summary>
        /// Gets or sets the text displayed on this control.
        /// </summary>
        [PropertyOrder(1)]
        public string Text
        {
            get => _control.Text;

            set
            {
                if (_control.Text != value)
                {
                    _control.Text = value;
                    RaisePropertyChanged(nameof(Text));
                    RaisePropertyChanged(nameof(ItemName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum width of this control.
        /// </summary>
        [PropertyOrder(2)]
        [Range(1, int.MaxValue)]
        public int MinWidth
        {
            get => _control.MinWidth;

            set
            {
                if (_control.MinWidth != value)
                {
                    // IsValid is raised even though validation covers only Text, so the
                    // notification has no effect on the result.
                    _control.MinWidth = value;
                    RaisePropertyChanged(nameof(MinWidth));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of this control.
        /// </summary>
        [PropertyOrder(3)]
        [Range(1, int.MaxValue)]
        public int MaxWidth
        {
            get => _control.MaxWidth;

            set
            {
                if (_control.MaxWidth != value)
                {
                    _control.MaxWidth = value;
                    RaisePropertyChanged(nameof(MaxWidth));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// Gets the KeyTip of the item.
        /// </summary>
        [PropertyOrder(4)]
        public string KeyTip => _control.KeyTip;

        /// <summary>
        /// Gets a value indicating whether this control belongs to a quick-access toolbar panel.
        /// </summary>
        public bool IsQuickAccessPanel => Parent is RibbonQuickAccessToolbarViewModel;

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
                switch (columnName)
                {
                    case nameof(Text):
                        // Text is the only field checked; a control with widths out of range still
                        // counts as valid.
                        if (string.IsNullOrEmpty(Text))
                            error = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Text);
                        break;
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
        public bool IsValid => new List<string> { nameof(Text) }.All(prop => string.IsNullOrEmpty(this[prop]));

        #endregion
    }
}
