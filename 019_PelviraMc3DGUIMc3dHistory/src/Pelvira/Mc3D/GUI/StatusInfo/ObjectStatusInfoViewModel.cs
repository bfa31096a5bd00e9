/*
 * Represents one history object in the status-info view: its display name, its status records as
 * child view models, and whether it should be shown under the parent's severity filters. Create
 * accepts only ids of history items and fills the new instance through Update, which rebuilds the
 * name and records from the item's status data and then calls UpdatePresentation.
 * UpdatePresentation can also be called alone when only the parent's filter flags change; it
 * refreshes each record's visibility first and derives CommonStatus and IsVisible from the visible
 * records.
 */
using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.StatusInfo
{
    class ObjectStatusInfoViewModel : ViewModelBase
    {
        #region Fields

        bool _expanded = true;

        /// <summary>
        /// Parent supplies the severity filter flags used by UpdatePresentation.
        /// </summary>
        StatusInfoViewModel _parent;

        McObjectId _objectId;
        string _objectName;

        Status _commonStatus;
        bool _hasStatusInfo;
        bool _visible;

        ICollection<StatusInfoRecordViewModel> _records;
        #endregion
        #region Constructors
        private ObjectStatusInfoViewModel(StatusInfoViewModel parent, McObjectId objectId)
        {
            _parent = parent;
            _objectId = objectId;
        }
        #endregion
        #region Properties

        public Status CommonStatus
        {
            private set
            {
                if (_commonStatus != value)
                {
                    _commonStatus = value;
                    NotifyPropertyChanged(nameof(CommonStatus));
                }
            }
            get
            {
                return _commonStatus;
            }
        }

        public bool HasStatusInfo
        {
            get { return _hasStatusInfo; }
        }

        public bool IsExpanded
        {
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    NotifyPropertyChanged(nameof(IsExpanded));
                }
            }
            get
            {
                return _expanded;
            }
        }

        public bool IsVisible
        {
            get { return _visible; }
            private set
            {
                if (_visible != value)
                {
                    _visible = value;
                    NotifyPropertyChanged(nameof(IsVisible));
                }
            }
        }

        public McObjectId ObjectId
        {
            get { return _objectId; }
        }

        public string ObjectName
        {
            get { return _objectName; }
        }

        public StatusInfoViewModel Parent
        {
            get { return _parent; }
        }

        public ICollection<StatusInfoRecordViewModel> Records
        {
            get { return _records; }
        }

        #endregion
        #region Public methods
        
        public static ObjectStatusInfoViewModel Create(StatusInfoViewModel parent, McObjectId objectId)
        {
            // Ids of other types get null, so callers must skip null results.
            if (!objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
                return null;

            ObjectStatusInfoViewModel result = new ObjectStatusInfoViewModel(parent, objectId);
            result.Update();
            return result;
        }

        public void Update()
        {
            HistoryItem histItem = _objectId.GetObjectOfType<HistoryItem>();
            if (histItem != null)
            {
                // Name choice: the host solid itself shows its part name, a feature inside a solid
                // shows its own name followed by the host's part name, and an item with no host
                // shows just its name. If the item can't be opened, the previous name is kept.
                if (_objectId == histItem.HostSolidID)
                {
                    _objectName = histItem.PartName;
                }
                else if (!histItem.HostSolidID.IsNull)
                {
                    _objectName = $"{histItem.Name} --- \"{histItem.HostSolid.PartName}\"";
                }
                else
                {
                    _objectName = histItem.Name;
                }
            }

            var statusInfo = histItem?.StatusInfo;
            if (statusInfo != null && statusInfo.NumRecords > 0)
            {
                var recs = new List<StatusInfoRecordViewModel>();
                foreach (var statusInfoRecord in statusInfo.Records)
                {
                    recs.Add(new StatusInfoRecordViewModel(this, statusInfoRecord));
                }
                // Sorts by descending Status value so records with the greater Status come first;
                // List.Sort is not stable, so records with equal status keep no guaranteed order.
                recs.Sort((x, y) =>
                {
                    if (x.Status < y.Status)
                        return 1;
                    else if (x.Status > y.Status)
                        return -1;
                    return 0;
                });
                _records = recs;
                _hasStatusInfo = true;
            }
            else
            {
                _records = null;
                _hasStatusInfo = false;
            }
            // Notifications go out only after all fields are set, so bindings read a consistent
            // name, record list and flag.
            NotifyPropertyChanged(nameof(ObjectName));
            NotifyPropertyChanged(nameof(Records));
            NotifyPropertyChanged(nameof(HasStatusInfo));
            UpdatePresentation();
        }

        public void UpdatePresentation()
        {
            if (!HasStatusInfo)
            {
                IsVisible = false;
                return;
            }

            // CommonStatus is the greatest Status among records that are visible after their own
            // filter check. Example: an Error and an Information record with errors hidden leaves
            // only Information visible, so CommonStatus becomes Information and the object shows
            // under the information filter.
            Status? commonStatus = null;
            if (_records != null)
            {
                foreach (var snp in _records)
                {
                    snp.UpdatePresentation();
                    if (snp.IsVisible)
                    {
                        if (commonStatus == null)
                        {
                            commonStatus = snp.Status;
                        }
                        else if (snp.Status > commonStatus.Value)
                        {
                            commonStatus = snp.Status;
                        }
                    }
                }
            }
            // When no record is visible, CommonStatus keeps its last value, while the switch below
            // sees null and hides the object.
            if (commonStatus != null)
            {
                CommonStatus = commonStatus.Value;
            }

            bool visible;
            switch (commonStatus)
            {
                case Status.Error:
                    visible = _parent.IsErrorsVisible;
                    break;
                case Status.Warning:
                    visible = _parent.IsWarningsVisible;
                    break;
                case Status.Information:
                    visible = _parent.IsInformationVisible;
                    break;
                default:
                    visible = false;
                    break;
            }

            IsVisible = visible;
        }

        #endregion
    }
}
