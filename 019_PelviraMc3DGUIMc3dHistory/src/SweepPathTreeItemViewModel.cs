using Pelvira.Wpf.ViewModels;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;

using Resources = Pelvira.Mc3D.GUI.Mc3dHistory.Resources;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Класс элемента дерева, представляющего путь выдавливания для бобышки вдоль траектории или шва.
    /// Путь может быть одиночным либо составным.
    /// </summary>
    public class SweepPathTreeItemViewModel : ObjectTreeItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Создает экземпляр класса SweepPathTreeItemViewModel для одиночного пути.
        /// </summary>
        /// <param name="objectId">
        /// Id собственно пути, который в случае одиночного пути совпадает с параметром ObjectId родительского объекта. 
        /// Может указывать на контур каркаса, одиночный каркас, дугу, эллипс или сложную кривую.
        /// </param>
        public SweepPathTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            // SweepFeatureTreeItemViewModel: ObjectId = id темы бобышки, Child = SweepPathTreeItemViewModel
            CanHaveItems = false;
            // Both constructors use the same path icon.
            ImageIndex = ImageIndex.TI_ExtrudePath;
            // A single path keeps its own id as the only geometry id, so state updates follow the
            // single-object branch.
            GeometryIds = new McObjectId[] { objectId };
            UpdateSingleObjectPath();
        }

        /// <summary>
        /// Создает экземпляр класса SweepPathTreeItemViewModel для неявного (составного) пути.
        /// </summary>
        public SweepPathTreeItemViewModel(McObjectId[] objectIds) : base(McObjectId.Null)
        {
            // SweepFeatureTreeItemViewModel: ObjectId = id темы бобышки, Child = SweepPathTreeItemViewModel
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_ExtrudePath;
            // The array is copied so later changes to the caller's array do not alter this item's
            // segments.
            GeometryIds = (McObjectId[])objectIds.Clone();
            UpdateMultiObjectPath();
        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// Id сегментов пути.
        /// </summary>
        public McObjectId[] GeometryIds { get; private set; }

        /// <summary>
        /// Признак, что путь состоит из одного плоского эскиза.
        /// </summary>
        public bool PathIsPlanarSketch { get; private set; }

        /// <summary>
        /// Признак, что эскиз пути находится в режиме редактирования.
        /// </summary>
        public bool SketchIsInEditMode { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает бобышку родительского элемента дерева.
        /// </summary>
        /// <returns>Если родительский элемент SweepFeatureTreeItemViewModel, возвращает ExtrudeAlongPathFeature. Если нет, то null.</returns>
        public ExtrudeAlongPathFeature GetSweepFeature()
        {
            // Only a sweep-feature parent holds the feature; any other parent gives null, and
            // highlighting then does nothing.
            if (Parent is SweepFeatureTreeItemViewModel)
            {
                return ((SweepFeatureTreeItemViewModel)Parent).GetObjectOfType<ExtrudeAlongPathFeature>();
            }
            return null;
        }

        /// <summary>
        /// Вызывает подсветку пути, который играет роль траектории для бобышки.
        /// </summary>
        public override void HighlightObject()
        {
            var feature = GetSweepFeature();
            feature?.HighlightPath();
        }

        /// <summary>
        /// Вызывает снятие подсветки пути, который играет роль траектории для бобышки.
        /// </summary>
        public override void UnhighlightObject()
        {
            var feature = GetSweepFeature();
            feature?.UnhighlightPath();
        }

        #endregion

        #endregion

        #region Protected

        #region Methods

        /// <summary>
        /// Обновление состояния элемента дерева.
        /// </summary>
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            // The path counts as visible when at least one segment is a visible entity; an empty
            // or null list leaves it hidden.
            bool isVisible = false;
            if (GeometryIds != null)
            {
                foreach (var id in GeometryIds)
			    {
                    var mcDbEntity = id.GetObjectOfType<McDbEntity>();
                    if (mcDbEntity != null && mcDbEntity.Visibility > 0)
				    {
					    isVisible = true;
					    break;
				    }
                }

                // Детализируем информацию, выводимую в строке дерева
                if (GeometryIds.Length == 1)
                {
                    UpdateSingleObjectPath();
                }
                else
                {
                    UpdateMultiObjectPath();
                }
            }
			ObjectIsVisible = isVisible;
        }

        /// <summary>
        /// Конкретизируем текст строки дерева для случая пути, состоящего из одного объекта (каркаса, дуги, эллипса или эскиза).
        /// </summary>
        void UpdateSingleObjectPath()
        {
            string caption = Resources.PathTreeItemName;
            // Null means no detail, leaving the bare caption; appending to null with += starts
            // from an empty string.
            string pathName = null;

            if (ObjectId.IsSubEntity) 
            {
                // объект - часть каркаса или тела
                var parentId = ObjectId.GetParentId();
                if (parentId.IdentifiesObjectOfType<HistoryItem>())
                {
                    // A solid parent means the path is an edge, so "Edge, " precedes the parent
                    // name.
                    if (parentId.IdentifiesObjectOfType<Mc3dSolid>())
                    {
                        pathName += Resources.Edge + ", ";
                    }
                    var parent = parentId.GetObjectOfType<HistoryItem>();
                    if (parent != null)
                    {
                        pathName += parent.Name;
                    }
                }
            }
            else
            {
                // сам путь является каркасом, дугой, эллипсом или эскизом
                McObject pathObject = ObjectId.GetObject();
                if (pathObject is PlanarSketch)
                {
                    var sketch = (PlanarSketch)pathObject;
                    PathIsPlanarSketch = true;
                    // Sketch state is copied here so sketch paths show suppression and fixing like
                    // sketch items.
                    ObjectCanBeSafelyUnsuppressed = sketch.IsSuppressed;
                    ObjectIsSuppressed = sketch.IsSuppressed;
                    ObjectCanBeUnfixed = sketch.CanBeUnfixed;
                    ObjectIsFixed = sketch.IsFixed;
                    SketchIsInEditMode = sketch.IsInEditMode;
                    pathName = sketch.Name;
                }
                else if (pathObject != null)
                {
                    pathName = McObjectManager.GetClassName(pathObject.ClassID);
                }
            }
            if (pathName != null)
            {
                // Example: a sketch named S1 gives the path caption followed by " (S1)".
                caption = Resources.PathTreeItemName + " (" + pathName + ")";
            }
            Name = caption;
        }

        /// <summary>
        /// Формирует текст строки дерева для составного (неявного) пути.
        /// </summary>
        void UpdateMultiObjectPath()
        {
            Name = Resources.PathTreeItemName;
        }

        #endregion
        #endregion
    }
}
