/*
 * Shows a coordinate-system point, axis or plane in the history tree. It is either backed by a
 * work object, or created from a GCSElementType as a placeholder with a null object id. The icon
 * index set in the constructors also serves as the point, axis or plane flag read by ObjectIsAxis,
 * ObjectIsPlane and ObjectIsPoint. EnsureGcsElement can swap a placeholder in a GCS folder for an
 * item bound to the real element, and IsUsefulForInputOverride calls it before delegating.
 * UpdateStateOverride and UpdateChildrenOverride apply the same test on attached 3D constraints,
 * so the expand flag matches the constraint children that get built.
 */
using System;
using System.Collections.Generic;
using Pelvira.Wpf.ViewModels;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Представляет в дереве истории построения 3D-модели точку, ось или плоскость системы координат 3D-модели, рабочую точку, рабочую ось или рабочую плоскость.
    /// </summary>
    public class CoordSysObjectTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        #region Constructors

	    /// <summary/>
        public CoordSysObjectTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            // An id that is none of the three work types leaves ImageIndex at its default and
            // _gcsElementType at Null. A failure while reading the object is only logged, so
            // construction still completes.
            try
            {
                if (IsObjectOfType<WorkPoint>())
                {
                    ImageIndex = 17;  // csys_point
                    var workPoint = GetObjectOfType<WorkPoint>();
                    _gcsElementType = workPoint.GCSItemType;
                }
                else if (IsObjectOfType<WorkAxis>())
                {
                    ImageIndex = 16;  // csys_axis
                    var workAxis = GetObjectOfType<WorkAxis>();
                    _gcsElementType = workAxis.GCSItemType;
                }
                else if (IsObjectOfType<WorkPlane>())
                {
                    ImageIndex = 15;  // csys_plane
                    var workPlane = GetObjectOfType<WorkPlane>();
                    _gcsElementType = workPlane.GCSItemType;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            // Coordinate-system items are always shown as fixed and cannot be unfixed, whichever
            // branch ran above.
            ObjectCanBeUnfixed = false;
            ObjectIsFixed = true;
        }

	    /// <summary/>
	    public CoordSysObjectTreeItemViewModel(GCSElementType gcsElementType) : base(McObjectId.Null)
		{
			_gcsElementType = gcsElementType;
			// The type must be one of the eight keys filled by the static constructor, or the
			// dictionary indexer throws.
			Name = GcsElementNames[gcsElementType];
			switch (gcsElementType)
			{
				case GCSElementType.XY: case GCSElementType.YZ: case GCSElementType.ZX:
					{
						ImageIndex = 15; // csys_plane
					}; break;
				case GCSElementType.X: case GCSElementType.Y: case GCSElementType.Z: 
					{
						ImageIndex = 16; // csys_axis
					}; break;
				case GCSElementType.Origin:
					{
						ImageIndex = 17; // csys_point
					}; break;
			}
			ObjectCanBeUnfixed = false;
			ObjectIsFixed = true;
		}
        #endregion


        #region Public
        #region Properties

        /// <summary>
        /// Сведения о роли объекта в системе координат 3D-модели. Если объект не элемент системы координат, возвращается GCSElementType.Null.
        /// </summary>
        public GCSElementType GcsElementType
        {
            get
            {
                return _gcsElementType;
            }
        }

        /// <summary>
        /// Признак элемента системы координат 3D-модели: true - представляет точку, ось или плоскость системы координат, false - не является точкой, осью или плоскостью системы координат.
        /// </summary>
        public bool ObjectIsGcsElement
        {
            get
            {
                return GcsElementType != GCSElementType.Null;
            }
        }

        /// <summary>
        /// Признак точки, оси или плоскости системы координат: true - представляет ось, false - представляет точку или плоскость.
        /// </summary>
        public bool ObjectIsAxis
        {
            get
            {
                // These three flags depend on the icon index, so changing the icon numbers in the
                // constructors changes these results as well.
                return ImageIndex == 16;
            }
        }

        /// <summary>
        /// Признак точки, оси или плоскости системы координат: true - представляет плоскость, false - представляет точку или ось.
        /// </summary>
        public bool ObjectIsPlane
        {
            get
            {
                return ImageIndex == 15;
            }
        }

        /// <summary>
        /// Признак точки, оси или плоскости системы координат: true - представляет точку, false - представляет ось или плоскость.
        /// </summary>
        public bool ObjectIsPoint
        {
            get
            {
                return ImageIndex == 17;
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Если экземпляр класса представляет элемент системы координат без объекта МС, заменяет его в папке элементом, представляющим объект МС.
        /// </summary>
        /// <returns>Если требовалось создать объект, то возвращает созданный объект. Если объект не может быть создан, то возвращает null. Иначе возвращает this.</returns>
        public CoordSysObjectTreeItemViewModel EnsureGcsElement()
        {
            // Items that are not GCS elements get null, so callers can tell them apart from a
            // placeholder that could not be resolved.
            if (!ObjectIsGcsElement)
            {
                return null;
            }
            if (ObjectId != McObjectId.Null)
            {
                return this;
            }
            var gcsFolder = Parent as GcsFolderTreeItemViewModel;
            if (gcsFolder == null)
            {
                return null;
            }
            DocHistory history = GetDocumentHistory();
            if (history == null)
            {
                return null;
            }
            CoordSysObject gcsElement = history.GetGCSElement(GcsElementType);
            if (gcsElement == null)
            {
                return null;
            }
            // During a command the placeholder is replaced in the folder by a new item for the
            // real element, at the same index. The search assumes that every folder child is a
            // CoordSysObjectTreeItemViewModel and that one of them has this element type.
            if (McObjectManager.IsInCommand)
            {
                var gcsElementTreeItem = new CoordSysObjectTreeItemViewModel(gcsElement.ID);
                var items = (IList<IItemViewModel>)gcsFolder.Items;
                int index = 0;
                CoordSysObjectTreeItemViewModel child = (CoordSysObjectTreeItemViewModel)items[index];
                while (child.GcsElementType != GcsElementType)
                {
                    ++index;
                    child = (CoordSysObjectTreeItemViewModel)items[index];
                }
                gcsFolder.Remove(child);
                gcsFolder.Insert(index, gcsElementTreeItem);
                return gcsElementTreeItem;
            }
            // Outside a command the folder is not changed. The first child with the same element
            // type is returned, which can be this placeholder itself.
            foreach (CoordSysObjectTreeItemViewModel child in (IEnumerable<IItemViewModel>)gcsFolder.Items)
            {
                if (child.GcsElementType == GcsElementType)
                {
                    return child;
                }
            }
            return null;
        }
        #endregion
        #endregion
        #region Protected
        #region Methods

        protected override bool IsUsefulForInputOverride()
        {
            // Only a placeholder is redirected. The replacement has a real ObjectId, so its own
            // call skips this branch and goes to the base check.
            if (ObjectIsGcsElement && ObjectId == McObjectId.Null)
            {
                var gcsElementItem = EnsureGcsElement();
                if (gcsElementItem != null && gcsElementItem != this)
                {
                    return gcsElementItem.IsUsefulForInputOverride();
                }
            }
            return base.IsUsefulForInputOverride();
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            var idObject = ObjectId;

            // A placeholder has no object to show, so its object is marked not visible.
            if (idObject.IsNull)
            {
                ObjectIsVisible = false;
            }
            // Work objects follow the owner document's setting for showing work objects, while
            // coordinate-system elements keep their own visibility.
            if (!ObjectIsGcsElement && Owner != null)
            {
                IsVisible = Owner.WorkObjectsAreVisible;
            }

            bool canHaveItems = false;
            var coordSysObject = idObject.GetObjectOfType<CoordSysObject>();
            if (coordSysObject != null)
            {
                // When the IsProVersion flag is set, an object hosted in a solid never gets
                // constraint children; without the flag the host is not checked.
                if (!InternalTools.IsProVersion || coordSysObject.HostSolidID.IsNull)
                {
                    var constraintList3d = coordSysObject.GetAttached3dConstraints();
                    if (constraintList3d != null && constraintList3d.Count > 0)
                    {
                        foreach (var mc3dConstraint in constraintList3d)
                        {
                            // A constraint only counts if this object is one of its three
                            // arguments, which is the same test used when the children are built.
                            if (idObject == mc3dConstraint.FirstObjectId ||
                                idObject == mc3dConstraint.SecondObjectId ||
                                idObject == mc3dConstraint.ThirdObjectId)
                            {
                                canHaveItems = true;
                                break;
                            }
                        }
                    }
                }
            }
            CanHaveItems = canHaveItems;
        }

        protected override void UpdateChildrenOverride()
        {
            base.UpdateChildrenOverride();
            // Children are removed before the checks below, so an object that can no longer be
            // read, or is skipped, ends up with no children.
            RemoveAllChildren();

            var coordSysObject = GetObjectOfType<CoordSysObject>();
            if (coordSysObject == null)
            {
                return;
            }
            var constraintList3d = coordSysObject.GetAttached3dConstraints();
            if (constraintList3d == null)
            {
                return;
            }
            if (InternalTools.IsProVersion)
            {
                if (!coordSysObject.HostSolidID.IsNull)
                {
                    return;
                }
            }
            var objectId = ObjectId;
            foreach (var mc3dConstraint in constraintList3d)
            {
                if (mc3dConstraint.FirstObjectId == objectId ||
                    mc3dConstraint.SecondObjectId == objectId ||
                    mc3dConstraint.ThirdObjectId == objectId)
                {
                    var treeItem = new ConstraintTreeItemViewModel(mc3dConstraint.ID);
                    // UpdateState is called only for items that Add accepted, so a rejected item
                    // does no database work.
                    if (Add(treeItem))
                    {
                        treeItem.UpdateState();
                    }
                }
            }
        }
        #endregion
        #endregion


        static CoordSysObjectTreeItemViewModel()
		{
			// Element names are built once per type. Only the origin name comes from resources;
			// the axis and plane names are fixed strings.
			var gcsElementNames = new Dictionary<GCSElementType, string>();
			gcsElementNames.Add(GCSElementType.Null, string.Empty);
			gcsElementNames.Add(GCSElementType.Origin, Properties.Resources.OriginTreeItemName);
			gcsElementNames.Add(GCSElementType.X, "oX");
			gcsElementNames.Add(GCSElementType.Y, "oY");
			gcsElementNames.Add(GCSElementType.Z, "oZ");
			gcsElementNames.Add(GCSElementType.XY, "XY");
			gcsElementNames.Add(GCSElementType.YZ, "YZ");
			gcsElementNames.Add(GCSElementType.ZX, "ZX");
			GcsElementNames = gcsElementNames;
		}
		static Dictionary<GCSElementType, string> GcsElementNames;


		/// <summary>
		/// Роль объекта в системе координат 3D-модели.
		/// </summary>
		GCSElementType _gcsElementType = GCSElementType.Null;
    }
}
