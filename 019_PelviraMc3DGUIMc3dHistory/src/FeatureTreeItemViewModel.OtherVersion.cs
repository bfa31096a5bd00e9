/*
 * Tree nodes for solid-modelling features in the history tree, one class per kind of feature,
 * built on a shared base that handles visibility inside boolean features. Each node fetches its
 * feature with GetObjectOfType and sets its icon from it, either in the constructor or on state
 * update. Nodes that have children rebuild them in UpdateChildrenOverride in the same way: keep or
 * snapshot the current children, call RemoveAllChildren, then Add items back, reusing an old item
 * when its ObjectId still matches and calling UpdateState on each item that was added. Leaf
 * features set CanHaveItems to false. Whether hole threads and standard-part threads appear
 * depends on the debug mode of the owning TreeViewModel.
 */
using McControls;
using Pelvira.Controls;
using Pelvira.Linetypes;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D.Action;
using Pelvira.Geometry;
using Pelvira.Geometry.IntegrationWithDatabaseServices;
using Pelvira.Symbols;
using Pelvira.Wpf.Symbols;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using System.Windows;
using Pelvira.Wpf.ViewModels;
using TreeView;
using static System.Net.Mime.MediaTypeNames;
using LoftType = Pelvira.Mc3D.LoftType;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  /// <summary>
  /// Base for every feature node; it adds boolean-feature visibility and a child refresh on top of
  /// the history-item node.
  /// </summary>
  public abstract class FeatureTreeItemViewModel : HistoryItemTreeItemViewModel
  {
    public FeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {

    }

    /// <summary>
    /// Walks only the children and does not update this node itself; every entry in Items is cast
    /// to TreeItemViewModel, so children must derive from it.
    /// </summary>
    public override void UpdateRecursively ()
    {
      if (CanHaveItems)
      {
        foreach (IItemViewModel item in Items)
          ((TreeItemViewModel)item).UpdateRecursively ();
      }
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      // The check runs only while the flag is still false, so this code never clears it once set;
      // inside a boolean feature the node becomes always visible when the feature's HostSolidID
      // equals its own ID.
      if ( !this.ObjectIsVisibleAlways && this.IsInBooleanFeature )
      {
        var currentFeature = GetObjectOfType<HistoryItem> ();
        this.ObjectIsVisibleAlways = currentFeature != null && currentFeature.HostSolidID == currentFeature.ID;
      }

      // Children are refreshed on every state update, after the visibility flag has been settled.
      UpdateChildren ();
    }

  }

  /// <summary>
  /// Leaf node for an associative move feature, with its own icon.
  /// </summary>
  public class AssocMoveFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public AssocMoveFeatureTreeItemViewModel (McObjectId objectId)
      : base(objectId)
    {
      CanHaveItems = false;
      ImageIndex = (int)TreeItemImageIndex.AssocMoveFeature;
    }
  }

  /// <summary>
  /// Leaf node for an associative rotate feature, with its own icon.
  /// </summary>
  public class AssocRotateFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public AssocRotateFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      CanHaveItems = false;
      ImageIndex = (int)TreeItemImageIndex.AssocRotateFeature;
    }
  }

  /// <summary>
  /// Leaf node for an associative scale feature, with its own icon.
  /// </summary>
  public class AssocScaleFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public AssocScaleFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      CanHaveItems = false;
      ImageIndex = (int)TreeItemImageIndex.AssocScaleFeature;
    }
  }

  public class EdgeFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public EdgeFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      this.CanHaveItems = false;
      // If the feature is neither a chamfer nor a fillet, ImageIndex keeps the value the base
      // constructor left.
      if ( IsObjectOfType<ChamferFeature> () )
        this.ImageIndex = (int)TreeItemImageIndex.Chamfer;
      else if ( IsObjectOfType<FilletFeature> () )
        this.ImageIndex = (int)TreeItemImageIndex.Fillet;
    }

  }

  public class ExtrudeFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public ExtrudeFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      ImageIndex = (int)TreeItemImageIndex.Extrude;
    }

    /// <summary>
    /// The only child is the sketch item for the extrude profile's parent sketch, or no child when
    /// the profile is null.
    /// </summary>
    protected override void UpdateChildrenOverride ()
    {
      var extrudeFeature = this.GetObjectOfType<ExtrudeFeature> ();
      if ( extrudeFeature == null )
        return;

      PlanarSketchTreeItemViewModel currentSketchItem = null;
      // This node only ever adds a PlanarSketchTreeItemViewModel, so the first child is cast to
      // that type; a child of any other type would make the cast throw.
      if ( Items.Count > 0 )
        currentSketchItem = (PlanarSketchTreeItemViewModel)Items [0];

      RemoveAllChildren ();

      var profile = extrudeFeature.Profile;
      if ( profile != null )
      {
        // The old sketch item object is reused only while it still points at the profile's parent
        // sketch; otherwise a new item is created for the new sketch ID.
        if ( currentSketchItem != null && currentSketchItem.ObjectId == profile.ParentSketchID )
        {
          if ( Add ( currentSketchItem ) )
            currentSketchItem.UpdateState ();
        }
        else
        {
          currentSketchItem = new PlanarSketchTreeItemViewModel ( profile.ParentSketchID );
          if ( Add ( currentSketchItem ) )
            currentSketchItem.UpdateState ();
        }
      }
    }
  }

  public class RevolveFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public RevolveFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      this.ImageIndex = (int)TreeItemImageIndex.Revolve;
    }

    /// <summary>
    /// Same rebuild as the extrude node, applied to the revolve feature's profile.
    /// </summary>
    protected override void UpdateChildrenOverride ()
    {
      var revolveFeature = this.GetObjectOfType<RevolveFeature> ();
      if ( revolveFeature == null )
        return;

      PlanarSketchTreeItemViewModel currentSketchItem = null;
      if ( Items.Count > 0 )
        currentSketchItem = (PlanarSketchTreeItemViewModel)Items [0];

      RemoveAllChildren ();

      var profile = revolveFeature.Profile;
      if ( profile != null )
      {
        if ( currentSketchItem != null && currentSketchItem.ObjectId == profile.ParentSketchID )
        {
          if ( Add ( currentSketchItem ) )
            currentSketchItem.UpdateState ();
        }
        else
        {
          currentSketchItem = new PlanarSketchTreeItemViewModel ( profile.ParentSketchID );
          if ( Add ( currentSketchItem ) )
            currentSketchItem.UpdateState ();
        }
      }
    }
  }

  public class SweepFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public SweepFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      ImageIndex = (int)TreeItemImageIndex.Sweep;
    }

    protected override void UpdateChildrenOverride()
    {
      ExtrudeAlongPathFeature sweepFeature = GetObjectOfType<ExtrudeAlongPathFeature>();
      if (sweepFeature == null)
        return;

      PlanarSketchTreeItemViewModel sketchItem = null;

      // The sketch item is searched for by type rather than taken from Items[0], because the path
      // item is also a child.
      foreach (var item in Items)
      {
        if ( item is PlanarSketchTreeItemViewModel)
        {
          sketchItem = (PlanarSketchTreeItemViewModel)item;
          break;
        }
      }

      RemoveAllChildren ();

      var sweepProfile = sweepFeature.Profile;
      if (sweepProfile != null)
      {
        if (sketchItem != null && sketchItem.ObjectId == sweepProfile.ParentSketchID)
        {
          if (Add(sketchItem))
            sketchItem.UpdateState();
        }
        else
        {
          sketchItem = new PlanarSketchTreeItemViewModel(sweepProfile.ParentSketchID);
          if(Add(sketchItem))
            sketchItem.UpdateState();
        }
      }

      // The path becomes a single child after the sketch item; an empty or null path adds nothing.
      var path = sweepFeature.GetPath();
      if (path != null && path.Count > 0)
      {
        List<McObjectId> pathIds = new List<McObjectId>();
        foreach(var obj in path)
        {
          // Null path entries are skipped.
          if(obj != null)
            pathIds.Add(obj.ID);
        }
        

        SweepPathTreeItemViewModel pathItem= null;

        // If every path entry was null, only the sketch item remains.
        if(pathIds.Count == 0)
          return;

        // Several IDs go to the array constructor and one ID to the single-ID constructor; for
        // example, three non-null path objects give one path item built from three IDs.
        if(pathIds.Count > 1)
          pathItem = new SweepPathTreeItemViewModel(pathIds.ToArray());
        else
          pathItem = new SweepPathTreeItemViewModel(pathIds[0]);

        if(Add(pathItem))
          pathItem.UpdateState();
      }
    }
  }

  public class LoftFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public LoftFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      ImageIndex = (int)TreeItemImageIndex.Loft;
    }

    /// <summary>
    /// Children appear in order: the base section, the other sections, then either one path item or
    /// the guide rails, depending on the loft type.
    /// </summary>
    protected override void UpdateChildrenOverride ()
    {
      LoftFeature loft = GetObjectOfType<LoftFeature>();
      if (loft == null)
        return;

      RemoveAllChildren();

      // The base section uses the fixed LoftFeature.BaseSectionIndex rather than a loop index.
      LoftSectionTreeItemViewModel baseSection = new LoftSectionTreeItemViewModel(LoftFeature.BaseSectionIndex);
      if(Add(baseSection))
        baseSection.UpdateState();

      // The loop adds indices 0 to SectionsCount-2; with SectionsCount 3 it adds sections 0 and 1
      // after the base section, and with SectionsCount 0 or 1 it adds none.
      int lastSectionIndex = loft.SectionsCount - 1;
      for (int i = 0; i < lastSectionIndex; ++i)
      {
        LoftSectionTreeItemViewModel section = new LoftSectionTreeItemViewModel(i);
        if(Add(section))
          section.UpdateState();
      }


      // StraightGuide adds a single path item and GuideRails adds one item per rail index; any
      // other loft type adds neither.
      if (loft.LoftType == LoftType.StraightGuide)
      {
        LoftPathTreeItemViewModel path = new LoftPathTreeItemViewModel();
        if (Add(path))
          path.UpdateState();
      }
      
      if (loft.LoftType == LoftType.GuideRails)
      {
        int guidesCount = loft.GuideRailsCount;
        for (int i = 0; i < guidesCount; ++i)
        {
          LoftGuideRailTreeItemViewModel guide = new LoftGuideRailTreeItemViewModel(i);
          if(Add(guide))
            guide.UpdateState();
        }

      }
    }
  }

  public class ArrayFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public ArrayFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      // The icon is chosen by the kind of pattern; a feature of none of the three kinds keeps the
      // base icon.
      if ( IsObjectOfType<CircularPatternFeature> () )
        ImageIndex = (int)TreeItemImageIndex.CircularArray;
      else if ( IsObjectOfType<RectangularPatternFeature> () )
        ImageIndex = (int)TreeItemImageIndex.RectangularArray;
      else if ( IsObjectOfType<MirrorFeature> () )
        ImageIndex = (int)TreeItemImageIndex.MirrorFeature;
    }

    /// <summary>
    /// Created on the first rebuild and kept afterwards, so each rebuild puts back the same folder
    /// object.
    /// </summary>
    public ArraySourceFolderTreeItemViewModel SourceItemsFolder { get; private set; }

    /// <summary>
    /// After the base update, which already calls UpdateChildren, every current child gets
    /// UpdateState again.
    /// </summary>
    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      foreach (IItemViewModel item in Items)
        ((TreeItemViewModel)item).UpdateState();
    }


    protected override void UpdateChildrenOverride ()
    {
      var arrayFeature = GetObjectOfType<ArrayFeature> ();
      if ( arrayFeature == null )
        return;

      RemoveAllChildren ();

      // The first rebuild creates the folder and inserts it at position 0; later rebuilds re-add
      // the stored instance with Add, and its children are reloaded in both cases.
      if ( this.SourceItemsFolder != null )
      {
        if ( this.Add ( this.SourceItemsFolder ) )
        {
          this.SourceItemsFolder.UpdateState ();
          this.SourceItemsFolder.LoadChildren ();
        }
      }
      else
      {
        this.SourceItemsFolder = new ArraySourceFolderTreeItemViewModel ();
        if (Insert(0, this.SourceItemsFolder ) )
        {
          this.SourceItemsFolder.UpdateState ();
          this.SourceItemsFolder.LoadChildren ();
        }
      }

      // Adds one occurrence per grid cell with i as the outer loop: Size1 3 and Size2 2 give six
      // items, (0,0),(0,1),(1,0),(1,1),(2,0),(2,1); a size of zero adds none.
      var size1 = arrayFeature.Size1;
      var size2 = arrayFeature.Size2;

      for (int i = 0; i < size1; ++i)
      {
        for (int j = 0; j < size2; ++j)
        {
          var occItem = new OccurrenceTreeItemViewModel ( new ArrayFeature.ElementIndex(i, j) );
          if ( this.Add ( occItem ) )
            occItem.UpdateState ();
        }
      }
    }
  }

  public class BooleanFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public BooleanFeatureTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {

    }

    /// <summary>
    /// Skipped when the node cannot have children or its children are not loaded yet.
    /// </summary>
    protected override void AddObjectOverride(McObjectId objectId)
    {
      if (!CanHaveItems || !ChildrenAreLoaded)
        return;

      TreeItemViewModel childItem = DocumentTreeItemViewModel.CreateItem(objectId, true);
      if (childItem == null)
        return;

      var boolFeature = GetObjectOfType<BooleanFeature>();
      if (boolFeature != null)
      {
        // The new item goes to the object's position in OtherItems, so the tree order matches the
        // feature's operand order.
        int index = boolFeature.OtherItems.IndexOf(objectId);
        Insert(index, childItem);
      }
    }

    protected override void UpdateStateOverride ()
    {
      base.UpdateStateOverride ();

      var boolFeature = GetObjectOfType<BooleanFeature>();
      if (boolFeature == null)
        return;

      // The icon follows the boolean operation; any other value only writes a debug message and
      // leaves the icon unchanged.
      switch (boolFeature.Operation)
      {
        case BoolOperType.Intersection:
          ImageIndex = (int)TreeItemImageIndex.BooleanIntersection;
          break;
        case BoolOperType.Subtraction:
          ImageIndex = (int)TreeItemImageIndex.BooleanSubtract;
          break;
        case BoolOperType.Union:
          ImageIndex = (int)TreeItemImageIndex.BooleanUnite;
          break;
        default:
          McContext.DebugOutputMessage("");
          break;
      }
    }

    protected override void UpdateChildrenOverride()
    {
      var boolFeature = GetObjectOfType<BooleanFeature>();
      if (boolFeature == null)
        return;


      // Snapshot taken before clearing, so items for operands that are still present can be put
      // back.
      List<IItemViewModel> previousItems = Items.ToList();

      RemoveAllChildren();

      List<McObjectId> ids = boolFeature.OtherItems;

      // FirstItem is listed first only when it identifies a block reference; otherwise only
      // OtherItems are shown.
      if (boolFeature.FirstItem.IdentifiesObjectOfType<McBlockRef>())
        ids.Insert(0, boolFeature.FirstItem);

      foreach (McObjectId itemId in ids)
      {
        // Each item found is removed from the snapshot, so an ID that appears twice gets the old
        // item once and a new item the second time.
        ObjectTreeItemViewModel childItem = ExtractObjectItemForObjectId(previousItems, itemId);

        if(childItem != null)
        {
          if(Add(childItem))
            childItem.UpdateState();
        }
        else
        {
          TreeItemViewModel newChildItem = DocumentTreeItemViewModel.CreateItem(itemId, true);
          if (Add(newChildItem))
            newChildItem.UpdateState();
        }
      }
    }

    /// <summary>
    /// Returns the first ObjectTreeItemViewModel in items whose ObjectId matches and removes it
    /// from the list; returns null when no item matches.
    /// </summary>
    private static ObjectTreeItemViewModel ExtractObjectItemForObjectId(List<IItemViewModel> items, McObjectId objectId)
    {
      ObjectTreeItemViewModel foundItem = null;

      foreach (var item in items)
      {
        if (item is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)item).ObjectId == objectId)
        {
          foundItem = (ObjectTreeItemViewModel)item;
          break;
        }
      }

      items.Remove(foundItem);
      return foundItem;
    }
  }

  public class ThreadFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public ThreadFeatureTreeItemViewModel(McObjectId objectId)
      : base(objectId)
    {
      CanHaveItems = false;
      ImageIndex = (int)TreeItemImageIndex.Thread;
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      // The node's object is either a thread feature or a hole whose thread is read; in the hole
      // case the node also takes the thread's name, and in both cases Value shows the designation.
      var thread = GetObjectOfType<ThreadFeature>();
      if (thread == null)
      {
        var hole = GetObjectOfType<HoleFeature>();
        if (hole != null)
          thread = hole.GetThread();

        if (thread == null)
          return;

        Name = ((Pelvira.Mc3D.HistoryItem)thread).Name;
      }

      Value = thread.Designation;

      // A thread that belongs to a standard part is visible only while the tree is in debug mode.
      if (thread.RelatesToStdPart)
      {
        var tree = Tree as TreeViewModel;
        IsVisible = tree.IsInDebugMode;
      }
    }
  }

  public class HoleFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {

    public HoleFeatureTreeItemViewModel (McObjectId objectId)
      : base(objectId)
    {
      ImageIndex = (int)TreeItemImageIndex.Hole;
    }

    /// <summary>
    /// A thread child is added only in debug mode; outside debug mode the node is left with no
    /// children.
    /// </summary>
    protected override void UpdateChildrenOverride()
    {
      var hole = GetObjectOfType<HoleFeature>();
      if (hole == null )
        return;

      RemoveAllChildren();
       
      TreeViewModel tree = Tree as TreeViewModel;
      if (tree != null && tree.IsInDebugMode)
      {
        var thread = hole.GetThread();
        if(thread != null)
        {
          ThreadFeatureTreeItemViewModel threadItem = new ThreadFeatureTreeItemViewModel(thread.ID);
          if(Add(threadItem))
            threadItem.UpdateState();
        }
      }
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      TreeViewModel tree = Tree as TreeViewModel;
      bool isInDebugMode = tree != null && tree.IsInDebugMode;

      // CanHaveItems follows debug mode on every update, and leaving debug mode also collapses the
      // node.
      CanHaveItems = isInDebugMode;

      if (!isInDebugMode)
        IsExpanded = false;

    }
  }

  /// <summary>
  /// Leaf node for an elementary parametric body.
  /// </summary>
  public class ElementaryParamBodyTreeItemViewModel : FeatureTreeItemViewModel
  {
    public ElementaryParamBodyTreeItemViewModel(McObjectId objectId)
      :base(objectId)
    {
      this.ImageIndex = (int)TreeItemImageIndex.ElementaruBody;
      this.CanHaveItems = false;
    }
  }

  public class SheetMetalFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {
    /// <summary>
    /// Maps the custom feature's _SystemName to its icon; the map is filled per instance in the
    /// constructor.
    /// </summary>
    private Dictionary<string, TreeItemImageIndex> FeatureNameToImageIndexMap;

    public SheetMetalFeatureTreeItemViewModel(McObjectId objectId)
      : base(objectId)
    {
      FeatureNameToImageIndexMap = new Dictionary<string, TreeItemImageIndex>();
      FeatureNameToImageIndexMap.Add("SmBead", TreeItemImageIndex.SheetBead);
      FeatureNameToImageIndexMap.Add("SmBend", TreeItemImageIndex.SheetBend);
      FeatureNameToImageIndexMap.Add("SmBendByEdges", TreeItemImageIndex.SheetBendByEdges);
      FeatureNameToImageIndexMap.Add("SmBendOverSegment", TreeItemImageIndex.SheetBendOverSegment);
      FeatureNameToImageIndexMap.Add("SmCorner", TreeItemImageIndex.SheetCorner);
      FeatureNameToImageIndexMap.Add("SmCurling", TreeItemImageIndex.SheetCurling);
      FeatureNameToImageIndexMap.Add("SmEdge", TreeItemImageIndex.SheetEdge);
      FeatureNameToImageIndexMap.Add("SmHole", TreeItemImageIndex.SheetHole);
      FeatureNameToImageIndexMap.Add("SmJalousie", TreeItemImageIndex.SheetJalousie);
      FeatureNameToImageIndexMap.Add("SmJog", TreeItemImageIndex.SheetJog);
      FeatureNameToImageIndexMap.Add("SmJointBend", TreeItemImageIndex.SheetJointBend);
      FeatureNameToImageIndexMap.Add("SmJumper", TreeItemImageIndex.SheetJumper);
      FeatureNameToImageIndexMap.Add("SmPlate", TreeItemImageIndex.SheetPlate);
      FeatureNameToImageIndexMap.Add("SmReamer", TreeItemImageIndex.SheetReamer);
      FeatureNameToImageIndexMap.Add("SmRib", TreeItemImageIndex.SheetRib);
      FeatureNameToImageIndexMap.Add("SmRuledSolid", TreeItemImageIndex.SheetRuledSolid);
      FeatureNameToImageIndexMap.Add("SmRuledLine", TreeItemImageIndex.SheetRuledLine);
      FeatureNameToImageIndexMap.Add("SmSheetSolid", TreeItemImageIndex.SheetSolid);
      FeatureNameToImageIndexMap.Add("SmStamp", TreeItemImageIndex.SheetStamp);
      FeatureNameToImageIndexMap.Add("SmUnbend", TreeItemImageIndex.SheetUnbend);

      // The icon stays Unknown until UpdateStateOverride reads the system name.
      this.ImageIndex = (int) TreeItemImageIndex.Unknown;
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

    McCustom3dFeature feature = this.ObjectId.GetObjectOfType<McCustom3dFeature>();
      if (feature == null)
        return;

      List<McObjectId> profiles = feature.GetProfiles();
      // A feature with no profiles turns off children; this method never sets CanHaveItems back to
      // true.
      if (profiles == null || profiles.Count == 0)
        CanHaveItems = false;


      TreeItemImageIndex imageIndex = TreeItemImageIndex.Unknown;
      // A name that is missing from the map falls back to the Unknown icon.
      if (!FeatureNameToImageIndexMap.TryGetValue(feature._SystemName, out imageIndex))
        imageIndex = TreeItemImageIndex.Unknown;
      
      this.ImageIndex = (int)imageIndex;
    }

    /// <summary>
    /// Adds one sketch item per profile, for the profile's parent sketch, reusing a previous sketch
    /// item that has the same ID.
    /// </summary>
    protected override void UpdateChildrenOverride()
    {
      McCustom3dFeature feature = this.ObjectId.GetObjectOfType<McCustom3dFeature>();
      if (feature == null)
        return;

      List<IItemViewModel> previousItems = Items.ToList();
      
      RemoveAllChildren();


      List<McObjectId> profiles = feature.GetProfiles();
      if (profiles == null)
        return;

      foreach (McObjectId id in profiles)
      {
        SketchProfile profile = id.GetObjectOfType<SketchProfile>();
       
        if (profile != null)
        {
          McObjectId parentSketchId = profile.ParentSketchID;
          PlanarSketchTreeItemViewModel parentSketch = null;

          foreach (var item in previousItems)
          {
            if (item is PlanarSketchTreeItemViewModel && ((PlanarSketchTreeItemViewModel)item).ObjectId == parentSketchId)
            {
              parentSketch = (PlanarSketchTreeItemViewModel)item;
              break;
            }
          }

          if (parentSketch == null)
            parentSketch = new PlanarSketchTreeItemViewModel(parentSketchId);

          if (Add(parentSketch))
            parentSketch.UpdateState();
        }
      }
    }
  }

  /// <summary>
  /// Leaf node for a custom feature without a dedicated node; its Name becomes the feature's system
  /// name.
  /// </summary>
  public class UnknownFeatureTreeItemViewModel : FeatureTreeItemViewModel
  {
    public UnknownFeatureTreeItemViewModel(McObjectId objectId)
      : base(objectId)
    {
      this.CanHaveItems = false;
      this.ImageIndex = (int)TreeItemImageIndex.Unknown;
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      McCustom3dFeature feature = this.ObjectId.GetObjectOfType<McCustom3dFeature>();

      if (feature != null)
        Name = feature._SystemName;

    }
  }
}
