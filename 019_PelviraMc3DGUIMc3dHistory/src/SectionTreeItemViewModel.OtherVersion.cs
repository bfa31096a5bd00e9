/*
 * Tree nodes for a section and its drawing views. A section node adds one view node per ID from
 * GetViews and allows children only when there is at least one view. A view node lists its
 * attached local cuts as sketch items and exposes whether hidden lines are shown. Both read their
 * database object with GetObjectOfType on each update and stop when it is missing.
 */
using McControls;
using Pelvira.Controls;
using Pelvira.Wpf.ViewModels;
using System;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D.Action;
using System.Windows;
using Pelvira.Symbols;
using static System.Net.Mime.MediaTypeNames;
using System.Linq;
using static Pelvira.DatabaseServices.McFaceterBodyBuilder;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  public class SectionTreeItemViewModel : HistoryItemTreeItemViewModel
  {
    public SectionTreeItemViewModel( McObjectId objectId )
      : base( objectId )
    {
      ImageIndex = (int)TreeItemImageIndex.Section;
    }

    protected override void UpdateChildrenOverride ()
    {
      var section = GetObjectOfType<Section> ();
      if (section == null)
        return;

      // View items are always created anew; no existing item is reused.
      RemoveAllChildren ();

      var ids = section.GetViews ();
      if (ids != null)
      {
        foreach (var id in ids)
        {
          var viewItem = new ViewTreeItemViewModel (id);
          if (Add (viewItem))
            viewItem.UpdateState ();
        }
      }
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      var section = GetObjectOfType<Section>();
      if (section == null)
        return;

      var ids = section.GetViews();
      // Children are allowed only when the section has at least one view; a section that cannot be
      // read leaves the flag as it was.
      CanHaveItems = ids != null && ids.Count > 0;
    }
  }

  public class ViewTreeItemViewModel : HistoryItemTreeItemViewModel
  {
    private bool _hiddenLinesAreVisible;


    public ViewTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      ImageIndex = (int)TreeItemImageIndex.SectionView;
    }


    /// <summary>
    /// Read from the view's ShowHidLine property on each state update; the private setter raises a
    /// notification only when the value changes.
    /// </summary>
    public bool HiddenLinesAreVisible
    {
      get
      {
        return _hiddenLinesAreVisible;
      }
      private set
      {
        if (_hiddenLinesAreVisible != value)
        {
          _hiddenLinesAreVisible = value;

          this.NotifyPropertyChanged("HiddenLinesAreVisible");
        }
      }
    }


    protected override void UpdateStateOverride ()
    {
      base.UpdateStateOverride ();

      var view = this.GetObjectOfType<DrawingView> ();
      if (view == null)
        return;

      var children = view.AttachedLocalCuts;
      this.CanHaveItems = children != null && children.Length > 0;

      McPropertySource propSource = view.Cast<McPropertySource>();

      if (propSource != null)
      {
        // A missing key or a value that is not a bool throws here; the exception is logged and the
        // previous value stays.
        try
        {
          this.HiddenLinesAreVisible = (bool)propSource.ObjectProperties ["ShowHidLine"];
        }
        catch ( Exception ex )
        {
          McContext.DebugOutputMessage ( ex );
        }
      }
    }


    protected override void UpdateChildrenOverride()
    {
      base.UpdateChildrenOverride();

      var view = this.GetObjectOfType<DrawingView> ();
      if ( view == null )
        return;

      var previousItems = Items.ToList ();

      RemoveAllChildren ();

      var cuts = view.AttachedLocalCuts;
      if ( cuts == null )
        return;

      // Reuses a previous sketch item with the same cut ID and otherwise creates one with
      // CreateItem, passing false.
      foreach (var childId in cuts)
      {
        PlanarSketchTreeItemViewModel childItem = null;

        foreach (var item in previousItems)
        {
          if ( item is PlanarSketchTreeItemViewModel && ((PlanarSketchTreeItemViewModel)item).ObjectId == childId )
          {
            childItem = (PlanarSketchTreeItemViewModel)item;
            break;
          }
        }

        if ( childItem != null )
        {
          if(Add ( childItem ))
            childItem.UpdateState ();
        }
        else
        {
          var newChildItem = DocumentTreeItemViewModel.CreateItem ( childId, false );
          if ( newChildItem != null && Add ( newChildItem ) )
            newChildItem.UpdateState ();
        }
      }
    }
  }
}
