/*
 * Builds and maintains one node of the 3D history tree for a document, or for a block reference
 * whose block document is shown under a parent node. The node owns fixed folders (assembly
 * schemes, GCS, sketches, working geometry, sections, views, constraints, welds) and a multimap
 * from object ids to every tree item registered as showing that object, filled through
 * RememberObjectItem and ForgetObjectItem. UpdateChildrenOverride rebuilds the direct children
 * from the document history, using the static CreateItem factory to choose an item type per object
 * id. Change events enter through OnObjectAppended, OnObjectChanged and OnObjectErased, which
 * recurse into registered subdocument items and route each id to a type-specific handler that
 * adds, moves, refreshes or removes items. Visibility filters and folder switches set on one node
 * are pushed down through its subdocument items.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Input;

  using Pelvira.Animation3D;
  using Pelvira.ApplicationServices;
  using Pelvira.DatabaseServices;
  using Pelvira.DatabaseServices.StandardObjects;
  using Pelvira.Geometry;
  using Pelvira.Symbols;
  using Pelvira.Wpf.ViewModels;

  using HistoryItem = Pelvira.Mc3D.HistoryItem;

  /// <summary>
  /// Tree node for a document or a block reference to one; besides its own children it keeps an
  /// index of registered object items, so change handlers can reach every place an object is shown
  /// without searching the tree.
  /// </summary>
  public class DocumentTreeItemViewModel : ObjectTreeItemViewModel
  {
    #region Fields

    /// <summary>
    /// For a block reference, the id of the referenced block document (Null if it has none);
    /// otherwise this node's own ObjectId. UpdateStateOverride re-reads it for block references,
    /// because the reference's block document can change.
    /// </summary>
    McObjectId _documentId;

    /// <summary>
    /// Set only in the constructor, and only when the object is a block reference that could be
    /// loaded.
    /// </summary>
    readonly bool _objectIsBlockRef;
    /// <summary>
    /// Copied from the block reference in the constructor and re-read in UpdateStateOverride; stays
    /// false for plain documents.
    /// </summary>
    bool _objectIsXRef;

    /// <summary>
    /// Set by UpdateStateOverride from the document type; the three visibility setters compare it
    /// to decide whether their filter hides this node.
    /// </summary>
    DocumentContentType _contentType;

    /// <summary>
    /// Filter flags, all true by default. Each setter pushes its value down to every subdocument
    /// item, and OnOwnerChanging copies them from a new owner.
    /// </summary>
    bool _assembliesAreVisible = true;
    bool _partsAreVisible = true;
    bool _standardProductsAreVisible = true;

    /// <summary>
    /// Initialized from the panel-wide settings when the node is built; their setters only take
    /// effect in the Pro version.
    /// </summary>
    bool _bShowSketchesFolder = PanelViewModel.SketchesFolderIsVisible;
    bool _bShowWorkingGeometryFolder = PanelViewModel.WorkingGeometryFolderIsVisible;
    /// <summary>
    /// Also drives the GCS folder and the coordinate system items; the working geometry folder
    /// shows only when this flag and the folder switch are both on in the Pro version.
    /// </summary>
    bool _workObjectsAreVisible = true;

    /// <summary>
    /// Fixed folders, created once per node in the constructor and re-added as children on every
    /// UpdateChildrenOverride; keeping the same instances lets that method exclude them from the
    /// pool of reusable children.
    /// </summary>
    AssemblySchemesFolderTreeItemViewModel _assemblySchemesFolder;
    GcsFolderTreeItemViewModel _gcsFolder;
    SketchesFolderTreeItemViewModel _sketchesFolder;
    WorkingGeometryFolderTreeItemViewModel _workingGeometryFolder;
    SectionsFolderTreeItemViewModel _sectionsFolder;
    ViewsFolderTreeItemViewModel _viewsFolder;
    ConstraintsFolderTreeItemViewModel _constraintsFolder;
    /// <summary>
    /// Second constraints folder, built with false instead of true; UpdateChildrenOverride adds it
    /// only for nested nodes (Parent not null) in the Pro version.
    /// </summary>
    ConstraintsFolderTreeItemViewModel _constraintsFolderInAssembly;
    public WeldsFolderTreeItemViewModel _weldsFolder;
    /// <summary>
    /// Document items registered through RememberObjectItem; the recursive handlers and visibility
    /// setters walk this list rather than Items.
    /// </summary>
    readonly List<DocumentTreeItemViewModel> _subdocumentItems;
    /// <summary>
    /// One object can be shown by several tree items, so each id maps to a list. A key is removed
    /// when its list becomes empty, which keeps ContainsKey meaning "some item still shows this
    /// object".
    /// </summary>
    readonly Dictionary<McObjectId, List<ObjectTreeItemViewModel>> _objectIdToItemsMap;
    /// <summary>
    /// Coordinate system items registered with this node, so WorkObjectsAreVisible can toggle them
    /// directly.
    /// </summary>
    readonly List<CoordSysObjectTreeItemViewModel> _workObjectItems;

    /// <summary>
    /// Lazily filled cache of this document's top-level block reference ids; null means it must be
    /// reread from the history on next access.
    /// </summary>
    List<McObjectId> _blockReferenceIds;

    #endregion

    #region Construction
    /// <summary>
    /// Initializes a new instance of the DocumentTreeItemViewModel class.
    /// </summary>
    /// <param name="documentOrBlockRefId">The object id of document or block reference of document.</param>
    public DocumentTreeItemViewModel(McObjectId documentOrBlockRefId) : base(documentOrBlockRefId)
    {
      // Folders exist before any UpdateChildrenOverride call, which adds them as children only
      // when the document history is available.
      _assemblySchemesFolder = new AssemblySchemesFolderTreeItemViewModel();
      _gcsFolder = new GcsFolderTreeItemViewModel();
      _sketchesFolder = new SketchesFolderTreeItemViewModel();
      _workingGeometryFolder = new WorkingGeometryFolderTreeItemViewModel();
      _sectionsFolder = new SectionsFolderTreeItemViewModel();
      _viewsFolder = new ViewsFolderTreeItemViewModel();
      _constraintsFolder = new ConstraintsFolderTreeItemViewModel(true);
      _constraintsFolderInAssembly = new ConstraintsFolderTreeItemViewModel(false);
      _weldsFolder = new WeldsFolderTreeItemViewModel();
      _subdocumentItems = new List<DocumentTreeItemViewModel>();
      _objectIdToItemsMap = new Dictionary<McObjectId, List<ObjectTreeItemViewModel>>();

      _workObjectItems = new List<CoordSysObjectTreeItemViewModel>();
      // A block reference node shows the block's document, so DocumentId comes from BlockDocument.
      // If the reference cannot be loaded, the block-reference flag stays false and _documentId
      // keeps its default value.
      if (IsObjectOfType<McBlockRef>())
      {
        McBlockRef blockRef = GetObjectOfType<McBlockRef>();
        if (blockRef != null)
        {
          _objectIsBlockRef = true;
          _objectIsXRef = blockRef.IsXRef;
          McDocument blockDoc = blockRef.BlockDocument;
          _documentId = (blockDoc != null) ? blockDoc.ID : McObjectId.Null;
        }
      }
      else
      {
        // For a document object the node id and the document id are the same.
        _documentId = ObjectId;
      }
    }

    #endregion
    #region Properties

    /// <summary>
    /// Gets the id of document.
    /// </summary>
    public McObjectId DocumentId => _documentId;

    /// <summary>
    /// Path of block reference ids from the outermost reference down to this node, collected by
    /// walking Parent while each node is a block reference. For reference B nested in reference A
    /// under the root document, B yields [A, B]; a root document node yields an empty path.
    /// Inserting at index 0 turns the upward walk into a root-first order.
    /// </summary>
    public McObjectComplexId ComplexId
    {
      get
      {
        List<McObjectId> ids = new List<McObjectId>();
        for (var item = this; item != null && item.ObjectIsBlockReference; item = item.Parent as DocumentTreeItemViewModel)
        {
          ids.Insert(0, item.ObjectId);
        }
        return new McObjectComplexId(ids, default(SubentType), 0);
      }
    }

    /// <summary>
    /// Gets or sets the type of content. 
    /// </summary>
    public DocumentContentType ContentType
    {
      get => _contentType;
      set => _contentType = value;
    }

    /// <summary>
    /// Transform of this node's own block reference, not combined with any parent's; identity when
    /// the node is not a block reference or the reference cannot be loaded.
    /// </summary>
    public Matrix3d Tfm
    {
      get
      {
        Matrix3d tfm = Matrix3d.Identity;
        McBlockRef blockRef = GetObjectOfType<McBlockRef>();
        if (blockRef != null)
        {
          tfm = blockRef.Tfm;
        }
        return tfm;
      }
    }

    /// <summary>
    /// Gets assembly schemes folder.
    /// </summary>
    public AssemblySchemesFolderTreeItemViewModel AssemblySchemesFolder => _assemblySchemesFolder;

    /// <summary>
    /// Gets working plane folder.
    /// </summary>
    public GcsFolderTreeItemViewModel GcsFolder => _gcsFolder;

    /// <summary>
    /// Gets sketches folder.
    /// </summary>
    public SketchesFolderTreeItemViewModel SketchesFolder => _sketchesFolder;

    /// <summary>
    /// Gets working geometry folder.
    /// </summary>
    public WorkingGeometryFolderTreeItemViewModel WorkingGeometryFolder => _workingGeometryFolder;

    /// <summary>
    /// Gets sections folder.
    /// </summary>
    public SectionsFolderTreeItemViewModel SectionsFolder => _sectionsFolder;

    public ViewsFolderTreeItemViewModel ViewsFolder => _viewsFolder;

    /// <summary>
    /// Gets constraints folder.
    /// </summary>
    public ConstraintsFolderTreeItemViewModel ConstraintsFolder => _constraintsFolder;

    public ConstraintsFolderTreeItemViewModel ConstraintsFolderInAssembly => _constraintsFolderInAssembly;

    /// <summary>
    /// Gets welds folder.
    /// </summary>
    public WeldsFolderTreeItemViewModel WeldsFolder => _weldsFolder;

    /// <summary>
    /// Every node of this class reports itself as a document item, whether it wraps a document or a
    /// block reference.
    /// </summary>
    public override bool IsDocumentItem
    {
      get
      {
        return true;
      }
    }

    public bool ObjectIsBlockReference => _objectIsBlockRef;

    public bool ObjectIsExternalReference => _objectIsXRef;

    public bool AssembliesAreVisible
    {
      get
      {
        return _assembliesAreVisible;
      }
      set
      {
        // The equality guard stops repeated notifications and recursion when a parent pushes a
        // value this node already has.
        if (_assembliesAreVisible != value)
        {
          _assembliesAreVisible = value;
          NotifyPropertyChanged("AssembliesAreVisible");
          // Only nested nodes whose content is an assembly are hidden by this filter; the root
          // node and other content types ignore it.
          if (this.Parent != null && ContentType == DocumentContentType.Assembly)
          {
            IsVisible = _assembliesAreVisible;
          }
          // Each subdocument applies the same rule and recurses in turn, so one assignment reaches
          // the whole subtree.
          foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
          {
            subdoc.AssembliesAreVisible = _assembliesAreVisible;
          }
        }
      }
    }

    public bool PartsAreVisible
    {
      get
      {
        return _partsAreVisible;
      }
      set
      {
        if (_partsAreVisible != value)
        {
          _partsAreVisible = value;
          NotifyPropertyChanged("PartsAreVisible");
          // Same pattern as AssembliesAreVisible, but only nested Part content reacts.
          if (this.Parent != null && ContentType == DocumentContentType.Part)
          {
            IsVisible = _partsAreVisible;
          }
          foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
          {
            subdoc.PartsAreVisible = _partsAreVisible;
          }
        }
      }
    }

    public bool StandardProductsAreVisible
    {
      get
      {
        return _standardProductsAreVisible;
      }
      set
      {
        if (_standardProductsAreVisible != value)
        {
          _standardProductsAreVisible = value;
          NotifyPropertyChanged("StandardProductsAreVisible");
          // Same pattern again; only nested Standard content reacts.
          if (this.Parent != null && ContentType == DocumentContentType.Standard)
          {
            IsVisible = _standardProductsAreVisible;
          }
          foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
          {
            subdoc.StandardProductsAreVisible = _standardProductsAreVisible;
          }
        }
      }
    }

    public bool ShowSketchesFolder
    {
      get => _bShowSketchesFolder;
      set
      {
        // Outside the Pro version the assignment is ignored and the value stays at its initial
        // setting.
        if (InternalTools.IsProVersion && _bShowSketchesFolder != value)
        {
          _bShowSketchesFolder = value;
          NotifyPropertyChanged("ShowSketchesFolder");
          // The folder stays in the tree; CanHaveItems decides whether it gets children, and
          // LoadChildren reloads them under the new setting.
          SketchesFolder.CanHaveItems = value;
          SketchesFolder.UpdateState();
          SketchesFolder.LoadChildren();
          foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
          {
            subdoc.ShowSketchesFolder = value;
          }
        }
      }
    }

    public bool ShowWorkingGeometryFolder
    {
      get => _bShowWorkingGeometryFolder;
      set
      {
        if (InternalTools.IsProVersion && _bShowWorkingGeometryFolder != value)
        {
          // The folder is rebuilt only when the combined visibility flips; for example, toggling
          // this switch while WorkObjectsAreVisible is false leaves the shown folder unchanged and
          // skips the rebuild.
          bool folderWasVisible = WorkingGeometryFolderIsVisible;
          _bShowWorkingGeometryFolder = value;
          NotifyPropertyChanged("ShowWorkingGeometryFolder");
          if (WorkingGeometryFolderIsVisible != folderWasVisible)
          {
            UpdateWorkingGeometryFolders();
          }
        }
      }
    }

    /// <summary>
    /// Effective visibility of the working geometry folder: Pro version, folder switch on, and work
    /// objects shown.
    /// </summary>
    public bool WorkingGeometryFolderIsVisible => InternalTools.IsProVersion && _bShowWorkingGeometryFolder && _workObjectsAreVisible;

    public bool WorkObjectsAreVisible
    {
      get
      {
        return _workObjectsAreVisible;
      }
      set
      {
        if (_workObjectsAreVisible != value)
        {
          // Same flip check as ShowWorkingGeometryFolder, because this flag is one of the three
          // inputs of WorkingGeometryFolderIsVisible.
          bool folderWasVisible = WorkingGeometryFolderIsVisible;
          _workObjectsAreVisible = value;
          NotifyPropertyChanged("WorkObjectsAreVisible");
          if (WorkingGeometryFolderIsVisible != folderWasVisible)
          {
            UpdateWorkingGeometryFolders();
          }
          // The GCS folder and each registered coordinate system item follow the flag directly, in
          // any version.
          GcsFolder.IsVisible = _workObjectsAreVisible;
          foreach (CoordSysObjectTreeItemViewModel item in WorkObjectItems)
          {
            item.IsVisible = _workObjectsAreVisible;
          }
          foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
          {
            subdoc.WorkObjectsAreVisible = _workObjectsAreVisible;
          }
        }
      }
    }

    protected List<DocumentTreeItemViewModel> SubdocumentItems => _subdocumentItems;

    Dictionary<McObjectId, List<ObjectTreeItemViewModel>> ObjectIdToItemsMap => _objectIdToItemsMap;

    List<CoordSysObjectTreeItemViewModel> WorkObjectItems => _workObjectItems;

    List<McObjectId> BlockReferenceIds
    {
      get
      {
        // Reads the history's root children, keeps only block references, and caches the result
        // until PrepareForChangesProcessing clears it. A missing history caches an empty list,
        // which stays until the next reset.
        if (_blockReferenceIds == null)
        {
          _blockReferenceIds = new List<McObjectId>();
          DocHistory history = GetDocumentHistory();
          if (history != null)
          {
            foreach (McObjectId objId in history.GetChildrenForItem(McObjectId.Null, true))
            {
              if (objId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
              {
                _blockReferenceIds.Add(objId);
              }
            }
          }
        }
        return _blockReferenceIds;
      }
    }

    #endregion
    #region Static Methods

    /// <summary>
    /// Factory mapping an object id to its tree item type. Returns null for a Null id, an
    /// unloadable history item, a feature without a host solid, and any non-feature type not
    /// listed. Branch order matters: the part check runs before the specific feature checks, so an
    /// extrude that is its own host solid becomes a part item when allowInterpretHistoryItemAsPart
    /// is true and an extrude item when it is false.
    /// </summary>
    public static TreeItemViewModel CreateItem(McObjectId objectId, bool allowInterpretHistoryItemAsPart)
    {
      if (objectId == McObjectId.Null)
      {
        return null;
      }
      TreeItemViewModel item = null;
      if (objectId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
      {
        item = new DocumentTreeItemViewModel(objectId);
      }
      else if (objectId.IdentifiesObjectOfTypeID(Mc3dConstraint.TypeID))
      {
        item = new ConstraintTreeItemViewModel(objectId);
      }
      else if (objectId.IdentifiesObjectOfTypeID(Weld3dTreeItemViewModel.KmWeld3dClassId))
      {
        item = new Weld3dTreeItemViewModel(objectId);
      }
      else if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
      {
        McObjectId hostSolidId = McObjectId.Null;
        HistoryItem historyItem = objectId.GetObjectOfType<HistoryItem>();
        if (historyItem != null)
        {
          hostSolidId = historyItem.HostSolidID;
        }
        else
        {
          return null;
        }

        // An array feature carrying block reference items is never shown as a part, even when
        // allowed.
        bool isPart = allowInterpretHistoryItemAsPart;
        if (isPart && historyItem is ArrayFeature)
        {
          isPart = !((ArrayFeature)historyItem).HasBlockReferenceItems;
        }
        if (objectId.IdentifiesObjectOfTypeID(FeatureEntity.TypeID))
        {
          // Features that do not belong to any solid get no item.
          if (hostSolidId.IsNull)
          {
            return null;
          }
          if (isPart && hostSolidId == objectId)
          {
            item = new PartTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(AssocMoveFeature.TypeID))
          {
            item = new AssocMoveFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(AssocRotateFeature.TypeID))
          {
            item = new AssocRotateFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(AssocScaleFeature.TypeID))
          {
            item = new AssocScaleFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(ArrayFeature.TypeID))
          {
            item = new ArrayFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(BooleanFeature.TypeID))
          {
            item = new BooleanFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(EdgeFeature.TypeID))
          {
            item = new EdgeFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(ExtrudeFeature.TypeID))
          {
            item = new ExtrudeFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(ExtrudeAlongPathFeature.TypeID))
          {
            // ExtrudeAlongPathFeature ids use the sweep item type.
            item = new SweepFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(LoftFeature.TypeID))
          {
            item = new LoftFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(RevolveFeature.TypeID))
          {
            item = new RevolveFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(ThreadFeature.TypeID))
          {
            item = new ThreadFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(HoleFeature.TypeID))
          {
            item = new HoleFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(ThicknessFeature.TypeID))
          {
            item = new ThicknessFeatureTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(ElementaryParamBody.TypeID))
          {
            item = new ElementaryParamBodyTreeItemViewModel(objectId);
          }
          else if (objectId.IdentifiesObjectOfTypeID(McCustom3dFeature.TypeID))
          {
            item = CreateCustom3dFeatureItem(objectId);
          }
          else
          {
            // Any remaining feature type still gets an item, whereas a non-feature history item
            // that matches no branch below leaves item null.
            item = new UnknownFeatureTreeItemViewModel(objectId);
          }
        }
        else if (isPart && hostSolidId == objectId)
        {
          item = new PartTreeItemViewModel(objectId);
        }
        else if (objectId.IdentifiesObjectOfTypeID(Mc3dSolid.TypeID))
        {
          // Native and alien solids share one item type.
          item = new SolidTreeItemViewModel(objectId);
        }
        else if (objectId.IdentifiesObjectOfTypeID(Mc3dAlienSolid.TypeID))
        {
          item = new SolidTreeItemViewModel(objectId);
        }
        else if (objectId.IdentifiesObjectOfTypeID(Section.TypeID))
        {
          item = new SectionTreeItemViewModel(objectId);
        }
        else if (objectId.IdentifiesObjectOfTypeID(DrawingView.TypeID))
        {
          item = new ViewTreeItemViewModel(objectId);
        }
        else if (objectId.IdentifiesObjectOfTypeID(CoordSysObject.TypeID))
        {
          item = new CoordSysObjectTreeItemViewModel(objectId);
        }
        else if (objectId.IdentifiesObjectOfTypeID(PlanarSketch.TypeID))
        {
          item = new PlanarSketchTreeItemViewModel(objectId);
        }
        else if (objectId.IdentifiesObjectOfTypeID(Mc3dSketch.TypeID))
        {
          item = new Sketch3dTreeItemViewModel(objectId);
        }
      }
      return item;
    }

    /// <summary>
    /// Custom features become sheet metal items when flagged and unknown feature items otherwise;
    /// null when the object cannot be loaded.
    /// </summary>
    public static TreeItemViewModel CreateCustom3dFeatureItem(McObjectId objectId)
    {
      McCustom3dFeature historyItem = objectId.GetObjectOfType<McCustom3dFeature>();
      if (historyItem == null)
      {
        return null;
      }
      TreeItemViewModel item = null;
      if (historyItem.IsSheetMetal)
      {
        item = new SheetMetalFeatureTreeItemViewModel(objectId);
      }
      else
      {
        String source = historyItem._SystemName;
        item = new UnknownFeatureTreeItemViewModel(objectId);
      }
      return item;
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Collapses all parts in document tree.
    /// </summary>
    public void CollapseParts()
    {
      // Registered subdocuments are handled first, then direct children; document items among the
      // children are collapsed as well as parts.
      foreach (var sub in SubdocumentItems)
      {
        sub.CollapseParts();
      }
      foreach (TreeItemViewModel item in Items)
      {
        if (item is PartTreeItemViewModel || item is DocumentTreeItemViewModel)
        {
          item.IsExpanded = false;
        }
      }
    }

    /// <summary>
    /// Expands all parts in document tree.
    /// </summary>
    public void ExpandParts()
    {
      // This node is opened so its expanded parts can be seen; each subdocument opens itself in
      // its own recursive call.
      if (!IsExpanded)
      {
        IsExpanded = true;
      }
      foreach (var sub in SubdocumentItems)
      {
        sub.ExpandParts();
      }
      foreach (TreeItemViewModel item in Items)
      {
        if (item is PartTreeItemViewModel)
        {
          item.IsExpanded = true;
        }
      }
    }

    /// <summary>
    /// Expands document tree to make all parts with errors visible.
    /// </summary>
    public int ExpandPartsWithErrorsOnly()
    {
      // Returns the number of items with a not-OK status found under this node and its
      // subdocuments, opening only branches that contain at least one; a subdocument reporting
      // zero is closed again.
      int count = 0;
      if (!IsExpanded)
      {
        IsExpanded = true;
      }
      foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
      {
        int subcount = subdoc.ExpandPartsWithErrorsOnly();
        if (subcount == 0)
        {
          subdoc.IsExpanded = false;
        }
        count += subcount;
      }
      // Declared as null first because a lambda cannot refer to its own variable inside its
      // initializer; the assignment below can then call funcExpand recursively for nested folders.
      Func<TreeItemViewModel, int> funcExpand = null;
      funcExpand = (TreeItemViewModel parentItem) =>
      {
        int localCount = 0;
        int count2 = 0;
        foreach (TreeItemViewModel item in parentItem.Items)
        {
          // A folder is opened before recursing and closed again when its subtree has no errors.
          if (item is FolderTreeItemViewModel)
          {
            if (!item.IsExpanded)
            {
              item.IsExpanded = true;
            }
            count2 = funcExpand(item);
            if (count2 == 0)
            {
              item.IsExpanded = false;
            }
            localCount += count2;
          }
          else if (item is ObjectTreeItemViewModel)
          {
            // Any non-OK object item counts itself, including nested document items, whose
            // contents were already counted by the subdocument loop above.
            if (((ObjectTreeItemViewModel)item).StatusIsNotOk)
            {
              localCount++;
            }
            // A part stays open only if one of its children or folders reports an error; its own
            // status is counted but does not keep it open. Example: a not-OK part whose children
            // are all OK adds 1 to the count and still ends collapsed.
            if (item is PartTreeItemViewModel)
            {
              if (!item.IsExpanded)
              {
                item.IsExpanded = true;
              }
              count2 = 0;
              foreach (TreeItemViewModel subitem in item.Items)
              {
                if (subitem is FolderTreeItemViewModel)
                {
                  if (!subitem.IsExpanded)
                  {
                    subitem.IsExpanded = true;
                  }
                  int folderCount = funcExpand(subitem);
                  if (folderCount == 0)
                  {
                    subitem.IsExpanded = false;
                  }
                  count2 += folderCount;
                }
                else
                {
                  // Non-folder children of a part are always closed; only their own status is
                  // counted.
                  if (subitem.IsExpanded)
                  {
                    subitem.IsExpanded = false;
                  }
                  if (subitem is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)subitem).StatusIsNotOk)
                  {
                    count2++;
                  }
                }
              }
              if (count2 == 0)
              {
                item.IsExpanded = false;
              }
              localCount += count2;
            }
          }
        }
        return localCount;
      };
      count += funcExpand(this);
      return count;
    }

    /// <summary>
    /// Expands document tree to make object with specified id visible.
    /// </summary>
    /// <param name="objectId">The object id.</param>
    public List<TreeItemViewModel> ExpandToObject(McObjectId objectId)
    {
      // Only history items are handled; a Null id, any other type or an unloadable item yields an
      // empty list. The returned list holds the items registered for the object after their
      // containers have been opened.
      List<TreeItemViewModel> items = new List<TreeItemViewModel>();
      if (objectId.IsNull)
      {
        return items;
      }
      if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
      {
        HistoryItem historyItem = objectId.GetObjectOfType<HistoryItem>();
        if (historyItem == null)
        {
          return items;
        }
        McObjectId hostSolidId = historyItem.HostSolidID;
        // Part items of the host solid are opened first, so items under them become reachable.
        foreach (ObjectTreeItemViewModel part in RecallObjectItems(hostSolidId))
        {
          if (part is PartTreeItemViewModel)
          {
            part.IsExpanded = true;
          }
        }
        if (historyItem is CoordSysObject)
        {
          // Only GCS coordinate systems live in the GCS folder; other ones are reached through
          // their part.
          if (((CoordSysObject)historyItem).IsGCSObject)
          {
            GcsFolder.IsExpanded = true;
          }
        }
        else if (historyItem is Section)
        {
          SectionsFolder.IsExpanded = true;
        }
        else if (historyItem is DrawingView)
        {
          ViewsFolder.IsExpanded = true;
        }
        else if (historyItem is PlanarSketch)
        {
          // For a planar sketch, the feature items built from each of its profiles are opened.
          foreach (McObjectId profileId in ((PlanarSketch)historyItem).GetProfiles())
          {
            SketchProfile profile = profileId.GetObjectOfType<SketchProfile>();
            if (profile != null)
            {
              foreach (ObjectTreeItemViewModel feature in RecallObjectItems(profile.Dependent3dFeatureID))
              {
                feature.IsExpanded = true;
              }
            }
          }
        }
        foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
        {
          items.Add(item);
        }
      }
      return items;
    }

    /// <summary>
    /// Gets all subdocuments in the specified document.
    /// </summary>
    public List<DocumentTreeItemViewModel> GetSubdocumentItems()
    {
      // Returns a copy, so the caller can iterate it while subdocuments are added or removed.
      return new List<DocumentTreeItemViewModel>(SubdocumentItems);
    }

    /// <summary>
    /// Gets the document.
    /// </summary>
    public McDocument GetDocument()
    {
      return McDocument.GetDocument(DocumentId);
    }

    /// <summary>
    /// Returns null and logs a warning when the document or its manager is missing.
    /// </summary>
    public override PeldeNorManager GetAnimationManager()
    {
      McDocument document = GetDocument();
      PeldeNorManager animationManager = document?.GetAnimationManager();
      if (animationManager == null)
      {
        McContext.DebugOutputMessage("Unable to get animation manager.", McContext.DebugMessageTypeEnum.Warning);
      }
      return animationManager;
    }

    /// <summary>
    /// Gets the 3d history of document.
    /// </summary>
    public override DocHistory GetDocumentHistory()
    {
      // Null when DocumentId does not resolve to a document.
      McDocument document = GetDocument();
      if (document == null)
      {
        return null;
      }
      return document.Get3dHistory();
    }

    /// <summary>
    /// Reflections are read only for external references; other nodes, including unloadable
    /// references, get an empty list.
    /// </summary>
    public List<McObjectId> GetStdPartReflectionIds()
    {
      McBlockRef blockRef = GetObjectOfType<McBlockRef>();
      if (blockRef != null && blockRef.IsXRef)
      {
        return blockRef.GetStdPartReflections(true);
      }
      return new List<McObjectId>();
    }

    /// <summary>
    /// Null id when there are no reflections.
    /// </summary>
    public McObjectId GetStdPartFirstReflectionId()
    {
      List<McObjectId> ids = GetStdPartReflectionIds();
      if (ids != null && ids.Count > 0)
      {
        return ids[0];
      }
      return McObjectId.Null;
    }

    /// <summary>
    /// Remembers the object item.
    /// </summary>
    /// <param name="item">The item to remember.</param>
    public void RememberObjectItem(ObjectTreeItemViewModel item)
    {
      // Null items are ignored. There is no duplicate check: registering the same item twice adds
      // it twice to its id list and to the side lists.
      if (item == null)
      {
        return;
      }
      List<ObjectTreeItemViewModel> items;
      if (ObjectIdToItemsMap.TryGetValue(item.ObjectId, out items))
      {
        items.Add(item);
      }
      else
      {
        items = new List<ObjectTreeItemViewModel>();
        items.Add(item);
        ObjectIdToItemsMap.Add(item.ObjectId, items);
      }

      // Coordinate system and document items are also tracked in separate lists for the visibility
      // setters and the recursive handlers.
      if (item is CoordSysObjectTreeItemViewModel)
      {
        WorkObjectItems.Add((CoordSysObjectTreeItemViewModel)item);
      }
      else if (item is DocumentTreeItemViewModel)
      {
        SubdocumentItems.Add((DocumentTreeItemViewModel)item);
      }
    }

    /// <summary>
    /// Forgets the object item.
    /// </summary>
    /// <param name="item">The item to forget.</param>
    public void ForgetObjectItem(ObjectTreeItemViewModel item)
    {
      if (item == null)
      {
        return;
      }

      List<ObjectTreeItemViewModel> items;
      // Removes one occurrence of the item; the id key is dropped once its list is empty, so
      // ContainsKey checks in OnObjectAppended and OnObjectErased reflect whether any item
      // remains.
      if (ObjectIdToItemsMap.TryGetValue(item.ObjectId, out items))
      {
        items.Remove(item);
        if (items.Count == 0)
        {
          ObjectIdToItemsMap.Remove(item.ObjectId);
        }
      }

      if (item is CoordSysObjectTreeItemViewModel)
      {
        WorkObjectItems.Remove((CoordSysObjectTreeItemViewModel)item);
      }
      else if (item is DocumentTreeItemViewModel)
      {
        SubdocumentItems.Remove((DocumentTreeItemViewModel)item);
      }
    }

    /// <summary>
    /// Recalls the object items by the specified object id.
    /// </summary>
    /// <param name="objectId">The object id.</param>
    public List<ObjectTreeItemViewModel> RecallObjectItems(McObjectId objectId)
    {
      // Returns a new list on every call, so callers can add or remove tree items while iterating
      // without the list they hold changing; an unknown id yields an empty list.
      List<ObjectTreeItemViewModel> items;
      if (ObjectIdToItemsMap.TryGetValue(objectId, out items))
      {
        return new List<ObjectTreeItemViewModel>(items);
      }
      return new List<ObjectTreeItemViewModel>();
    }

    /// <summary>
    /// Keeps only items of type ItemT, in registration order.
    /// </summary>
    public List<ItemT> RecallObjectItems<ItemT>(McObjectId objectId)
        where ItemT : ObjectTreeItemViewModel
    {
      List<ItemT> items = new List<ItemT>();
      foreach (var item in RecallObjectItems(objectId))
      {
        if (item is ItemT)
        {
          items.Add((ItemT)item);
        }
      }
      return items;
    }

    /// <summary>
    /// Hack for updating of block names in block regerences in document to specified renamedItem.
    /// </summary>
    /// <param name="renamedItem">The renamed item of representative document.</param>
    public void ReloadBlockReferencesNames(DocumentTreeItemViewModel renamedItem)
    {
      // Walks subdocuments recursively; a subdocument showing the renamed document gets its block
      // name reassigned and is not searched further, while the others recurse.
      if (renamedItem == null)
      {
        return;
      }
      McObjectId renamedDocId = renamedItem.DocumentId;
      foreach (DocumentTreeItemViewModel blockRefItem in GetSubdocumentItems())
      {
        if (blockRefItem.DocumentId == renamedDocId)
        {
          McBlockRef blockRef = blockRefItem.GetObjectOfType<McBlockRef>();
          if (blockRef != null)
          {
            // TryModify is called on the reference before its BlockName is assigned.
            blockRef.TryModify();
            blockRef.BlockName = "$reload";
          }
        }
        else
        {
          blockRefItem.ReloadBlockReferencesNames(renamedItem);
        }
      }
    }

    /// <summary>
    /// Prepares the document tree item for processing changes in document content.
    /// </summary>
    public void PrepareForChangesProcessing()
    {
      // Clears the cached block reference ids here and in every subdocument, so the next
      // OnObjectAppended reads fresh ids from the history.
      _blockReferenceIds = null; // For reloading history items.
      foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
      {
        subdoc.PrepareForChangesProcessing();
      }
    }

    /// <summary>
    /// Processes addition of document object. Call this method for all document items.
    /// </summary>
    /// <param name="appendedObjectId">The appended object id.</param>
    public void OnObjectAppended(McObjectId appendedObjectId)
    {
      // Only history items, constraints and block references are processed; every other id returns
      // immediately.
      if (!appendedObjectId.IdentifiesObjectOfType<HistoryItem>() &&
          !appendedObjectId.IdentifiesObjectOfType<Mc3dConstraint>() &&
          !appendedObjectId.IdentifiesObjectOfType<McBlockRef>())
      {
        return;
      }

      // An object from another document can only concern a subdocument. This node first makes sure
      // each of its top-level block references has an item, then forwards the id to every
      // subdocument, which repeats the document check against its own id.
      if (appendedObjectId.IdHostDoc != this.DocumentId)
      {
        foreach (McObjectId blockRefId in BlockReferenceIds)
        {
          // ContainsKey prevents a second item for a block reference that already has one
          // registered.
          if (!_objectIdToItemsMap.ContainsKey(blockRefId))
          {
            base.AddObjectOverride(blockRefId);
          }
        }
        foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
        {
          subdoc.OnObjectAppended(appendedObjectId);
        }
      }
      else if (appendedObjectId.IdentifiesObjectOfType<FeatureEntity>())
      {
        // Objects of this node's own document go to exactly one handler by type, and the first
        // matching branch wins; they are not forwarded to subdocuments.
        OnFeatureAppended(appendedObjectId.GetObjectOfType<FeatureEntity>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<CoordSysObject>())
      {
        OnCoordSysObjectAppended(appendedObjectId.GetObjectOfType<CoordSysObject>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<PlanarSketch>())
      {
        OnPlanarSketchAppended(appendedObjectId.GetObjectOfType<PlanarSketch>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<SketchProfile>())
      {
        // A new profile or projection entity changes its sketch, so the parent or host sketch is
        // refreshed instead of creating an item.
        SketchProfile sketchProfile = appendedObjectId.GetObjectOfType<SketchProfile>();
        if (sketchProfile != null)
        {
          OnPlanarSketchChanged(sketchProfile.ParentSketch);
        }
      }
      else if (appendedObjectId.IdentifiesObjectOfType<ProjectionSketchEnt>())
      {
        ProjectionSketchEnt projectionEnt = appendedObjectId.GetObjectOfType<ProjectionSketchEnt>();
        if (projectionEnt != null)
        {
          OnPlanarSketchChanged(projectionEnt.HostSketch);
        }
      }
      else if (appendedObjectId.IdentifiesObjectOfType<Mc3dConstraint>())
      {
        On3dConstraintAppended(appendedObjectId.GetObjectOfType<Mc3dConstraint>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<Section>())
      {
        OnSectionAppended(appendedObjectId.GetObjectOfType<Section>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<DrawingView>())
      {
        OnViewAppended(appendedObjectId.GetObjectOfType<DrawingView>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<Mc3dSolid>())
      {
        OnSolidAppended(appendedObjectId.GetObjectOfType<Mc3dSolid>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<McBlockRef>())
      {
        OnBlockReferenceAppended(appendedObjectId.GetObjectOfType<McBlockRef>());
      }
      else if (appendedObjectId.IdentifiesObjectOfType<Mc3dSketch>())
      {
        On3dSketchAppended(appendedObjectId.GetObjectOfType<Mc3dSketch>());
      }
    }

    /// <summary>
    /// Processes modification of document object. Call this method for all document items.
    /// </summary>
    /// <param name="changedObjectId">The changed object id.</param>
    public void OnObjectChanged(McObjectId changedObjectId)
    {
      // Uses the same type filter as OnObjectAppended, but subdocuments are always told first,
      // before this node checks whether the id is its own.
      bool isFeatureConstraint = changedObjectId.IdentifiesObjectOfType<Mc3dConstraint>();
      if (!isFeatureConstraint && !changedObjectId.IdentifiesObjectOfType<HistoryItem>() && !changedObjectId.IdentifiesObjectOfType<McBlockRef>())
      {
        return;
      }
      foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
      {
        subdoc.OnObjectChanged(changedObjectId);
      }

      // Constraint ids skip the document check, so every node along the chain handles a changed
      // constraint.
      if (!isFeatureConstraint && changedObjectId.IdHostDoc != this.DocumentId)
      {
        return;
      }
      if (changedObjectId.IdentifiesObjectOfType<CoordSysObject>())
      {
        CoordSysObject coordSysObject = changedObjectId.GetObjectOfType<CoordSysObject>();
        OnCoordSysObjectChanged(coordSysObject);
      }
      else if (changedObjectId.IdentifiesObjectOfType<PlanarSketch>())
      {
        PlanarSketch planarSketch = changedObjectId.GetObjectOfType<PlanarSketch>();
        OnPlanarSketchChanged(planarSketch);
      }
      else if (changedObjectId.IdentifiesObjectOfType<SketchProfile>())
      {
        SketchProfile sketchProfile = changedObjectId.GetObjectOfType<SketchProfile>();
        if (sketchProfile != null)
        {
          OnPlanarSketchChanged(sketchProfile.ParentSketch);
        }
      }
      else if (changedObjectId.IdentifiesObjectOfType<ProjectionSketchEnt>())
      {
        ProjectionSketchEnt projectionEnt = changedObjectId.GetObjectOfType<ProjectionSketchEnt>();
        if (projectionEnt != null)
        {
          OnPlanarSketchChanged(projectionEnt.HostSketch);
        }
      }
      else if (changedObjectId.IdentifiesObjectOfType<Mc3dSolid>())
      {
        Mc3dSolid solid = changedObjectId.GetObjectOfType<Mc3dSolid>();
        OnSolidChanged(solid);
      }
      else if (changedObjectId.IdentifiesObjectOfType<McBlockRef>())
      {
        McBlockRef blockRef = changedObjectId.GetObjectOfType<McBlockRef>();
        OnBlockReferenceChanged(blockRef);
      }
      else
      {
        // Anything else, constraints included, just refreshes the state of its registered items.
        OnObjectChangedCommon(changedObjectId);
      }
    }

    /// <summary>
    /// Processes erasing (deletion) of document object. Call this method for all document items.
    /// </summary>
    /// <param name="erasedObjectId">The erased object id.</param>
    public void OnObjectErased(McObjectId erasedObjectId)
    {
      // Subdocuments process the erase first; those whose block reference no longer has 3D content
      // are collected and removed after the loop, so the list being enumerated is not changed
      // during iteration.
      List<DocumentTreeItemViewModel> subdocumentItemsForRemoving = new List<DocumentTreeItemViewModel>();
      foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
      {
        subdoc.OnObjectErased(erasedObjectId);
        McBlockRef blockRef = subdoc.GetObjectOfType<McBlockRef>();
        if (blockRef != null && blockRef.Has3d(false) == false)
        {
          subdocumentItemsForRemoving.Add(subdoc);
        }
      }
      foreach (DocumentTreeItemViewModel itemForRemoving in subdocumentItemsForRemoving)
      {
        this.Remove(itemForRemoving);
      }

      // Nothing else to do when no registered item shows the erased object.
      if (!ObjectIdToItemsMap.ContainsKey(erasedObjectId))
      {
        return;
      }
      foreach (ObjectTreeItemViewModel item in RecallObjectItems(erasedObjectId))
      {
        // When a part item goes away, its coordinate systems and planar sketches must be placed
        // again. Their append handlers are queued on the current dispatcher, so they run later,
        // after the part item has been removed below, and place each object according to its host
        // solid at that time.
        if (item is PartTreeItemViewModel && item.CanHaveItems)
        {
          foreach (IItemViewModel childItem in item.Items)
          {
            if (childItem is CoordSysObjectTreeItemViewModel)
            {
              CoordSysObject coordSysObject = ((ObjectTreeItemViewModel)childItem).GetObjectOfType<CoordSysObject>();
              if (coordSysObject != null)
              {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action<CoordSysObject>(OnCoordSysObjectAppended), coordSysObject);
              }
              continue;
            }
            if (childItem is PlanarSketchTreeItemViewModel)
            {
              PlanarSketch planarSketch = ((ObjectTreeItemViewModel)childItem).GetObjectOfType<PlanarSketch>();
              if (planarSketch != null)
              {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action<PlanarSketch>(OnPlanarSketchAppended), planarSketch);
              }
              continue;
            }
          }
        }
        if (item.Parent != null)
        {
          // The parent removes the item by object id.
          item.Parent.RemoveObject(erasedObjectId);
        }
      }
    }

    public virtual void OnSelectionChanged(McObjectId[] objectIds)
    {
      // Null or empty input does nothing, and this method only selects, never clears a selection.
      if (objectIds == null || objectIds.Length == 0)
      {
        return;
      }
      foreach (McObjectId objectId in objectIds)
      {
        bool isSolid = objectId.IdentifiesObjectOfType<Mc3dSolid>();
        bool isPlanarSketch = objectId.IdentifiesObjectOfType<PlanarSketch>();
        foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
        {
          if (item.IsPresented)
          {
            // A solid selects only its first presented part item; a planar sketch only its first
            // presented item that is at assembly level or sits directly under one; any other
            // object selects all its presented items.
            if (isSolid)
            {
              if (!(item is PartTreeItemViewModel))
              {
                continue;
              }
              item.SetIsSelected(true);
              break;
            }
            else if (isPlanarSketch)
            {
              if (!(item.IsAtAssemblyLevel || item.Parent.IsAtAssemblyLevel))
              {
                continue;
              }
              item.SetIsSelected(true);
              break;
            }
            else
            {
              item.SetIsSelected(true);
            }
          }
        }
      }
      // Subdocuments apply the same rules to the same ids.
      foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
      {
        subdoc.OnSelectionChanged(objectIds);
      }
    }


    #endregion
    #region Protected methods

    /// <summary>
    /// Extra commands are appended only for read-only nodes, each when it reports that it supports
    /// this item, in the listed order; a null base list is replaced by a new one first.
    /// </summary>
    protected override List<ICommand> CreateContextCommandsOverride()
    {
      var commandMenu = base.CreateContextCommandsOverride();

      if (this.IsReadOnly)
      {
        if (commandMenu == null)
        {
          commandMenu = new List<ICommand>();
        }

        if (OpenExternalReferenceCommand.Instance.SupportedByItem(this))
        {
          commandMenu.Add(OpenExternalReferenceCommand.Instance);
        }
        if (OpenInEditorCommand.Instance.SupportedByItem(this))
        {
          commandMenu.Add(OpenInEditorCommand.Instance);
        }
        if (EditInPlaceCommand.Instance.SupportedByItem(this))
        {
          commandMenu.Add(EditInPlaceCommand.Instance);
        }
        if (SaveToFileCommand.Instance.SupportedByItem(this))
        {
          commandMenu.Add(SaveToFileCommand.Instance);
        }
        if (EditAssemblyPropertiesCommand.Instance.SupportedByItem(this))
        {
          commandMenu.Add(EditAssemblyPropertiesCommand.Instance);
        }
        if (EditPartPropertiesCommand.Instance.SupportedByItem(this))
        {
          commandMenu.Add(EditPartPropertiesCommand.Instance);
        }
        if (EditStandardPropertiesCommand.Instance.SupportedByItem(this))
        {
          commandMenu.Add(EditStandardPropertiesCommand.Instance);
        }
      }
      return commandMenu;
    }

    /// <summary>
    /// Rebuilds this node's direct children; does nothing when the node is not in a TreeViewModel.
    /// </summary>
    protected override void UpdateChildrenOverride()
    {
      TreeViewModel tree = Tree as TreeViewModel;
      if (tree == null)
      {
        return;
      }
      // Copies the current children into a pool before RemoveAllChildren, so items for objects
      // still in the history are reused rather than recreated; anything left in the pool
      // afterwards is dropped. The fixed folders are taken out of the pool because they are
      // re-added separately.
      List<IItemViewModel> currentChildren = Items.ToList<IItemViewModel>();
      currentChildren.Remove(AssemblySchemesFolder);
      currentChildren.Remove(GcsFolder);
      if (InternalTools.IsProVersion)
      {
        currentChildren.Remove(SketchesFolder);
        currentChildren.Remove(WorkingGeometryFolder);
      }
      currentChildren.Remove(SectionsFolder);
      currentChildren.Remove(ViewsFolder);
      if (InternalTools.IsProVersion)
      {
        currentChildren.Remove(ConstraintsFolder);
        if (this.Parent != null)
        {
          currentChildren.Remove(ConstraintsFolderInAssembly);
        }
      }
      currentChildren.Remove(WeldsFolder);

      RemoveAllChildren();

      // With no history only the non-Pro constraint pass at the end can add children.
      DocHistory history = GetDocumentHistory();
      if (history != null)
      {
        if (Add(AssemblySchemesFolder))
        {
          AssemblySchemesFolder.UpdateState();
          AssemblySchemesFolder.LoadChildren();
        }
        if (Add(GcsFolder))
        {
          GcsFolder.UpdateState();
          GcsFolder.LoadChildren();
        }
        if (InternalTools.IsProVersion)
        {
          if (Add(SketchesFolder))
          {
            // The folder is added either way; the switch only decides whether it gets items.
            SketchesFolder.CanHaveItems = this.ShowSketchesFolder;
            SketchesFolder.UpdateState();
            SketchesFolder.LoadChildren();
          }
          if (Add(WorkingGeometryFolder))
          {
            WorkingGeometryFolder.CanHaveItems = this.WorkingGeometryFolderIsVisible;
            WorkingGeometryFolder.UpdateState();
            WorkingGeometryFolder.LoadChildren();
          }
        }
        if (Add(SectionsFolder))
        {
          SectionsFolder.UpdateState();
          SectionsFolder.LoadChildren();
        }
        if (Add(ViewsFolder))
        {
          ViewsFolder.UpdateState();
          ViewsFolder.LoadChildren();
        }
        if (InternalTools.IsProVersion)
        {
          if (Add(ConstraintsFolder))
          {
            ConstraintsFolder.UpdateState();
            ConstraintsFolder.LoadChildren();
          }
          if (this.Parent != null && Add(ConstraintsFolderInAssembly))
          {
            ConstraintsFolderInAssembly.UpdateState();
            ConstraintsFolderInAssembly.LoadChildren();
          }
        }
        if (Add(WeldsFolder))
        {
          WeldsFolder.UpdateState();
          WeldsFolder.LoadChildren();
        }
        // Root children of the history, minus GCS elements and sections, which appear in their own
        // folders.
        List<McObjectId> availableObjectsIds = history.GetChildrenForItem(McObjectId.Null, true);
        List<McObjectId> ids = history.GetExistingGCSElementsIDs();
        foreach (McObjectId id in ids)
        {
          availableObjectsIds.Remove(id);
        }
        List<McObjectId> viewIds = history.GetSections();
        foreach (McObjectId id in viewIds)
        {
          availableObjectsIds.Remove(id);
        }
        foreach (McObjectId objectId in availableObjectsIds)
        {
          bool needView = true;
          // Drawing views never appear at this level, block references owned by a 3D pattern
          // appear only in debug mode, and local cut sketches are hidden.
          if (objectId.IdentifiesObjectOfTypeID(DrawingView.TypeID))
          {
            needView = false;
          }
          else if (objectId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
          {
            McBlockRef blockRef = objectId.GetObjectOfType<McBlockRef>();
            if (blockRef != null)
            {
              needView = blockRef.Host3dPatternID.IsNull || tree.IsInDebugMode;
            }
          }
          else if (objectId.IdentifiesObjectOfTypeID(PlanarSketch.TypeID))
          {
            PlanarSketch sketch = objectId.GetObjectOfType<PlanarSketch>();
            if (sketch != null)
            {
              needView = !sketch.IsLocalCutSketch;
            }
          }

          if (needView)
          {
            ObjectTreeItemViewModel removedItem = null;
            // The first pooled item with the same ObjectId is reused and taken out of the pool, so
            // it cannot be matched twice.
            foreach (TreeItemViewModel item in currentChildren)
            {
              if (item is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)item).ObjectId == objectId)
              {
                removedItem = (ObjectTreeItemViewModel)item;
                break;
              }
            }
            if (removedItem != null)
            {
              currentChildren.Remove(removedItem);
              if (Add(removedItem))
              {
                removedItem.UpdateState();
              }
            }
            else
            {
              // New items are created with part interpretation allowed, so self-hosted solids
              // appear as parts at document level.
              TreeItemViewModel newItem = DocumentTreeItemViewModel.CreateItem(objectId, true);
              if (newItem != null && Add(newItem))
              {
                newItem.UpdateState();
              }
            }
          }
        }
      }

      // Outside the Pro version there are no constraint folders, so constraints attached to this
      // block reference that name this node's object appear as direct children.
      if (!InternalTools.IsProVersion)
      {
        McBlockRef blockRef = GetObjectOfType<McBlockRef>();
        if (blockRef != null)
        {
          McObjectId objectId = ObjectId;
          foreach (Mc3dConstraint constraint in blockRef.GetAttached3dConstraints())
          {
            if (constraint.FirstObjectId == objectId ||
                constraint.SecondObjectId == objectId ||
                constraint.ThirdObjectId == objectId)
            {
              ConstraintTreeItemViewModel newItem = new ConstraintTreeItemViewModel(constraint.ID);
              if (Add(newItem))
              {
                newItem.UpdateState();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Refreshes name, icon, content type and filter visibility. For block references the document
    /// id and external reference flag are re-read first; an unloadable reference leaves everything
    /// after the base update unchanged.
    /// </summary>
    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();
      bool objectIsBlockRef = ObjectIsBlockReference;
      McDocument document = null;
      if (objectIsBlockRef)
      {
        McBlockRef blockRef = GetObjectOfType<McBlockRef>();
        if (blockRef == null)
        {
          return;
        }
        _documentId = (blockRef.BlockDocument != null) ? blockRef.BlockDocument.ID : McObjectId.Null;
        _objectIsXRef = blockRef.IsXRef;
        // The display name is the block name after its last '|', with everything up to and
        // including a "$number$" pair dropped. Example: "lib|$12$Bolt" becomes "$12$Bolt", "12"
        // parses, giving "Bolt"; "A$x$B" stays as it is because "x" is not a number.
        string blockName = (blockRef != null) ? blockRef.BlockName : "-";
        int iDef = blockName.LastIndexOf('|');
        if (iDef >= 0)
        {
          blockName = blockName.Substring(iDef + 1);
        }
        int iDollar = blockName.IndexOf('$');
        if (iDollar >= 0)
        {
          int iDollar2 = blockName.IndexOf('$', iDollar + 1);
          int prefixNumber;
          if (iDollar2 >= 0 && Int32.TryParse(blockName.Substring(iDollar + 1, iDollar2 - iDollar - 1), out prefixNumber))
          {
            blockName = blockName.Substring(iDollar2 + 1);
          }
        }

        Name = blockName;

        // Direct part and document children refresh their in-assembly constraint folders along
        // with this node.
        foreach (TreeItemViewModel item in Items)
        {
          if (item is PartTreeItemViewModel)
          {
            ((PartTreeItemViewModel)item).ConstraintsFolderInAssembly.UpdateState();
          }
          else if (item is DocumentTreeItemViewModel)
          {
            ((DocumentTreeItemViewModel)item).ConstraintsFolderInAssembly.UpdateState();
          }
        }

        ObjectIsFixed = blockRef.IsFixed;

        // Catalog icons are set here; otherwise ImageIndex is reset to None so the content-type
        // switch below can choose one.
        if (blockRef.IsStdXrefOutOfCatalog())
        {
          this.ImageIndex = GUI.Mc3dHistory.ImageIndex.TI_XrefOutOfCatalog;
        }
        else if (blockRef.IsStdXrefFromCatalog())
        {
          this.ImageIndex = GUI.Mc3dHistory.ImageIndex.TI_XrefFromCatalog;
        }
        else
        {
          this.ImageIndex = GUI.Mc3dHistory.ImageIndex.None;
        }
        document = blockRef.BlockDocument;
      }
      else
      {
        document = GetDocument();
      }

      // An unresolved document counts as Unk and falls to Simple. Each default icon is applied
      // only while ImageIndex is below zero, so a catalog icon set above is kept; root nodes (no
      // Parent) are never hidden by the filters.
      switch (document != null ? document.Type3dOfDoc : McDocument.Doc3dType.Unk)
      {
        case McDocument.Doc3dType.Std:
          ContentType = DocumentContentType.Standard;
          if (this.ImageIndex < 0)
          {
            this.ImageIndex = (this.ObjectIsExternalReference) ? GUI.Mc3dHistory.ImageIndex.ST_XrefPart : GUI.Mc3dHistory.ImageIndex.ST_Part;
          }
          if (this.Parent != null)
          {
            this.IsVisible = this.StandardProductsAreVisible;
          }
          break;
        case McDocument.Doc3dType.Part:
          ContentType = DocumentContentType.Part;
          if (this.ImageIndex < 0)
          {
            this.ImageIndex = (this.ObjectIsExternalReference) ? GUI.Mc3dHistory.ImageIndex.ST_XrefPart : GUI.Mc3dHistory.ImageIndex.ST_Part;
          }
          if (this.Parent != null)
          {
            this.IsVisible = this.PartsAreVisible;
          }
          break;
        case McDocument.Doc3dType.Asm:
          ContentType = DocumentContentType.Assembly;
          if (this.ImageIndex < 0)
          {
            this.ImageIndex = (this.ObjectIsExternalReference) ? GUI.Mc3dHistory.ImageIndex.ST_XrefAssembly : GUI.Mc3dHistory.ImageIndex.ST_Assembly;
          }
          if (this.Parent != null)
          {
            this.IsVisible = this.AssembliesAreVisible;
          }
          break;
        // Simple content is always visible, even when nested, and a plain document node gets no
        // icon.
        default:
          ContentType = DocumentContentType.Simple;
          if (objectIsBlockRef)
          {
            if (this.ImageIndex < 0)
            {
              this.ImageIndex = (this.ObjectIsExternalReference) ? GUI.Mc3dHistory.ImageIndex.ST_BlockRef : GUI.Mc3dHistory.ImageIndex.ST_StandardBlock;
            }
          }
          else
          {
            this.ImageIndex = GUI.Mc3dHistory.ImageIndex.None;
          }

          this.IsVisible = true;
          break;
      }
    }

    /// <summary>
    /// A node joining a new owner takes over its filter flags; each setter then pushes them on to
    /// this node's own subdocuments.
    /// </summary>
    protected override void OnOwnerChanging(DocumentTreeItemViewModel newOwner)
    {
      base.OnOwnerChanging(newOwner);
      if (newOwner != null)
      {
        this.AssembliesAreVisible = newOwner.AssembliesAreVisible;
        this.PartsAreVisible = newOwner.PartsAreVisible;
        this.StandardProductsAreVisible = newOwner.StandardProductsAreVisible;
        this.WorkObjectsAreVisible = newOwner.WorkObjectsAreVisible;
      }
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Applies the effective visibility to this node's folder, then pushes the folder switch to
    /// subdocuments, whose setters rebuild their own folders only if their effective visibility
    /// changes.
    /// </summary>
    private void UpdateWorkingGeometryFolders()
    {
      WorkingGeometryFolder.CanHaveItems = this.WorkingGeometryFolderIsVisible;
      WorkingGeometryFolder.UpdateState();
      WorkingGeometryFolder.LoadChildren();
      bool showWorkingGeometryFolder = this.ShowWorkingGeometryFolder;
      foreach (DocumentTreeItemViewModel subdoc in SubdocumentItems)
      {
        subdoc.ShowWorkingGeometryFolder = showWorkingGeometryFolder;
      }
    }

    /// <summary>
    /// Generic change handling: refresh each registered item's state without moving it.
    /// </summary>
    private void OnObjectChangedCommon(McObjectId changedObjectId)
    {
      foreach (ObjectTreeItemViewModel item in RecallObjectItems(changedObjectId))
      {
        item.UpdateState();
      }
    }

    /// <summary>
    /// References owned by a boolean feature or a 3D pattern get no item; others are added as
    /// direct children. Unlike UpdateChildrenOverride, debug mode does not bring pattern references
    /// in here.
    /// </summary>
    private void OnBlockReferenceAppended(McBlockRef blockRef)
    {
      if (blockRef == null)
      {
        return;
      }
      if (!blockRef.HostBooleanFeatureID.IsNull)
      {
        return;
      }
      if (!blockRef.Host3dPatternID.IsNull)
      {
        return;
      }
      AddObject(blockRef.ID);
    }

    private void OnBlockReferenceChanged(McBlockRef blockRef)
    {
      if (blockRef == null)
      {
        return;
      }
      // Without a TreeViewModel nothing happens, since debug mode is read from it.
      TreeViewModel tree = Tree as TreeViewModel;
      if (tree == null)
      {
        return;
      }

      DocumentTreeItemViewModel item = null;
      // Only a subdocument item at assembly level counts as this reference's item.
      foreach (DocumentTreeItemViewModel subitem in this.SubdocumentItems)
      {
        if (subitem.ObjectId == blockRef.ID && subitem.IsAtAssemblyLevel)
        {
          item = subitem;
          break;
        }
      }

      // A reference now owned by a boolean feature, or by a pattern outside debug mode, loses its
      // item; otherwise the item is refreshed, or added when none exists yet.
      if (!blockRef.HostBooleanFeatureID.IsNull || (!blockRef.Host3dPatternID.IsNull && !tree.IsInDebugMode))
      {
        Remove(item);
        return;
      }

      if (item != null)
      {
        item.UpdateState();
      }
      else
      {
        AddObject(blockRef.ID);
      }
    }

    private void On3dConstraintAppended(Mc3dConstraint constraint)
    {
      if (constraint == null)
      {
        return;
      }
      // Array constraints get no handling here; up to three referenced objects are examined.
      if (constraint.IsArrayConstraint)
      {
        return;
      }
      McObjectId[] objectIds = new McObjectId[]
      {
        constraint.FirstObjectId,
        constraint.SecondObjectId,
        constraint.ThirdObjectId
      };
      if (InternalTools.IsProVersion)
      {
        // Pro version: affected constraint folders are collected in a set so each is refreshed
        // once. Example: a constraint between two parts of one document adds both parts'
        // in-assembly folders, but that document's ConstraintsFolder only once.
        HashSet<ConstraintsFolderTreeItemViewModel> constraintsFolders = new HashSet<ConstraintsFolderTreeItemViewModel>();
        foreach (McObjectId objectId in objectIds)
        {
          foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
          {
            if (item is PartTreeItemViewModel)
            {
              constraintsFolders.Add(((PartTreeItemViewModel)item).ConstraintsFolderInAssembly);
            }
            else if (item is DocumentTreeItemViewModel)
            {
              constraintsFolders.Add(((DocumentTreeItemViewModel)item).ConstraintsFolder);
              constraintsFolders.Add(((DocumentTreeItemViewModel)item).ConstraintsFolderInAssembly);
            }
            else
            {
              // Items without constraint folders are refreshed directly.
              item.UpdateState();
              item.UpdateChildren();
            }
            TreeItemViewModel parentItem = item.Parent;
            if (parentItem is DocumentTreeItemViewModel)
            {
              constraintsFolders.Add(((DocumentTreeItemViewModel)parentItem).ConstraintsFolder);
            }
          }
        }
        foreach (ConstraintsFolderTreeItemViewModel folder in constraintsFolders)
        {
          folder.UpdateChildren();
        }
      }
      else
      {
        // Non-Pro: the constraint item is added under each item of every referenced object,
        // matching what UpdateChildrenOverride builds there.
        foreach (McObjectId objectId in objectIds)
        {
          foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
          {
            item.AddObject(constraint.ID);
          }
        }
      }
    }

    /// <summary>
    /// GCS objects go to the GCS folder; others go under this node when they have no host solid, or
    /// under every item of their host solid.
    /// </summary>
    private void OnCoordSysObjectAppended(CoordSysObject coordSysObject)
    {
      if (coordSysObject == null)
      {
        return;
      }
      if (coordSysObject.IsGCSObject)
      {
        GcsFolder.AddObject(coordSysObject.ID);
      }
      else if (coordSysObject.HostSolidID.IsNull)
      {
        AddObject(coordSysObject.ID);
      }
      else
      {
        foreach (ObjectTreeItemViewModel item in RecallObjectItems(coordSysObject.HostSolidID))
        {
          item.AddObject(coordSysObject.ID);
        }
      }
      // Non-GCS objects are also added to the working geometry folder while its switch is on.
      if (!coordSysObject.IsGCSObject && this.ShowWorkingGeometryFolder)
      {
        WorkingGeometryFolder.AddObject(coordSysObject.ID);
      }
    }

    private void OnCoordSysObjectChanged(CoordSysObject coordSysObject)
    {
      if (coordSysObject == null)
      {
        return;
      }
      // GCS objects are only refreshed.
      if (coordSysObject.IsGCSObject)
      {
        OnObjectChangedCommon(coordSysObject.ID);
      }
      else
      {
        // The object is moved when no item exists, when an item sits directly under a document
        // while the object now has a host solid, or when an item sits under a part with a
        // different id than the host.
        bool needRecreate = false;
        List<ObjectTreeItemViewModel> items = RecallObjectItems(coordSysObject.ID);
        if (items.Count == 0)
        {
          needRecreate = true;
        }
        foreach (ObjectTreeItemViewModel item in items)
        {
          TreeItemViewModel parentItem = item.Parent;
          if (parentItem != null)
          {
            if (parentItem is DocumentTreeItemViewModel)
            {
              if (coordSysObject.HostSolidID.IsNull)
              {
                continue;
              }
              needRecreate = true;
              break;
            }
            else if (parentItem is PartTreeItemViewModel)
            {
              ObjectTreeItemViewModel hostItem = parentItem as ObjectTreeItemViewModel;
              if (hostItem != null && hostItem.ObjectId != coordSysObject.HostSolidID)
              {
                needRecreate = true;
                break;
              }
            }
          }
        }
        if (needRecreate)
        {
          // Moving removes every item, then re-adds the object at this node or under each item of
          // its host solid; otherwise the items are only refreshed.
          foreach (ObjectTreeItemViewModel item in items)
          {
            if (item.Parent != null)
            {
              item.Parent.Remove(item);
            }
          }
          if (coordSysObject.HostSolidID.IsNull)
          {
            AddObject(coordSysObject.ID);
          }
          else
          {
            foreach (ObjectTreeItemViewModel item in RecallObjectItems(coordSysObject.HostSolidID))
            {
              item.AddObject(coordSysObject.ID);
            }
          }
        }
        else
        {
          foreach (ObjectTreeItemViewModel item in items)
          {
            item.UpdateState();
          }
        }
      }

      // Coordinate systems depending on this one go through the same handling; the object itself
      // is skipped so the method does not call itself on the same object.
      List<McObjectId> dependentIds = ((McEntity)coordSysObject).GetDependent();
      if (dependentIds != null)
      {
        foreach (McObjectId dependentId in dependentIds)
        {
          if (dependentId.IdentifiesObjectOfType<CoordSysObject>() && dependentId != coordSysObject.ID)
          {
            OnCoordSysObjectChanged(dependentId.GetObjectOfType<CoordSysObject>());
          }
        }
      }
    }

    private void OnFeatureAppended(FeatureEntity feature)
    {
      // Two cases follow: a feature that is its own host solid, and one that modifies another
      // solid. A feature with neither a self host nor a loadable host solid is ignored.
      if (feature == null)
      {
        return;
      }

      McObjectId featureId = feature.ID;

      List<ObjectTreeItemViewModel> items = RecallObjectItems(featureId);

      if (featureId == feature.HostSolidID)  // Feature creates a new solid.
      {
        foreach (ObjectTreeItemViewModel item in items)
        {
          if (item.Parent != null)
          {
            // An existing item is removed when its parent is a different part or the feature is an
            // array with block reference items; only the first such item is removed.
            bool isQuickDelete = item.Parent is PartTreeItemViewModel && ((PartTreeItemViewModel)item.Parent).ObjectId != featureId; // History item appended to existing part (?).
            bool multipleBooleanFeature = feature is ArrayFeature && ((ArrayFeature)feature).HasBlockReferenceItems;
            if (isQuickDelete || multipleBooleanFeature)
            {
              item.Parent.RemoveObject(featureId);
              break;
            }
          }
        }

        // A solid owned by a boolean feature is added under that feature's items; otherwise the
        // feature becomes a new part at this level.
        McObjectId prevBooleanFeatureId = McObjectId.Null;
        Mc3dSolid solid = featureId.GetObjectOfType<Mc3dSolid>();
        if (solid != null)
        {
          prevBooleanFeatureId = solid.HostBooleanFeatureID;
        }
        if (prevBooleanFeatureId != McObjectId.Null) // Feature is one of partial features.
        {
          foreach (BooleanFeatureTreeItemViewModel item in RecallObjectItems<BooleanFeatureTreeItemViewModel>(prevBooleanFeatureId))
          {
            item.AddObject(featureId);
          }
        }
        else // Feature creates new part.
        {
          AddObject(featureId);
        }
      }
      else if (feature.HostSolid != null)   // Feature modifies existing solid.
      {
        // A part item for the feature makes this node remove it by id and ends the scan; items
        // under a host item with a different id are detached. The feature is then added under the
        // first part item of its host solid.
        foreach (ObjectTreeItemViewModel item in items)
        {
          if (item is PartTreeItemViewModel)
          {
            RemoveObject(featureId);
            break;
          }
          HistoryItemTreeItemViewModel parentItem = item.Parent as HistoryItemTreeItemViewModel;
          if (parentItem != null && parentItem.ObjectId != feature.HostSolidID)  // Feature was throwed to another solidentity.
          {
            parentItem.Remove(item);
          }
        }
        foreach (ObjectTreeItemViewModel item in RecallObjectItems(feature.HostSolidID))
        {
          if (item is PartTreeItemViewModel)
          {
            item.AddObject(featureId);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Sketches without a host solid go under this node; hosted ones under each item of the host
    /// solid except feature items.
    /// </summary>
    private void OnPlanarSketchAppended(PlanarSketch planarSketch)
    {
      if (planarSketch == null)
      {
        return;
      }
      if (planarSketch.HostSolidID.IsNull)
      {
        AddObject(planarSketch.ID);
      }
      else
      {
        foreach (ObjectTreeItemViewModel item in RecallObjectItems(planarSketch.HostSolidID))
        {
          if (item is FeatureTreeItemViewModel)
          {
            continue;
          }
          item.AddObject(planarSketch.ID);
        }
      }

      // The sketches folder also receives the sketch while its switch is on.
      if (this.ShowSketchesFolder)
      {
        SketchesFolder.AddObject(planarSketch.ID);
      }
    }

    /// <summary>
    /// Uses the same placement check as OnCoordSysObjectChanged: recreate when no item exists, when
    /// an item under a document now has a host, or when an item under a part has a different host;
    /// otherwise refresh state and children.
    /// </summary>
    private void OnPlanarSketchChanged(PlanarSketch planarSketch)
    {
      if (planarSketch == null)
      {
        return;
      }
      List<ObjectTreeItemViewModel> items = RecallObjectItems(planarSketch.ID);
      bool needRecreate = items.Count == 0;
      foreach (ObjectTreeItemViewModel item in items)
      {
        TreeItemViewModel parentItem = item.Parent;
        if (parentItem != null)
        {
          if (parentItem is DocumentTreeItemViewModel)
          {
            if (planarSketch.HostSolidID.IsNull)
            {
              continue;
            }
            needRecreate = true;
            break;
          }
          else if (parentItem is PartTreeItemViewModel)
          {
            ObjectTreeItemViewModel hostItem = parentItem as ObjectTreeItemViewModel;
            if (hostItem != null && hostItem.ObjectId != planarSketch.HostSolidID)
            {
              needRecreate = true;
              break;
            }
          }
        }
      }
      if (needRecreate)
      {
        foreach (ObjectTreeItemViewModel item in items)
        {
          if (item.Parent != null)
          {
            item.Parent.Remove(item);
          }
        }
        // Recreation goes through OnPlanarSketchAppended, so the sketches folder entry removed
        // above is added again while the switch is on.
        OnPlanarSketchAppended(planarSketch);
      }
      else
      {
        foreach (ObjectTreeItemViewModel item in items)
        {
          item.UpdateState();
          item.UpdateChildren();
        }
      }
    }

    /// <summary>
    /// Sections always go to the sections folder.
    /// </summary>
    private void OnSectionAppended(Section section)
    {
      if (section == null)
      {
        return;
      }
      SectionsFolder.AddObject(section.ID);
    }

    /// <summary>
    /// Only a solid that is its own host, is an assembly object and has no boolean feature gets an
    /// item, directly under this node; other solids are ignored here.
    /// </summary>
    private void OnSolidAppended(Mc3dSolid solid)
    {
      if (solid == null)
      {
        return;
      }
      McObjectId solidId = solid.ID;
      if (solidId == solid.HostSolidID)
      {
        if (solid.IsAssemblyObject && solid.HostBooleanFeatureID.IsNull)
        {
          AddObject(solidId);
          return;
        }
      }
    }

    private void OnSolidChanged(Mc3dSolid solid)
    {
      if (solid == null)
      {
        return;
      }
      // Solids hosted by another solid are only refreshed.
      if (solid.HostSolidID != solid.ID)
      {
        OnObjectChangedCommon(solid.ID);
        return;
      }
      ObjectTreeItemViewModel item = null;
      List<ObjectTreeItemViewModel> items = RecallObjectItems(solid.ID);
      foreach (ObjectTreeItemViewModel existingItem in items)
      {
        if (existingItem.IsAtAssemblyLevel)
        {
          item = existingItem;
          break;
        }
      }

      // For a self-hosted solid, the assembly-level item is removed once the solid belongs to a
      // boolean feature, and its part items are refreshed; otherwise that item is refreshed, or
      // added when missing.
      if (solid.HostBooleanFeatureID != McObjectId.Null)
      {
        Remove(item);

        foreach (ObjectTreeItemViewModel existingItem in items)
        {
          if (existingItem is PartTreeItemViewModel)
          {
            existingItem.UpdateState();
            existingItem.UpdateChildren();
          }
        }
      }
      else
      {
        if (item != null)
        {
          item.UpdateState();
          item.UpdateChildren();
        }
        else
        {
          AddObject(solid.ID);
        }
      }
    }

    /// <summary>
    /// Views of a section go under every item of that section; views with a host solid only under
    /// its first assembly-level item.
    /// </summary>
    private void OnViewAppended(DrawingView view)
    {
      if (view == null)
      {
        return;
      }
      McObjectId hostObjectId = view.SectionID;
      if (!hostObjectId.IsNull)
      {
        foreach (ObjectTreeItemViewModel item in RecallObjectItems(view.SectionID))
        {
          item.AddObject(view.ID);
        }
      }
      else
      {
        hostObjectId = view.HostSolidID;
        if (!hostObjectId.IsNull)
        {
          foreach (ObjectTreeItemViewModel item in RecallObjectItems(view.HostSolidID))
          {
            if (item.IsAtAssemblyLevel)
            {
              item.AddObject(view.ID);
              break;
            }
          }
        }
        else
        {
          // A view with neither a section nor a host solid makes the views folder reload all its
          // children.
          ViewsFolder.UpdateChildren();
        }
      }
    }

    /// <summary>
    /// Same placement as planar sketches: no host solid means this node, otherwise each non-feature
    /// item of the host, plus the sketches folder while its switch is on.
    /// </summary>
    private void On3dSketchAppended(Mc3dSketch sketch)
    {
      if (sketch == null)
      {
        return;
      }
      if (sketch.HostSolidID.IsNull)
      {
        AddObject(sketch.ID);
      }
      else
      {
        foreach (ObjectTreeItemViewModel item in RecallObjectItems(sketch.HostSolidID))
        {
          if (item is FeatureTreeItemViewModel)
          {
            continue;
          }
          item.AddObject(sketch.ID);
        }
      }

      if (this.ShowSketchesFolder)
      {
        SketchesFolder.AddObject(sketch.ID);
      }
    }

    #endregion
  }
}
