/*
 * Acts as the tree node for a 3D document, or for a block reference to one, and keeps its children
 * in step with that document's history. UpdateChildrenOverride rebuilds the children: first the
 * fixed folders, then one item per history id, created by CreateItem or reused from the previous
 * children. Items register through RememberObjectItem in an id-to-items index. The On… handlers
 * use that index to find where an appended, changed or erased object belongs. Each notification is
 * handled for ids hosted in this document and passed on to the remembered subdocument items. The
 * four visibility filter flags flow down through their setters and through OnOwnerChanging.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory;

using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Animation3D;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D.GUI;
using Pelvira.Wpf;
using Pelvira.Wpf.ViewModels;
using System.Linq;

/// <summary>
/// A node that also acts as a document: IsDocumentItem is true, and subdocument items recurse into
/// their own referenced documents.
/// </summary>
public class DocumentTreeItemViewModel : ObjectTreeItemViewModel
{
	/// <summary>
	/// Id of the document whose history fills the children. For a block reference it is the
	/// referenced block document's id, or McObjectId.Null when the block has no document. Otherwise
	/// it is the item's own ObjectId.
	/// </summary>
	private readonly McObjectId _documentId;
	/// <summary>
	/// Set only in the constructor. ComplexId stops its parent walk at the first item where this is
	/// false.
	/// </summary>
	private readonly bool _objectIsBlockRef;
	/// <summary>
	/// Not readonly because UpdateStateOverride reads IsXRef again on every state update.
	/// </summary>
	private bool _objectIsXRef;
	/// <summary>
	/// Assigned by UpdateStateOverride from the document's 3D type. The visibility setters compare
	/// it with the kind they filter.
	/// </summary>
	private DocumentContentType _contentType;

	/// <summary>
	/// Filter flags start true. Their setters copy each change down to subdocument items, and
	/// OnOwnerChanging copies them from a new owner.
	/// </summary>
	private bool _assembliesAreVisible = true;
	private bool _partsAreVisible = true;
	private bool _standardProductsAreVisible = true;
	private bool _workObjectsAreVisible = true;

	/// <summary>
	/// The folder items are built once and reused. UpdateChildrenOverride takes them out of its
	/// discard list, so they survive every rebuild.
	/// </summary>
	private AssemblySchemesFolderTreeItemViewModel _assemblySchemesFolder;
	private GcsFolderTreeItemViewModel _gcsFolder;
	private SectionsFolderTreeItemViewModel _sectionsFolder;
	private ViewsFolderTreeItemViewModel _viewsFolder;
	private ConstraintsFolderTreeItemViewModel _constraintsFolder;
	/// <summary>
	/// Built with false rather than true. It is only added as a child while the item has a Parent.
	/// </summary>
	private ConstraintsFolderTreeItemViewModel _constraintsFolderInAssembly;
	/// <summary>
	/// Kept by RememberObjectItem and ForgetObjectItem. Every notification handler recurses through
	/// this list.
	/// </summary>
	private readonly List<DocumentTreeItemViewModel> _subdocumentItems;
	/// <summary>
	/// One id can map to several items, for example an object shown under more than one parent, so
	/// each key holds a list.
	/// </summary>
	private readonly Dictionary<McObjectId, List<ObjectTreeItemViewModel>> _objectIdToItemsMap;
	/// <summary>
	/// CoordSys items remembered here have their IsVisible flag driven by WorkObjectsAreVisible.
	/// </summary>
	private readonly List<CoordSysObjectTreeItemViewModel> _workObjectItems;

	/// <summary>
	/// Lazy cache; null means "not read yet". PrepareForChangesProcessing sets it back to null.
	/// </summary>
	private List<McObjectId> _blockReferenceIds;

	public DocumentTreeItemViewModel(McObjectId documentOrBlockRefId)
		: base(documentOrBlockRefId)
	{
		// The folders are created before the type test, so the folder properties are never null on
		// any path.
		_assemblySchemesFolder = new AssemblySchemesFolderTreeItemViewModel();
		_gcsFolder = new GcsFolderTreeItemViewModel();
		_sectionsFolder = new SectionsFolderTreeItemViewModel();
		_viewsFolder = new ViewsFolderTreeItemViewModel();
		_constraintsFolder = new ConstraintsFolderTreeItemViewModel(true);
		_constraintsFolderInAssembly = new ConstraintsFolderTreeItemViewModel(false);
		_subdocumentItems = new List<DocumentTreeItemViewModel>();
		_objectIdToItemsMap = new Dictionary<McObjectId, List<ObjectTreeItemViewModel>>();
		_workObjectItems = new List<CoordSysObjectTreeItemViewModel>();

		// If the object reports as McBlockRef but cannot be fetched, neither branch assigns
		// _documentId, and it keeps its default value.
		if (IsObjectOfType<McBlockRef>())
		{
			McBlockRef blockRef = GetObjectOfType<McBlockRef>();
			if (blockRef is not null)
			{
				_objectIsBlockRef = true;
				_objectIsXRef = blockRef.IsXRef;

				McDocument blockDocument = blockRef.BlockDocument;
				// A block reference with no block document still counts as a block reference, but
				// its DocumentId is Null.
				_documentId = blockDocument is not null ? blockDocument.ID : McObjectId.Null;
			}
		}
		else
		{
			_documentId = ObjectId;
		}
	}

	public McObjectId DocumentId
	{
		get { return _documentId; }
	}

	public McObjectComplexId ComplexId
	{
		get
		{
			// Builds the chain of block-reference ids from the outermost down to this item.
			// Example: document D holds block ref A, which holds block ref B. On B it inserts B,
			// then A at index 0, and stops at D, giving [A, B].
			List<McObjectId> pathIds = new List<McObjectId>();

			DocumentTreeItemViewModel item = this;
			// The walk stops at a non-block-reference item or at a parent that is not a
			// DocumentTreeItemViewModel. A plain document item therefore yields an empty path.
			while (item is not null && item.ObjectIsBlockReference)
			{
				pathIds.Insert(0, item.ObjectId);
				item = item.Parent as DocumentTreeItemViewModel;
			}

			return new McObjectComplexId(pathIds);
		}
	}

	public DocumentContentType ContentType
	{
		get { return _contentType; }
		set { _contentType = value; }
	}

	public Matrix3d Tfm
	{
		get
		{
			// Identity for a plain document item; a block reference supplies its own transform.
			Matrix3d tfm = Matrix3d.Identity;

			McBlockRef blockRef = GetObjectOfType<McBlockRef>();
			if (blockRef is not null)
			{
				tfm = blockRef.Tfm;
			}

			return tfm;
		}
	}

	public AssemblySchemesFolderTreeItemViewModel AssemblySchemesFolder
	{
		get { return _assemblySchemesFolder; }
	}

	public GcsFolderTreeItemViewModel GcsFolder
	{
		get { return _gcsFolder; }
	}

	public SectionsFolderTreeItemViewModel SectionsFolder
	{
		get { return _sectionsFolder; }
	}

	public ViewsFolderTreeItemViewModel ViewsFolder
	{
		get { return _viewsFolder; }
	}

	public ConstraintsFolderTreeItemViewModel ConstraintsFolder
	{
		get { return _constraintsFolder; }
	}

	public ConstraintsFolderTreeItemViewModel ConstraintsFolderInAssembly
	{
		get { return _constraintsFolderInAssembly; }
	}

	public override bool IsDocumentItem
	{
		get { return true; }
	}

	public bool ObjectIsBlockReference
	{
		get { return _objectIsBlockRef; }
	}

	public bool ObjectIsExternalReference
	{
		get { return _objectIsXRef; }
	}

	public bool AssembliesAreVisible
	{
		get
		{
			return _assembliesAreVisible;
		}
		set
		{
			// The equality guard stops repeated notifications. It also ends the downward recursion
			// once every subdocument already holds the value.
			if (_assembliesAreVisible != value)
			{
				_assembliesAreVisible = value;
				NotifyPropertyChanged("AssembliesAreVisible");

				// Only non-root items of the matching content type hide or show themselves. The
				// root document stays visible whatever the flag says.
				if (Parent is not null && ContentType == DocumentContentType.Assembly)
				{
					IsVisible = _assembliesAreVisible;
				}

				// Each subdocument applies the same rule at its own level, so the flag reaches
				// every nested level.
				foreach (DocumentTreeItemViewModel item in SubdocumentItems)
					item.AssembliesAreVisible = _assembliesAreVisible;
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

				// Same pattern as AssembliesAreVisible, applied to part documents.
				if (Parent is not null && ContentType == DocumentContentType.Part)
				{
					IsVisible = _partsAreVisible;
				}

				foreach (DocumentTreeItemViewModel item in SubdocumentItems)
					item.PartsAreVisible = _partsAreVisible;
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

				// Same pattern, applied to standard-product documents.
				if (Parent is not null && ContentType == DocumentContentType.Standard)
				{
					IsVisible = _standardProductsAreVisible;
				}

				foreach (DocumentTreeItemViewModel item in SubdocumentItems)
					item.StandardProductsAreVisible = _standardProductsAreVisible;
			}
		}
	}

	public bool WorkObjectsAreVisible
	{
		get
		{
			return _workObjectsAreVisible;
		}
		set
		{
			// Unlike the other filters, this one does not hide the document item itself. It hides
			// the GCS folder and the remembered coordinate-system items.
			if (_workObjectsAreVisible != value)
			{
				_workObjectsAreVisible = value;
				NotifyPropertyChanged("WorkObjectsAreVisible");

				// GcsObjects node
				GcsFolder.IsVisible = _workObjectsAreVisible;

				// Work objects
				foreach (CoordSysObjectTreeItemViewModel item in WorkObjectItems)
				{
					item.IsVisible = _workObjectsAreVisible;
				}

				// Subdocuments
				foreach (DocumentTreeItemViewModel item in SubdocumentItems)
					item.WorkObjectsAreVisible = _workObjectsAreVisible;
			}
		}
	}

	/// <summary>
	/// The live list. Callers outside the class get a copy through GetSubdocumentItems.
	/// </summary>
	protected List<DocumentTreeItemViewModel> SubdocumentItems
	{
		get { return _subdocumentItems; }
	}

	private Dictionary<McObjectId, List<ObjectTreeItemViewModel>> ObjectIdToItemsMap
	{
		get { return _objectIdToItemsMap; }
	}

	private List<CoordSysObjectTreeItemViewModel> WorkObjectItems
	{
		get { return _workObjectItems; }
	}

	private List<McObjectId> BlockReferenceIds
	{
		// Reads the full history of this document and keeps only the block-reference ids. If the
		// history is null, the cache becomes an empty list and stays empty until the next reset.
		get
		{
			if (_blockReferenceIds == null)
			{
				_blockReferenceIds = new List<McObjectId>();

				DocHistory history = GetDocumentHistory();
				if (history is not null)
				{
					// Null as the parent with true returns every history item, the same call
					// UpdateChildrenOverride uses to list all children.
					List<McObjectId> allItems = history.GetChildrenForItem(McObjectId.Null, true);
					foreach (McObjectId itemId in allItems)
					{
						if (itemId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
						{
							_blockReferenceIds.Add(itemId);
						}
					}
				}
			}

			return _blockReferenceIds;
		}
	}

	/// <summary>
	/// Factory mapping an object id to its view-model type. The type checks run in order and the
	/// first match wins. A Null id, a history item that cannot be fetched, a feature with a null
	/// host solid, and a non-feature history item of an unlisted type all return null.
	/// </summary>
	public static TreeItemViewModel CreateItem(McObjectId objectId, bool allowInterpretHistoryItemAsPart)
	{
		if (objectId == McObjectId.Null)
		{
			return null;
		}

		TreeItemViewModel item = null;

		// Block references become nested document items, so each one lists its own document's
		// history.
		if (objectId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
		{
			item = new DocumentTreeItemViewModel(objectId);
		}
		else if (objectId.IdentifiesObjectOfTypeID(Mc3dConstraint.TypeID))
		{
			item = new ConstraintTreeItemViewModel(objectId);
		}
		else if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
		{
			McObjectId hostSolidId = McObjectId.Null;

			HistoryItem historyItem = objectId.GetObjectOfType<HistoryItem>();
			if (historyItem is not null)
			{
				hostSolidId = historyItem.HostSolidID;
			}
			else
			{
				return null;
			}

			if (objectId.IdentifiesObjectOfTypeID(FeatureEntity.TypeID))
			{
				if (hostSolidId.IsNull)
				{
					return null;
				}

				// A feature that is its own host solid is the root of a part. When the caller
				// allows it, such a feature becomes a part item before any feature-type check.
				if (allowInterpretHistoryItemAsPart && hostSolidId == objectId)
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
					// ExtrudeAlongPathFeature ids map to the sweep item type.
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
				else if (objectId.IdentifiesObjectOfTypeID(ElementaryParamBody.TypeID))
				{
					item = new ElementaryParamBodyTreeItemViewModel(objectId);
				}
				else if (objectId.IdentifiesObjectOfTypeID(McCustom3dFeature.TypeID))
				{
					// Custom features get a further split on the sheet-metal flag.
					item = CreateCustom3dFeatureItem(objectId);
				}
				else
				{
					item = new UnknownFeatureTreeItemViewModel(objectId);
				}
			}
			else
			{
				// The same part-root rule is applied to non-feature history items. A root solid
				// therefore becomes a part item, not a solid item, when allowed.
				if (allowInterpretHistoryItemAsPart && hostSolidId == objectId)
				{
					item = new PartTreeItemViewModel(objectId);
				}
				else if (objectId.IdentifiesObjectOfTypeID(Mc3dSolid.TypeID))
				{
					// Both Mc3dSolid and Mc3dAlienSolid map to SolidTreeItemViewModel.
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
			}
		}

		return item;
	}
	
	/// <summary>
	/// Returns null when the custom feature cannot be fetched, so CreateItem returns null too.
	/// Otherwise the sheet-metal flag chooses the item type.
	/// </summary>
	public static TreeItemViewModel CreateCustom3dFeatureItem(McObjectId objectId)
	{
		McCustom3dFeature customFeature = objectId.GetObjectOfType<McCustom3dFeature>();
		if (customFeature is null)
		{
			return null;
		}
			
		TreeItemViewModel item = null;
		if (customFeature.IsSheetMetal)
		{
			item = new SheetMetalFeatureTreeItemViewModel(objectId);
		}
		else
		{
			string systemName = customFeature._SystemName;
			item = new UnknownFeatureTreeItemViewModel(objectId);
		}

		return item;
	}

	/// <summary>
	/// Depth first: subdocuments collapse their own children before this level collapses its direct
	/// part and document children. This item itself stays as it is.
	/// </summary>
	public void CollapseParts()
	{
		foreach (DocumentTreeItemViewModel item in SubdocumentItems)
			item.CollapseParts();

		foreach (TreeItemViewModel item in Items)
		{
			if (item is PartTreeItemViewModel || item is DocumentTreeItemViewModel)
			{
				item.IsExpanded = false;
			}
		}
	}

	/// <summary>
	/// Expands this item first, then lets each subdocument expand itself and its parts. Here only
	/// direct part children are expanded.
	/// </summary>
	public void ExpandParts()
	{
		if (!IsExpanded)
		{
			IsExpanded = true;
		}

		foreach (DocumentTreeItemViewModel item in SubdocumentItems)
			item.ExpandParts();

		foreach (TreeItemViewModel item in Items)
		{
			if (item is PartTreeItemViewModel)
			{
				item.IsExpanded = true;
			}
		}
	}

	/// <summary>
	/// Returns how many items with StatusIsNotOk were found in this subtree. Everything on the path
	/// is expanded, and any subdocument, folder or part whose count comes out 0 is collapsed again.
	/// Only this item itself is never collapsed here.
	/// </summary>
	public int ExpandPartsWithErrorsOnly()
	{
		int exandedItemCount = 0;

		if (!IsExpanded)
		{
			IsExpanded = true;
		}

		foreach (DocumentTreeItemViewModel item in SubdocumentItems)
		{
			// A subdocument with no faulty items is collapsed, but it still adds its 0 to the
			// total.
			int exandedSubdocumentItemCount = item.ExpandPartsWithErrorsOnly();
			if (exandedSubdocumentItemCount == 0)
			{
				item.IsExpanded = false;
			}
			exandedItemCount += exandedSubdocumentItemCount;
		}

		// Declared null first so that the lambda can call itself through the variable for nested
		// folders.
		Func<TreeItemViewModel, int> funcExpand = null;
		funcExpand = (parentItem) =>
		{
			int count = 0;
			int subItemCount = 0;

			foreach (TreeItemViewModel item in parentItem.Items)
			{
				if (item is FolderTreeItemViewModel)
				{
					// Folders are opened before recursion and shut again if nothing inside counts.
					// Example: a folder with two children, one of them not OK, counts 1 and stays
					// open.
					if (!item.IsExpanded)
					{
						item.IsExpanded = true;
					}
					subItemCount = funcExpand(item);
					if (subItemCount == 0)
					{
						item.IsExpanded = false;
					}
					count += subItemCount;
				}
				else if (item is ObjectTreeItemViewModel)
				{
					// Document children are ObjectTreeItemViewModel as well. They are counted here
					// only for their own status, and their contents are counted through
					// SubdocumentItems.
					if (((ObjectTreeItemViewModel)item).StatusIsNotOk)
					{
						count += 1;
					}

					if (item is PartTreeItemViewModel)
					{
						if (!item.IsExpanded)
						{
							item.IsExpanded = true;
						}

						// A part's expansion depends only on its children. A faulty part with no
						// faulty children adds 1 to the count but is collapsed.
						subItemCount = 0;
						foreach (TreeItemViewModel child in item.Items)
						{
							if (child is FolderTreeItemViewModel)
							{
								if (!child.IsExpanded)
								{
									child.IsExpanded = true;
								}
								int exandedChildSubItemCount = funcExpand(child);
								if (exandedChildSubItemCount == 0)
								{
									child.IsExpanded = false;
								}
								subItemCount += exandedChildSubItemCount;
							}
							else
							{
								// Non-folder children of a part are always collapsed and counted
								// only by their own status.
								if (child.IsExpanded)
								{
									child.IsExpanded = false;
								}
								if (child is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)child).StatusIsNotOk)
								{
									subItemCount += 1;
								}
							}
						}
						if (subItemCount == 0)
						{
							item.IsExpanded = false;
						}
						count += subItemCount;
					}
				}
			}

			return count;
		};

		exandedItemCount += funcExpand(this);

		return exandedItemCount;
	}

	/// <summary>
	/// Opens the tree along the way to a history item and returns the items that show it. The
	/// target items themselves are not expanded. A Null id or a non-history id returns an empty
	/// list.
	/// </summary>
	public List<TreeItemViewModel> ExpandToObject(McObjectId objectId)
	{
		List<TreeItemViewModel> expandedItems = new List<TreeItemViewModel>();

		if (objectId.IsNull)
		{
			return expandedItems;
		}

		if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
		{
			HistoryItem historyItem = objectId.GetObjectOfType<HistoryItem>();
			if (historyItem is null)
			{
				return expandedItems;
			}

			// Expand the part containing the item
			McObjectId hostSolidID = historyItem.HostSolidID;
			// Every part item for the host solid is opened, including parts shown in more than one
			// place.
			foreach (ObjectTreeItemViewModel partItem in RecallObjectItems(hostSolidID))
			{
				if (partItem is PartTreeItemViewModel)
				{
					partItem.IsExpanded = true;
				}
			}

			if (historyItem is CoordSysObject)
			{
				// Only GCS coordinate systems sit in the GCS folder. Other coordinate systems rely
				// on the part expansion above.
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
				// For a sketch, the items of each profile's dependent 3D feature are expanded as
				// well.
				foreach (McObjectId sketchProfileId in ((PlanarSketch)historyItem).GetProfiles())
				{
					SketchProfile sketchProfile = sketchProfileId.GetObjectOfType<SketchProfile>();
					if (sketchProfile is not null)
					{
						foreach (ObjectTreeItemViewModel featureItem in RecallObjectItems(sketchProfile.Dependent3dFeatureID))
						{
							featureItem.IsExpanded = true;
						}
					}
				}
			}
			
			foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
			{
				expandedItems.Add(item);
			}
		}

		return expandedItems;
	}

	/// <summary>
	/// A copy, so the caller can change the tree while enumerating without touching the live list.
	/// </summary>
	public List<DocumentTreeItemViewModel> GetSubdocumentItems()
	{
		return new List<DocumentTreeItemViewModel>(SubdocumentItems);
	}

	public McDocument GetDocument()
	{
		return McDocument.GetDocument(DocumentId);
	}

	public override PeldeNorManager GetAnimationManager()
	{
		// A missing document and a missing manager both end here. A debug message is written, and
		// null is still returned.
		PeldeNorManager animManager = GetDocument()?.GetAnimationManager();
		if (animManager == null)
			McContext.DebugOutputMessage("Unable to get animation manager.",
				McContext.DebugMessageTypeEnum.ImportantMessage);
		return animManager;
	}

	/// <summary>
	/// Returns null when the document cannot be resolved. Callers such as UpdateChildrenOverride
	/// then add no history children.
	/// </summary>
	public override DocHistory GetDocumentHistory()
	{
		McDocument document = GetDocument();
		if (document is null)
		{
			return null;
		}

		return document.Get3dHistory();
	}

	/// <summary>
	/// Adds the item to the id index and to the matching kind list. A null item is ignored.
	/// Remembering the same item twice puts it in the lists twice, because no duplicate check is
	/// made.
	/// </summary>
	public void RememberObjectItem(ObjectTreeItemViewModel item)
	{
		if (item is null)
		{
			return;
		}

		List<ObjectTreeItemViewModel> items = null;
		if (ObjectIdToItemsMap.TryGetValue(item.ObjectId, out items))
		{
			items.Add(item);
		}
		else
		{
			items = new List<ObjectTreeItemViewModel>() { item };
			ObjectIdToItemsMap.Add(item.ObjectId, items);
		}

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
	/// Reverses RememberObjectItem. List.Remove drops only the first matching entry, and an id
	/// whose list becomes empty is removed from the map, so ContainsKey only reports ids that still
	/// have items.
	/// </summary>
	public void ForgetObjectItem(ObjectTreeItemViewModel item)
	{
		if (item is null)
		{
			return;
		}

		List<ObjectTreeItemViewModel> items = null;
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
	/// Always returns a new list, empty for an unknown id. Callers may therefore add or remove
	/// items while iterating the result.
	/// </summary>
	public List<ObjectTreeItemViewModel> RecallObjectItems(McObjectId objectId)
	{
		List<ObjectTreeItemViewModel> items = null;
		if (ObjectIdToItemsMap.TryGetValue(objectId, out items))
		{
			return new List<ObjectTreeItemViewModel>(items);
		}

		return new List<ObjectTreeItemViewModel>();
	}

	/// <summary>
	/// Filters the copied list by runtime type. For example, OnFeatureAppended uses it to get only
	/// boolean-feature items.
	/// </summary>
	public List<ItemT> RecallObjectItems<ItemT>(McObjectId objectId) where ItemT : ObjectTreeItemViewModel
	{
		List<ItemT> items = new List<ItemT>();

		List<ObjectTreeItemViewModel> allItems = RecallObjectItems(objectId);
		foreach (ObjectTreeItemViewModel item in allItems)
		{
			if (item is ItemT)
			{
				items.Add((ItemT)item);
			}
		}

		return items;
	}

	/// <summary>
	/// Finds subdocument items that show the renamed document, at any depth. For each match, it
	/// calls TryModify(0) and sets BlockName to "$reload". Items that match are not searched
	/// further. The others pass the request down.
	/// </summary>
	public void ReloadBlockReferencesNames(DocumentTreeItemViewModel renamedItem)
	{
		if (renamedItem is null)
		{
			return;
		}

		McObjectId documentId = renamedItem.DocumentId;

		// Reload block references
		foreach (DocumentTreeItemViewModel item in GetSubdocumentItems())
		{
			if (item.DocumentId == documentId)
			{
				McBlockRef blockRef = item.GetObjectOfType<McBlockRef>();
				if (blockRef is not null)
				{
					blockRef.TryModify(0);
					blockRef.BlockName = "$reload";
				}
			}
			else
			{
				item.ReloadBlockReferencesNames(renamedItem);
			}
		}
	}

	public void PrepareForChangesProcessing()
	{
		// Makes the next OnObjectAppended read the block-reference list again from the current
		// history.
		_blockReferenceIds = null; // reset cache

		// Process one level deep
		foreach (DocumentTreeItemViewModel item in SubdocumentItems)
		{
			item.PrepareForChangesProcessing();
		}
	}

	public void OnObjectAppended(McObjectId appendedObjectId)
	{
		// Only history items, 3D constraints and block references can affect the tree; anything
		// else is ignored.
		if (!appendedObjectId.IdentifiesObjectOfType<HistoryItem>() && !appendedObjectId.IdentifiesObjectOfType<Mc3dConstraint>() && !appendedObjectId.IdentifiesObjectOfType<McBlockRef>())
		{
			return;
		}

		// The object lives in another document, so this level only adds any missing
		// block-reference items and passes the id to its subdocuments.
		if (appendedObjectId.IdHostDoc != DocumentId)
		{
			// Add missing xref document items if needed
			foreach (McObjectId blockRefId in BlockReferenceIds)
			{
				// AddObjectOverride runs only for block references that have no remembered item
				// yet, so existing items are not duplicated.
				if (!_objectIdToItemsMap.ContainsKey(blockRefId))
				{
					AddObjectOverride(blockRefId);
				}
			}

			// Process object at one level deep only
			foreach (DocumentTreeItemViewModel item in SubdocumentItems)
			{
				item.OnObjectAppended(appendedObjectId);
			}
		}
		else
		{
			// Typed dispatch for objects of this document. Sketch profiles and projection entities
			// redirect to their sketch, which is then handled as changed rather than appended.
			if (appendedObjectId.IdentifiesObjectOfType<FeatureEntity>())
			{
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
				SketchProfile sketchProfile = appendedObjectId.GetObjectOfType<SketchProfile>();
				if (sketchProfile is not null)
				{
					OnPlanarSketchChanged(sketchProfile.ParentSketch);
				}
			}
			else if (appendedObjectId.IdentifiesObjectOfType<ProjectionSketchEnt>())
			{
				ProjectionSketchEnt projectionSketchEnt = appendedObjectId.GetObjectOfType<ProjectionSketchEnt>();
				if (projectionSketchEnt is not null)
				{
					OnPlanarSketchChanged(projectionSketchEnt.HostSketch);
				}
			}
			else if (appendedObjectId.IdentifiesObjectOfType<Mc3dConstraint>())
			{
				On3dConstraintAppended(appendedObjectId.GetObjectOfType< Mc3dConstraint>());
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
		}
	}

	public void OnObjectChanged(McObjectId changedObjectId)
	{
		// Constraints are checked once here because they are handled even when they belong to
		// another document.
		bool changedIs3dConstraint = changedObjectId.IdentifiesObjectOfType<Mc3dConstraint>();
		if (!changedIs3dConstraint && !changedObjectId.IdentifiesObjectOfType<HistoryItem>() && !changedObjectId.IdentifiesObjectOfType<McBlockRef>())
		{
			return;
		}

		// Process subdocument items one level deep
		foreach (DocumentTreeItemViewModel item in SubdocumentItems)
		{
			item.OnObjectChanged(changedObjectId);
		}

		// A constraint hosted elsewhere still goes on. If it matches none of the typed branches,
		// it reaches OnObjectChangedCommon, which refreshes every item remembered for that id.
		if (!changedIs3dConstraint && changedObjectId.IdHostDoc != DocumentId)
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
			if (sketchProfile is not null)
			{
				OnPlanarSketchChanged(sketchProfile.ParentSketch);
			}
		}
		else if (changedObjectId.IdentifiesObjectOfType<ProjectionSketchEnt>())
		{
			ProjectionSketchEnt projectionSketchEnt = changedObjectId.GetObjectOfType<ProjectionSketchEnt>();
			if (projectionSketchEnt is not null)
			{
				OnPlanarSketchChanged(projectionSketchEnt.HostSketch);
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
			OnObjectChangedCommon(changedObjectId);
		}
	}

	public void OnObjectErased(McObjectId erasedObjectId)
	{
		// Subdocument items whose block reference reports Has3d(false) as false are collected and
		// removed after the loop. That way the enumeration of SubdocumentItems finishes before any
		// item is removed.
		List<DocumentTreeItemViewModel> subitemsToRemove = new List<DocumentTreeItemViewModel>();
		foreach (DocumentTreeItemViewModel item in SubdocumentItems)
		{
			item.OnObjectErased(erasedObjectId);

			McBlockRef blockRef = item.GetObjectOfType<McBlockRef>();
			if (blockRef is not null && !blockRef.Has3d(false))
			{
				subitemsToRemove.Add(item);
			}
		}

		foreach (DocumentTreeItemViewModel item in subitemsToRemove)
		{
			Remove(item);
		}

		// Returns early when the erased id has no items at this level.
		if (!ObjectIdToItemsMap.ContainsKey(erasedObjectId))
		{
			return;
		}

		foreach (ObjectTreeItemViewModel item in RecallObjectItems(erasedObjectId))
		{
			if (item is PartTreeItemViewModel && item.CanHaveItems)
			{
				foreach (IItemViewModel partSubItem in item.Items)
				{
					if (partSubItem is CoordSysObjectTreeItemViewModel)
					{
						CoordSysObject coordSysObject = ((ObjectTreeItemViewModel)partSubItem).GetObjectOfType<CoordSysObject>();
						if (coordSysObject is not null)
						{
							// The coordinate system is queued to be appended again on the current
							// dispatcher after this call returns. It is then placed again from its
							// HostSolidID by OnCoordSysObjectAppended.
							System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action<CoordSysObject>(OnCoordSysObjectAppended), coordSysObject);
						}
					}
					else if(partSubItem is PlanarSketchTreeItemViewModel)
					{
						PlanarSketch planarSketch = ((ObjectTreeItemViewModel)partSubItem).GetObjectOfType<PlanarSketch>();
						if (planarSketch is not null)
						{
							// The same deferred append for sketches that were shown under the
							// erased part.
							System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action<PlanarSketch>(OnPlanarSketchAppended), planarSketch);
						}
					}
				}
			}

			// Removal goes through the parent, so each place the object was shown loses its item.
			if (item.Parent is not null)
			{
				item.Parent.RemoveObject(erasedObjectId);
			}
		}
	}

	public virtual void OnSelectionChanged(McObjectId[] objectIds)
	{
		// A null or empty array returns at once, and subdocuments are not notified either.
		if (objectIds == null || objectIds.Length == 0)
			return;

		foreach (McObjectId objectId in objectIds)
		{
			bool objectIs3dSolid = objectId.IdentifiesObjectOfType<Mc3dSolid>();
			bool objectIsSketch = objectId.IdentifiesObjectOfType<PlanarSketch>();

			foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
			{
				// Only presented items are selected. This method never deselects anything.
				if (item.IsPresented)
				{
					// For a solid, only the first presented part item is selected; other item
					// kinds are skipped.
					if (objectIs3dSolid)
					{
						if (item is not PartTreeItemViewModel)
						{
							continue;
						}

						item.SetIsSelected(true);
						break;
					}
					else if (objectIsSketch)
					{
						// For a sketch, the first presented item at assembly level, or whose
						// parent is at assembly level, is selected.
						if (!item.IsAtAssemblyLevel && !(item.Parent.IsAtAssemblyLevel))
						{
							continue;
						}

						item.SetIsSelected(true);
						break;
					}
					else
					{
						// Any other object has every presented item selected, with no break.
						item.SetIsSelected(true);
					}
				}
			}
		}

		// Subdocuments get the full array and do their own lookups.
		foreach (DocumentTreeItemViewModel item in SubdocumentItems)
		{
			item.OnSelectionChanged(objectIds);
		}
	}

	protected override List<System.Windows.Input.ICommand> CreateContextCommandsOverride()
	{
		List<System.Windows.Input.ICommand> commands = base.CreateContextCommandsOverride();

		// The document-specific commands are offered only when the item is read-only. Each
		// command's SupportedByItem decides, and they are appended in this order.
		if (IsReadOnly)
		{
			if (commands == null)
				commands = new List<System.Windows.Input.ICommand>();

			if (OpenExternalReferenceCommand.Instance.SupportedByItem(this))
			{
				commands.Add(OpenExternalReferenceCommand.Instance);
			}

			if (OpenInEditorCommand.Instance.SupportedByItem(this))
			{
				commands.Add(OpenInEditorCommand.Instance);
			}

			if (EditInPlaceCommand.Instance.SupportedByItem(this))
			{
				commands.Add(EditInPlaceCommand.Instance);
			}

			if (SaveToFileCommand.Instance.SupportedByItem(this))
			{
				commands.Add(SaveToFileCommand.Instance);
			}

			if (EditAssemblyPropertiesCommand.Instance.SupportedByItem(this))
			{
				commands.Add(EditAssemblyPropertiesCommand.Instance);
			}

			if (EditPartPropertiesCommand.Instance.SupportedByItem(this))
			{
				commands.Add(EditPartPropertiesCommand.Instance);
			}

			if (EditStandardPropertiesCommand.Instance.SupportedByItem(this))
			{
				commands.Add(EditStandardPropertiesCommand.Instance);
			}
		}

		return commands;
	}

	protected override void UpdateChildrenOverride()
	{
		// Snapshot of the current children, used to reuse items. The fixed folders are removed
		// from it, so they are never treated as leftovers.
		List<IItemViewModel> subItemsToRemove = Items.ToList();
		subItemsToRemove.Remove(AssemblySchemesFolder);
		subItemsToRemove.Remove(GcsFolder);
		subItemsToRemove.Remove(SectionsFolder);
		subItemsToRemove.Remove(ViewsFolder);
		// The constraint folders are kept only when they are also added again below, under the
		// same version and Parent conditions.
		if (InternalTools.IsProVersion)
		{
			subItemsToRemove.Remove(ConstraintsFolder);
			if (Parent is not null)
			{
				subItemsToRemove.Remove(ConstraintsFolderInAssembly);
			}
		}

		// All children are detached. Items from the snapshot come back only if their id is still
		// in the history; the rest are dropped.
		RemoveAllChildren();

		//================================================================
		// Children
		//================================================================

		DocHistory documentHistory = GetDocumentHistory();
		if (documentHistory is not null)
		{
			// A folder loads its contents only when Add reports that it was added.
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

				if (Parent is not null)
				{
					if (Add(ConstraintsFolderInAssembly))
					{
						ConstraintsFolderInAssembly.UpdateState();
						ConstraintsFolderInAssembly.LoadChildren();
					}
				}
			}

			// All history ids for this document. GCS elements and sections are then removed,
			// because they are shown through their folders.
			List<McObjectId> allItemIds = documentHistory.GetChildrenForItem(McObjectId.Null, true);
			
			//Remove Cs objects
			IEnumerable<McObjectId> gcsIds = documentHistory.GetExistingGCSElementsIDs();
			foreach (var id in gcsIds)
				allItemIds.Remove(id);

			//Remove sections
			List<McObjectId> sectionIds = documentHistory.GetSections().ToList();
			foreach (var id in sectionIds)
				allItemIds.Remove(id);

			foreach (McObjectId itemId in allItemIds)
			{
				ObjectTreeItemViewModel existingItem = null;
				foreach (TreeItemViewModel subItem in subItemsToRemove)
				{
					// An existing child with the same ObjectId is reused and taken out of the
					// snapshot, so each old item is reused at most once.
					if (subItem is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)subItem).ObjectId == itemId)
					{
						existingItem = (ObjectTreeItemViewModel)subItem;
						break;
					}
				}

				if (existingItem is not null)
				{
					subItemsToRemove.Remove(existingItem);

					if (Add(existingItem))
						existingItem.UpdateState();
				}
				else
				{
					// Drawing views, and sketches whose IsLocalCutSketch is set, get no direct
					// child item.
					bool isSecondaryViewSketch = itemId.IdentifiesObjectOfTypeID(DrawingView.TypeID);
					if (!isSecondaryViewSketch && itemId.IdentifiesObjectOfTypeID(PlanarSketch.TypeID))
					{
						PlanarSketch scetch = itemId.GetObjectOfType<PlanarSketch>();
						if (scetch is not null)
						{
							isSecondaryViewSketch = scetch.IsLocalCutSketch;
						}
					}

					if (!isSecondaryViewSketch)
					{
						// True lets part-root history items become part items.
						TreeItemViewModel item = CreateItem(itemId, true);
						if (item is not null && Add(item))
							item.UpdateState();
					}
				}
			}
		}

		// Outside the IsProVersion branch there are no constraint folders, so constraints on a
		// block reference are listed directly under it.
		if (!InternalTools.IsProVersion)
		{
			// Support 3D constraints for block refs (Standard version only!)
			McBlockRef blockRef = GetObjectOfType<McBlockRef>();
			if (blockRef is not null)
			{
				McObjectId blockRefId = this.ObjectId;

				var attached3dConstraintsIds = blockRef.GetAttached3dConstraints();
				foreach (Mc3dConstraint constraint in attached3dConstraintsIds)
				{
					// Only constraints where this block reference is one of the three constrained
					// objects are added.
					if (constraint.FirstObjectId == blockRefId ||
						constraint.SecondObjectId == blockRefId ||
						constraint.ThirdObjectId == blockRefId)
					{
						ConstraintTreeItemViewModel constraintItem = new ConstraintTreeItemViewModel(constraint.ID);
						if (Add(constraintItem))
						{
							constraintItem.UpdateState();
						}
					}
				}
			}
		}
	}

	protected override void UpdateStateOverride()
	{
		base.UpdateStateOverride();

		// The base state is updated first. Everything after this needs the block reference, so a
		// block reference that can no longer be fetched stops here.
		bool objectIsBlockRef = ObjectIsBlockReference;

		McDocument blockDocument = null;
		if (objectIsBlockRef)
		{
			McBlockRef blockRef = GetObjectOfType<McBlockRef>();
			if (blockRef is null)
			{
				return;
			}

			_objectIsXRef = blockRef.IsXRef;

			// Display name: the text after the last '|', then any leading "$number$" part is
			// removed. Example: "A|B$3$Gear" becomes "B$3$Gear", the dollars are at 1 and 3, "3"
			// parses, and the name is "Gear".
			string name = blockRef is not null ? blockRef.BlockName : "-";
			int pos = name.LastIndexOf('|');
			if (pos >= 0)
			{
				name = name.Substring(pos + 1);
			}

			int idx = name.IndexOf('$');
			if (idx >= 0)
			{
				int idx2 = name.IndexOf('$', idx + 1);
				if (idx2 >= 0)
				{
					int submodelNumber = 0;
					// If the text between the dollars is not an integer, the name stays as it is.
					if (int.TryParse(name.Substring(idx + 1, idx2 - idx - 1), out submodelNumber))
					{
						name = name.Substring(idx2 + 1);
					}
				}
			}

			Name = name;

			// Constraint folders of child parts and documents are refreshed because they depend on
			// this block reference's state.
			foreach (TreeItemViewModel child in Items)
			{
				if (child is PartTreeItemViewModel)
				{
					((PartTreeItemViewModel)child).ConstraintsFolderInAssembly.UpdateState();
				}
				else if (child is DocumentTreeItemViewModel)
				{
					((DocumentTreeItemViewModel)child).ConstraintsFolderInAssembly.UpdateState();
				}
			}

			ObjectIsFixed = blockRef.IsFixed;
			blockDocument = blockRef.BlockDocument;
		}
		else
		{
			blockDocument = GetDocument();
		}

		// A missing document gives the value 0 to the switch. Each case sets the content type, an
		// image chosen by the external-reference flag, and, for non-root items, visibility from
		// the matching filter.
		switch (blockDocument is not null ? blockDocument.Type3dOfDoc : 0)
		{
		case McDocument.Doc3dType.Standard:
			ContentType = DocumentContentType.Standard;
			ImageIndex = ObjectIsExternalReference ? 48 : 47;
			if (Parent is not null)
			{
				IsVisible = StandardProductsAreVisible;
			}
			break;

		case McDocument.Doc3dType.Part:
			ContentType = DocumentContentType.Part;
			ImageIndex = ObjectIsExternalReference ? 48 : 47;
			if (Parent is not null)
			{
				IsVisible = PartsAreVisible;
			}
			break;

		case McDocument.Doc3dType.Assembly:
			ContentType = DocumentContentType.Assembly;
			ImageIndex = ObjectIsExternalReference ? 50 : 49;
			if (Parent is not null)
			{
				IsVisible = AssembliesAreVisible;
			}
			break;

		default:
			ContentType = DocumentContentType.Simple;
			// Block references use one of two images by the external-reference flag. A plain
			// document uses -1, and the item is always made visible.
			if (objectIsBlockRef)
			{
				ImageIndex = ObjectIsExternalReference ? 37 : 1;
			}
			else
			{
				ImageIndex = -1;
			}
			IsVisible = true;
			break;
		}
	}

	protected override void OnOwnerChanging(DocumentTreeItemViewModel newOwner)
	{
		base.OnOwnerChanging(newOwner);

		// Each setter pushes a changed value on to this item's own subdocuments, so a moved
		// subtree takes its new owner's filters.
		if (newOwner is not null)
		{
			AssembliesAreVisible = newOwner.AssembliesAreVisible;
			PartsAreVisible = newOwner.PartsAreVisible;
			StandardProductsAreVisible = newOwner.StandardProductsAreVisible;
			WorkObjectsAreVisible = newOwner.WorkObjectsAreVisible;
		}
	}

	private void OnObjectChangedCommon(McObjectId changedObjectId)
	{
		List<ObjectTreeItemViewModel> items = RecallObjectItems(changedObjectId);
		foreach (ObjectTreeItemViewModel item in items)
		{
			item.UpdateState();
		}
	}

	private void OnBlockReferenceAppended(McBlockRef blockRef)
	{
		if (blockRef is not null)
		{
			// A block reference consumed by a boolean feature gets no item at document level.
			if (blockRef.HostBooleanFeatureID == McObjectId.Null)
			{
				AddObject(blockRef.ID);
			}
		}
	}

	private void OnBlockReferenceChanged(McBlockRef blockRef)
	{
		if (blockRef is null)
		{
			return;
		}

		// Add existing item without parent (if existing)
		DocumentTreeItemViewModel existingItem = null;
		// Only an item at assembly level counts, and the first one wins.
		foreach (DocumentTreeItemViewModel subitem in SubdocumentItems)
		{
			if (subitem.ObjectId == blockRef.ID && subitem.IsAtAssemblyLevel)
			{
				existingItem = subitem;
				break;
			}
		}

		// The block has became a boolean feature
		if (blockRef.HostBooleanFeatureID != McObjectId.Null)
		{
			Remove(existingItem);
			return;
		}

		if (existingItem is not null)
		{
			existingItem.UpdateState();
		}
		else
		{
			AddObject(blockRef.ID);
		}
	}

	private void On3dConstraintAppended(Mc3dConstraint constraint)
	{
		if (constraint is null)
		{
			return;
		}

		McObjectId[] constrainedIds = {constraint.FirstObjectId, constraint.SecondObjectId, constraint.ThirdObjectId};

		// With IsProVersion set, constraints are listed in constraint folders. The affected
		// folders are gathered in a set, so a folder reached through several constrained objects
		// is rebuilt once.
		if (InternalTools.IsProVersion)
		{
			HashSet<ConstraintsFolderTreeItemViewModel> foldersToUpdate = new HashSet<ConstraintsFolderTreeItemViewModel>();

			foreach (McObjectId objectId in constrainedIds)
			{
				foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
				{
					// Parts refresh their in-assembly folder, and documents refresh both folders.
					// Other items refresh themselves and their children directly.
					if (item is PartTreeItemViewModel)
					{
						foldersToUpdate.Add(((PartTreeItemViewModel)item).ConstraintsFolderInAssembly);
					}
					else if (item is DocumentTreeItemViewModel)
					{
						foldersToUpdate.Add(((DocumentTreeItemViewModel)item).ConstraintsFolder);
						foldersToUpdate.Add(((DocumentTreeItemViewModel)item).ConstraintsFolderInAssembly);
					}
					else
					{
						item.UpdateState();
						item.UpdateChildren();
					}

					// The document holding each constrained item also rebuilds its own constraints
					// folder.
					TreeItemViewModel treeItem = item.Parent;
					if (treeItem is DocumentTreeItemViewModel)
					{
						foldersToUpdate.Add(((DocumentTreeItemViewModel)treeItem).ConstraintsFolder);
					}
				}
			}

			foreach (ConstraintsFolderTreeItemViewModel folder in foldersToUpdate)
			{
				folder.UpdateChildren();
			}
		}
		else
		{
			// Add the constraint under every item of the constrained objects
			foreach (McObjectId objectId in constrainedIds)
			{
				// Without constraint folders, the constraint is added under each item of each
				// constrained object.
				foreach (ObjectTreeItemViewModel item in RecallObjectItems(objectId))
				{
					item.AddObject(constraint.ID);
				}
			}
		}
	}

	private void OnCoordSysObjectAppended(CoordSysObject coordSysObject)
	{
		if (coordSysObject is null)
		{
			return;
		}

		// GCS objects go into the GCS folder, unattached ones go at document level, and hosted
		// ones go under each item of their host solid.
		if (coordSysObject.IsGCSObject)
		{
			GcsFolder.AddObject(coordSysObject.ID);
		}
		else
		{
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
	}

	private void OnCoordSysObjectChanged(CoordSysObject coordSysObject)
	{
		if (coordSysObject is null)
		{
			return;
		}

		// GCS objects only refresh in place. Their dependents are still processed below.
		if (coordSysObject.IsGCSObject)
		{
			OnObjectChangedCommon(coordSysObject.ID);
		}
		else
		{
			bool needRecreate = false;

			List<ObjectTreeItemViewModel> items = RecallObjectItems(coordSysObject.ID);
			foreach (ObjectTreeItemViewModel item in items)
			{
				TreeItemViewModel existingParent = item.Parent;
				if (existingParent is not null)
				{
					// The placement is out of date if the item sits under a document while the
					// object now has a host solid, or under a part whose id differs from the host
					// solid.
					if (existingParent is DocumentTreeItemViewModel)
					{
						if (!coordSysObject.HostSolidID.IsNull)
						{
							needRecreate = true;
							break;
						}
					}
					else if (existingParent is PartTreeItemViewModel)
					{
						ObjectTreeItemViewModel existingPartItem = existingParent as ObjectTreeItemViewModel;
						if (existingPartItem is not null && existingPartItem.ObjectId != coordSysObject.HostSolidID)
						{
							needRecreate = true;
							break;
						}
					}
				}
			}

			if (needRecreate)
			{
				// Every item is removed from its parent, then the object is added again using the
				// same rules as OnCoordSysObjectAppended.
				foreach (ObjectTreeItemViewModel item in items)
				{
					if (item.Parent is not null)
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

		List<McObjectId> dependent = coordSysObject.GetDependent();
		if (dependent is not null)
		{
			foreach (McObjectId dependentId in dependent)
			{
				// Coordinate systems that depend on this one are processed in the same way,
				// recursively. The object's own id is skipped.
				if (dependentId.IdentifiesObjectOfType<CoordSysObject>() && dependentId != coordSysObject.ID)
				{
					OnCoordSysObjectChanged(dependentId.GetObjectOfType<CoordSysObject>());
				}
			}
		}
	}

	private void OnFeatureAppended(FeatureEntity feature)
	{
		if (feature is null)
		{
			return;
		}

		McObjectId featureId = feature.ID;

		List<ObjectTreeItemViewModel> items = RecallObjectItems(featureId);

		// The feature is its own host solid, so it is a part root. Any item shown under a part
		// with a different id is removed first, but only the first one found.
		if (featureId == feature.HostSolidID)
		{
			foreach (ObjectTreeItemViewModel item in items)
			{
				if (item.Parent is not null && item.Parent is PartTreeItemViewModel && ((PartTreeItemViewModel)item.Parent).ObjectId != featureId)
				{
					item.Parent.RemoveObject(featureId);
					break;
				}
			}

			// Add missing item
			{
				McObjectId hostBooleanFeatureId = McObjectId.Null;
				Mc3dSolid solid = featureId.GetObjectOfType<Mc3dSolid>();
				if (solid is not null)
				{
					hostBooleanFeatureId = solid.HostBooleanFeatureID;
				}

				// A root consumed by a boolean feature is added under each item of that feature;
				// otherwise it is added at document level.
				if (hostBooleanFeatureId != McObjectId.Null)
				{
					foreach (BooleanFeatureTreeItemViewModel item in RecallObjectItems<BooleanFeatureTreeItemViewModel>(hostBooleanFeatureId))
					{
						item.AddObject(featureId);
					}
				}
				else
				{
					AddObject(featureId);
				}
			}
		}
		else if (feature.HostSolid is not null)
		{
			foreach (ObjectTreeItemViewModel item in items)
			{
				// A feature that is no longer a part root loses its document-level part item, and
				// the loop stops there.
				if (item is PartTreeItemViewModel)
				{
					RemoveObject(featureId);
					break;
				}

				// Items under a history item other than the current host solid are removed from
				// there.
				if (item.Parent is HistoryItemTreeItemViewModel && ((HistoryItemTreeItemViewModel)item.Parent).ObjectId != feature.HostSolidID)
				{
					((HistoryItemTreeItemViewModel)item.Parent).Remove(item);
				}
			}

			// Add missing item
			List<ObjectTreeItemViewModel> parentItems = RecallObjectItems(feature.HostSolidID);
			foreach (ObjectTreeItemViewModel parentItem in parentItems)
			{
				// The feature is then added under the first part item of its host solid only.
				if (parentItem is PartTreeItemViewModel)
				{
					parentItem.AddObject(featureId);
					break;
				}
			}
		}
	}

	private void OnPlanarSketchAppended(PlanarSketch planarSketch)
	{
		if (planarSketch is null)
		{
			return;
		}

		// A sketch with no host solid goes at document level. Otherwise it goes under each host
		// item that is not a feature item.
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
	}

	private void OnPlanarSketchChanged(PlanarSketch planarSketch)
	{
		if (planarSketch is null)
		{
			return;
		}

		List<ObjectTreeItemViewModel> items = RecallObjectItems(planarSketch.ID);
		// A sketch with no items yet counts as needing recreation, so a change can also add a
		// sketch that is missing from the tree.
		bool needRecreate = items.Count == 0;

		foreach (ObjectTreeItemViewModel item in items)
		{
			TreeItemViewModel existingParent = item.Parent;
			if (existingParent is not null)
			{
				if (existingParent is DocumentTreeItemViewModel)
				{
					if (!planarSketch.HostSolidID.IsNull)
					{
						needRecreate = true;
						break;
					}
				}
				else if (existingParent is PartTreeItemViewModel)
				{
					ObjectTreeItemViewModel existingPartItem = item.Parent as ObjectTreeItemViewModel;
					if (existingPartItem is not null && existingPartItem.ObjectId != planarSketch.HostSolidID)
					{
						needRecreate = true;
						break;
					}
				}
			}
		}

		// The same placement rule as for coordinate systems: remove from every parent, then append
		// again.
		if (needRecreate)
		{
			foreach (ObjectTreeItemViewModel item in items)
			{
				if (item.Parent != null)
				{
					item.Parent.Remove(item);
				}
			}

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

	private void OnSectionAppended(Section section)
	{
        if (section is null)
            return;

        // Sections always go into the sections folder, whatever their host.
        SectionsFolder.AddObject(section.ID);
	}

	private void OnSolidAppended(Mc3dSolid solid)
	{
		if (solid is null)
		{
			return;
		}

		McObjectId solidId = solid.ID;
		// Only root solids that are assembly objects and not consumed by a boolean feature get a
		// document-level item.
		if (solidId == solid.HostSolidID)
		{
			if (solid.IsAssemblyObject && solid.HostBooleanFeatureID.IsNull)
			{
				AddObject(solidId);
			}
		}
		else
		{
			Mc3dSolid hostSolid = solid.HostSolid;
		}
	}

	private void OnSolidChanged(Mc3dSolid solid)
	{
		if (solid is null)
		{
			return;
		}

		// A non-root solid only refreshes its existing items.
		if (solid.HostSolidID != solid.ID)
		{
			OnObjectChangedCommon(solid.ID);
			return;
		}

		ObjectTreeItemViewModel existingItem = null;

		// Only an item at assembly level is treated as the root solid's own entry.
		List<ObjectTreeItemViewModel> items = RecallObjectItems(solid.ID);
		foreach (ObjectTreeItemViewModel item in items)
		{
			if (item.IsAtAssemblyLevel)
			{
				existingItem = item;
				break;
			}
		}

		// The solid is no more an assembly solid
		if (solid.HostBooleanFeatureID != McObjectId.Null)
		{
			// The solid became part of a boolean feature. Its assembly-level item is removed, and
			// its part items refresh their state and children.
			Remove(existingItem);

			foreach (ObjectTreeItemViewModel item in items)
			{
				if (item is PartTreeItemViewModel)
				{
					item.UpdateState();
					item.UpdateChildren();
				}
			}
		}
		else
		{
			// Otherwise the existing item is refreshed, or an item is added at document level if
			// none exists.
			if (existingItem is not null)
			{
				existingItem.UpdateState();
				existingItem.UpdateChildren();
			}
			else
			{
				AddObject(solid.ID);
			}
		}
	}

	private void OnViewAppended(DrawingView view)
	{
		if (view is null)
            return;

        McObjectId hostObjectId = view.SectionID;

		// A view of a section is added under each item of that section.
		if (!hostObjectId.IsNull)
		{
			foreach (ObjectTreeItemViewModel item in RecallObjectItems(view.SectionID))
			{
				item.AddObject(view.ID);
			}
			return;
		}

		hostObjectId = view.HostSolidID;
		if (!hostObjectId.IsNull)
		{
			// A view hosted by a solid is added under the first item of that solid at assembly
			// level.
			foreach (ObjectTreeItemViewModel item in RecallObjectItems(view.HostSolidID))
			{
				if (item.IsAtAssemblyLevel)
				{
					item.AddObject(view.ID);
					break;
				}
			}
			return;
		}

		// A view with neither host is picked up by rebuilding the views folder.
		ViewsFolder.UpdateChildren();
	}
}
