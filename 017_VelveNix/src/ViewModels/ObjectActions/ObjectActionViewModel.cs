/*
 * Tree node for one object action. It wraps an ObjectAction model and builds four children, for
 * single and multiple double click and for single and multiple right button. Each of its four
 * binding properties reads from and writes to the model, raising a change notification only when
 * the value differs. Child nodes and drops call these setters when their binding changes, so the
 * model keeps the names of the bound commands and menus.
 */
using GalaSoft.MvvmLight;
using VelveNix.ViewModels.General;
using VelveNix.Models;
using VelveNix.Helpers;
using System.Windows;
using System.Windows.Media.Imaging;
using VelveNix.Models.Aliases;
using VelveNix.Models.ObjectActions;
using VelveNix.Models.Tools;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using VelveNix.ViewModels.Tools;
using System.ComponentModel;
using VelveNix.Models.Menus;
using VelveNix.ViewModels.Menus;
using VelveNix.Views.Menus;
using VelveNix.Cfg;

namespace VelveNix.ViewModels.ObjectActions
{
    /// <summary>
    /// Связанное действие объекта
    /// </summary>
    internal class ObjectActionViewModel : TreeItemViewModel
    {
        /// <summary>
        /// The model this node edits; every binding property reads from it and writes to it.
        /// </summary>
        private readonly ObjectAction _action;


        public ObjectActionViewModel(ObjectAction action, CustomizationFile file, AliasFile aliasFile, TreeItemViewModel parent) : base(parent)
        {
            _action = action;
            // Children are added in a fixed order; the double-click nodes get the alias file,
            // while the right-button nodes get only the customization file.
            Children.Add(new DblClickSingleViewModel(_action.DblClickSingle, this, file, aliasFile));
            Children.Add(new DblClickMultyViewModel(_action.DblClickMulty, this, file, aliasFile));
            Children.Add(new RbSingleViewModel(_action.RbSingle, file, this));
            Children.Add(new RbMultyViewModel(_action.RbMulty, file, this));
        }

        #region Свойства визуальные

        /// <summary>
        /// Name goes through the host translation helper before it is displayed.
        /// </summary>
        public override string ItemName => HostMgd.Native.Utils.Supp_Translate(Name);

        public override BitmapImage ItemImage => IconHelper.Instance.GetImageFromResources("Command");

        public override string Hint => Properties.Resources.Hint_ObjectAction;

        #endregion

        #region Свойства объекта

        [PropertyOrder(0)]
        public string Name => _action.Name;

        /// <summary>
        /// Read-only in the property grid; changes arrive through this setter from the child nodes
        /// and from drops.
        /// </summary>
        [PropertyOrder(1)]
        [ReadOnly(true)]
        public string DblClickSingle
        {
            get { return _action.DblClickSingle; }
            set
            {
                // String != is an ordinal, case-sensitive comparison, so a change only in letter
                // case still updates the model.
                if(_action.DblClickSingle != value)
                {
                    _action.DblClickSingle = value;
                    RaisePropertyChanged(nameof(DblClickSingle));
                }
            }
        }

        [PropertyOrder(2)]
        [ReadOnly(true)]
        public string DblClickMulty
        {
            get { return _action.DblClickMulty; }
            set
            {
                if (_action.DblClickMulty != value)
                {
                    _action.DblClickMulty = value;
                    RaisePropertyChanged(nameof(DblClickMulty));
                }
            }
        }

        [PropertyOrder(3)]
        [ReadOnly(true)]
        public string RbSingle
        {
            get { return _action.RbSingle; }
            set
            {
                if (_action.RbSingle != value)
                {
                    _action.RbSingle = value;
                    RaisePropertyChanged(nameof(RbSingle));
                }
            }
        }

        [PropertyOrder(4)]
        [ReadOnly(true)]
        public string RbMulty
        {
            get { return _action.RbMulty; }
            set
            {
                if (_action.RbMulty != value)
                {
                    _action.RbMulty = value;
                    RaisePropertyChanged(nameof(RbMulty));
                }
            }
        }

        #endregion

        /// <summary>
        /// Свойство IsValid должно быть в каждой моделели в Tree
        /// </summary>
        public bool IsValid => true;

    }
}
