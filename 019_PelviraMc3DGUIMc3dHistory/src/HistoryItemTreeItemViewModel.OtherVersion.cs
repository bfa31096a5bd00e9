/*
 * Base class for history tree items backed by a history object. After the base update runs,
 * UpdateStateOverride copies the object's status, order link, part-end flag, name, tree
 * visibility, and fixed and suppressed flags into bindable properties.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Базовый класс элемента дерева истории построения 3D-модели, соответствующий элементу.
    /// </summary>
    public abstract class HistoryItemTreeItemViewModel : ObjectTreeItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Создает экземпляр класса HistoryItemTreeItemViewModel.
        /// </summary>
        /// <param name="objectId">Id объекта Mc3dConstraint или HistoryItem.</param>
        public HistoryItemTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// Both properties are set only by UpdateStateOverride, so they change only when the tree
        /// item's state is refreshed.
        /// </summary>
        public McObjectId IdObjBefore
        {
            get => _idObjBefore;
            private set
            {
                if (_idObjBefore != value)
                {
                    _idObjBefore = value;
                    NotifyPropertyChanged("IdObjBefore");
                }
            }
        }

        public bool IsBeyondEndOfPart
        {
            get => _isBeyondEndOfPart;
            private set
            {
                if (_isBeyondEndOfPart != value)
                {
                    _isBeyondEndOfPart = value;
                    NotifyPropertyChanged("IsBeyondEndOfPart");
                }
            }
        }

        #endregion

        #endregion

        #region Protected
        #region Methods

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            var historyItem = GetObjectOfType<HistoryItem>();
            if (historyItem != null)
            {
                // Any status record at all enables the detailed status info.
                HasStatusInfo = historyItem.StatusInfo.NumRecords > 0;

                HistoryItemStatus status = historyItem.Status;
                // This is computed from the raw status before the Fail-to-Ignored rewrite below,
                // so an ignored failure still reports StatusIsNotOk as true.
                StatusIsNotOk = (status != HistoryItemStatus.Actual) && !(status == HistoryItemStatus.ActualWithSolvingError);
                DisplayAsSuppressed = false;

                if (status == HistoryItemStatus.Fail)
                {
                    var solid = historyItem.HostSolid;
                    // The reference check leaves out an item that is its own host solid. Only a
                    // failure inside another solid that ignores build errors is shown as
                    // suppressed.
                    if ((solid != null) && ((object)solid != historyItem) && solid.IsIgnoreBuildErrors)
                    {
                        DisplayAsSuppressed = true;
                        // Ignored is not a listed case in the switch, so an ignored failure gets
                        // StatusImageIndex -1 instead of the failure icon 1.
                        status = HistoryItemStatus.Ignored;
                    }
                }

                switch (status)
                {
                    case HistoryItemStatus.Null:
                        StatusImageIndex = 0;
                        break;
                    case HistoryItemStatus.Fail:
                        StatusImageIndex = 1;
                        break;
                    case HistoryItemStatus.Rejected:
                        StatusImageIndex = 2;
                        break;
                    case HistoryItemStatus.Suppressed:
                        StatusImageIndex = 4;
                        break;
                    case HistoryItemStatus.ActualWithSolvingError:
                        StatusImageIndex = 5;
                        break;
                    default:
                        StatusImageIndex = -1;
                        break;
                }
                IdObjBefore = historyItem.OrderObjBefore;
                IsBeyondEndOfPart = historyItem.IsBeyondEndOfPart;
                IsVisible = historyItem.IsShownInTree;
                Name = historyItem.Name;
                ObjectCanBeUnfixed = historyItem.CanBeUnfixed;
                ObjectIsFixed = historyItem.IsFixed;
                ObjectCanBeSafelyUnsuppressed = historyItem.CanBeSafelyUnsuppressed;
                ObjectIsSuppressed = historyItem.IsSuppressed;
            }
        }
        #endregion
        #endregion


        McObjectId _idObjBefore = McObjectId.Null;

        bool _isBeyondEndOfPart;
    }
}
