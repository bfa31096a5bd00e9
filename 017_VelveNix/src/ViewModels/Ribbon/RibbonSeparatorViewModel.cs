/*
 * Exposes one ribbon separator in the tree and property grid: a read-only Id and a style that is
 * written straight through to the model.
 */
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon;

internal class RibbonSeparatorViewModel : RibbonItemViewModel
{
   private readonly RibbonSeparator _separator;

   public RibbonSeparatorViewModel(RibbonSeparator separator, _TreeItemViewModel parent) : base(separator, parent)
   {
      _separator = separator;
   }

   public override string ItemName => "-----";

   public override string Hint => Resources.Hint_RibbonSeparator;

   [PropertyOrder(0)]
   [ReadOnly(true)]
   public string Id => _separator.Id;

   [PropertyOrder(1)]
   public RibbonSeparatorStyle SeparatorStyle
   {
      get => _separator.SeparatorStyle;
      set
      {
         // Writes and notifies only on a real change, so re-setting the same style raises nothing.
         if (_separator.SeparatorStyle != value)
         {
            _separator.SeparatorStyle = value;
            RaisePropertyChanged(nameof(SeparatorStyle));
         }
      }
   }

   public int SelectedSeparatorStyleIndex
   {
      // Maps the enum to its underlying integer for index-based binding: 1 becomes the style whose
      // value is 1. Its setter goes through SeparatorStyle, so only that property's change is
      // raised.
      get => (int)SeparatorStyle;
      set => SeparatorStyle = (RibbonSeparatorStyle)value;
   }
}
