/*
 * Turns an array of Data into what a list shows under a ViewMode. GetDataByViewMode chains the
 * pin, hide, track, read-only and storage filters in that order, then applies the chosen sort,
 * each stage taking the previous stage's output. A filter whose mode means no filtering hands back
 * the very array it got. Otherwise it builds a new array of the matching items in their incoming
 * order, and null input stays null throughout. The GetTextOf methods map mode values to localized
 * labels, and the sort helpers use LINQ ordering, which is stable, so ties keep the filtered
 * order.
 */
namespace SystemVariable
{
    using System.Collections.Generic;
    using System.Linq;

    public static class ViewModes
    {
        #region GetDataByViewMode: ViewMode

        /// <summary>
        /// Filter order does not change which items survive, since each filter tests its own
        /// property, but sorting last means only survivors are sorted. Take three items that are
        /// pinned, unpinned and pinned, with Pin set to Pinned and Sort set to ZtoA: the result is
        /// the two pinned items ordered by Name descending.
        /// </summary>
        public static Data[] GetDataByViewMode(Data[] data, ViewMode mode)
        {
            Data[] rdata = null;
            if (data != null)
            {
                rdata = data;

                // mode - Pin
                rdata = GetDataByPinMode(rdata, mode);

                // mode - Hide
                rdata = GetDataByHideMode(rdata, mode);

                // mode - Follow => Track
                rdata = GetDataByTrackMode(rdata, mode);

                // mode - ReadOnly
                rdata = GetDataByReadOnlyMode(rdata, mode);

                // mode - Storage
                rdata = GetDataByStorageMode(rdata, mode);

                // mode - Sort
                rdata = GetDataBySortMode(rdata, mode);

                // mode - default
                if (rdata == null)
                    rdata = data;
            }
            return rdata;
        }
        /// <summary>
        /// Keeps items whose PinStatus equals the selected pin mode. None returns the input array
        /// itself, not a copy, so changing the result changes the input.
        /// </summary>
        public static Data[] GetDataByPinMode(Data[] data, ViewMode mode)
        {
            Data[] rdata = null;
            if (data != null)
            {
                if (mode.Pin.Value == ViewModePin.Modes.None)
                {
                    rdata = data;
                }
                else
                {
                    // Capacity is preset to the input length, the most the filter can keep.
                    var indexes = new List<Data>(data.Length);
                    for (int index = 0; index < data.Length; index++)
                    {
                        Data d = data[index];
                        if (d.PinStatus == mode.Pin.Value)
                            indexes.Add(d);
                    }
                    rdata = indexes.ToArray();
                }
            }
            return rdata;
        }
        /// <summary>
        /// Same scheme as the pin filter, matching HideStatus against the selected hide mode.
        /// </summary>
        public static Data[] GetDataByHideMode(Data[] data, ViewMode mode)
        {
            Data[] rdata = null;
            if (data != null)
            {
                if (mode.Hide.Value == ViewModeHide.Modes.None)
                {
                    rdata = data;
                }
                else
                {
                    var indexes = new List<Data>(data.Length);
                    for (int index = 0; index < data.Length; index++)
                    {
                        Data d = data[index];
                        if (d.HideStatus == mode.Hide.Value)
                            indexes.Add(d);
                    }
                    rdata = indexes.ToArray();
                }
            }
            return rdata;
        }
        /// <summary>
        /// Same scheme again, matching TrackStatus against the selected track mode.
        /// </summary>
        public static Data[] GetDataByTrackMode(Data[] data, ViewMode mode)
        {
            Data[] rdata = null;
            if (data != null)
            {
                if (mode.Track.Value == ViewModeTrack.Modes.None)
                {
                    rdata = data;
                }
                else
                {
                    var indexes = new List<Data>(data.Length);
                    for (int index = 0; index < data.Length; index++)
                    {
                        Data d = data[index];
                        if (d.TrackStatus == mode.Track.Value)
                            indexes.Add(d);
                    }
                    rdata = indexes.ToArray();
                }
            }
            return rdata;
        }
        /// <summary>
        /// Keeps only items whose IsTrackedActive is true; it takes no ViewMode and is not part of
        /// GetDataByViewMode. Unlike the other filters it never returns null: null input yields an
        /// empty array, and the result is always a new array.
        /// </summary>
        public static Data[] GetDataByActivatedFollowMode(Data[] data)
        {
            List<Data> rdata = new List<Data>();
            if(data != null)
            {
                rdata = new List<Data>(data.Length);
                for (int index = 0; index < data.Length; index++)
                {
                    Data d = data[index];
                    if (d.IsTrackedActive)
                        rdata.Add(d);
                }
            }
            return rdata.ToArray();
        }
        /// <summary>
        /// Compares a bool rather than a status value, so each mode is mapped by hand: NotReadOnly
        /// keeps items with IsReadOnly false, and ReadOnly keeps those with true. Any mode value
        /// other than these two and None keeps no item.
        /// </summary>
        public static Data[] GetDataByReadOnlyMode(Data[] data, ViewMode mode)
        {
            Data[] rdata = null;
            if (data != null)
            {
                if (mode.ReadOnly.Value == ViewModeReadOnly.Modes.None)
                {
                    rdata = data;
                }
                else
                {
                    var indexes = new List<Data>(data.Length);
                    for (int index = 0; index < data.Length; index++)
                    {
                        Data d = data[index];
                        if ((mode.ReadOnly.Value == ViewModeReadOnly.Modes.NotReadOnly && d.IsReadOnly == false) ||
                            (mode.ReadOnly.Value == ViewModeReadOnly.Modes.ReadOnly && d.IsReadOnly == true))
                            indexes.Add(d);
                    }
                    rdata = indexes.ToArray();
                }
            }
            return rdata;
        }
        /// <summary>
        /// Here Default, not None, disables filtering. Each item's Storage goes through
        /// Utility.ConvertStorageToStorageMode before the comparison, so the match is on the
        /// converted mode. The Registry and Session sorts below reuse this method to pull out one
        /// storage group.
        /// </summary>
        public static Data[] GetDataByStorageMode(Data[] data, ViewMode mode)
        {
            Data[] rdata = null;
            if (data != null)
            {
                if (mode.Storage.Value == ViewModeStorage.Modes.Default)
                {
                    rdata = data;
                }
                else
                {
                    var indexes = new List<Data>(data.Length);
                    for (int index = 0; index < data.Length; index++)
                    {
                        Data d = data[index];
                        if (mode.Storage.Value == Utility.ConvertStorageToStorageMode(d.Storage))
                            indexes.Add(d);
                    }
                    rdata = indexes.ToArray();
                }
            }
            return rdata;
        }
        /// <summary>
        /// Sorting never drops items, and null input returns null. A sort mode with no case in the
        /// switch leaves rdata as the input array, keeping the incoming order. Each sort helper
        /// returns a new array.
        /// </summary>
        public static Data[] GetDataBySortMode(Data[] data, ViewMode mode)
        {
            Data[] rdata = null;
            if (data != null)
            {
                rdata = data;

                // mode - sort
                switch (mode.Sort.Value)
                {
                    case ViewModeSort.Modes.AtoZ:                   rdata = sortDataBySortModeAtoZ(rdata); break;
                    case ViewModeSort.Modes.ZtoA:                   rdata = sortDataBySortModeZtoA(rdata); break;
                    case ViewModeSort.Modes.MostPopular:            rdata = sortDataBySortMostPopular(rdata); break;
                    case ViewModeSort.Modes.LeastPopular:           rdata = sortDataBySortLeastPopular(rdata); break;
                    case ViewModeSort.Modes.MostRecent:             rdata = sortDataBySortMostRecent(rdata); break;
                    case ViewModeSort.Modes.LeastRecent:            rdata = sortDataBySortLeastRecent(rdata); break;
                    case ViewModeSort.Modes.UnPinFirst:             rdata = sortDataBySortUnPinFirst(rdata); break;
                    case ViewModeSort.Modes.NotTrackedFirst:        rdata = sortDataBySortNotTrackedFirst(rdata); break;
                    case ViewModeSort.Modes.ShownFirst:             rdata = sortDataBySortShownFirst(rdata); break;
                    case ViewModeSort.Modes.NotReadOnlyFirst:       rdata = sortDataBySortNotReadOnlyFirst(rdata); break;

                    case ViewModeSort.Modes.PinFirst:               rdata = sortDataBySortPinFirst(rdata); break;
                    case ViewModeSort.Modes.TrackedActiveFirst:     rdata = sortDataBySortTrackedActiveFirst(rdata); break;
                    case ViewModeSort.Modes.TrackedFirst:           rdata = sortDataBySortTrackedFirst(rdata); break;
                    case ViewModeSort.Modes.HiddenFirst:            rdata = sortDataBySortHiddenFirst(rdata); break;
                    case ViewModeSort.Modes.ReadOnlyFirst:          rdata = sortDataBySortReadOnlyFirst(rdata); break;

                    case ViewModeSort.Modes.Storage:                rdata = sortDataBySortStorage(rdata); break;
                    case ViewModeSort.Modes.StorageReverse:         rdata = sortDataBySortStorageReverse(rdata); break;
                    case ViewModeSort.Modes.StorageRegistry:        rdata = sortDataBySortStorageRegistry(rdata); break;
                    case ViewModeSort.Modes.StorageSession:         rdata = sortDataBySortStorageSession(rdata); break;
                }

                // mode - default
                if (rdata == null)
                    rdata = data;
            }
            return rdata;
        }

        /// <summary>
        /// Label for the pin filter; a value outside the three cases yields an empty string. The
        /// hide, follow and read-only variants below follow the same pattern.
        /// </summary>
        public static string GetTextOfPinViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.Pin.Value)
            {
                case ViewModePin.Modes.None:        text = Localization.ViewMode_Filter_PinnedAndNotPinned; break;
                case ViewModePin.Modes.Pinned:      text = Localization.ViewMode_Filter_PinnedOnly; break;
                case ViewModePin.Modes.NotPinned:   text = Localization.ViewMode_Filter_NotPinnedOnly; break;
            }
            return text;
        }
        public static string GetTextOfHideViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.Hide.Value)
            {
                case ViewModeHide.Modes.None:       text = Localization.ViewMode_Filter_HiddenAndNotHidden; break;
                case ViewModeHide.Modes.Hidden:     text = Localization.ViewMode_Filter_HiddenOnly; break;
                case ViewModeHide.Modes.NotHidden:  text = Localization.ViewMode_Filter_NotHiddenOnly; break;
            }
            return text;
        }
        /// <summary>
        /// The label keys say Followed, while the switch uses track mode values, so Tracked maps to
        /// the followed-only label.
        /// </summary>
        public static string GetTextOfFollowViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.Track.Value)
            {
                case ViewModeTrack.Modes.None:      text = Localization.ViewMode_Filter_FollowedAndNotFollowed; break;
                case ViewModeTrack.Modes.Tracked:   text = Localization.ViewMode_Filter_FollowedOnly; break;
                case ViewModeTrack.Modes.NotTracked:text = Localization.ViewMode_Filter_NotFollowedOnly; break;
            }
            return text;
        }
        public static string GetTextOfReadOnlyViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.ReadOnly.Value)
            {
                case ViewModeReadOnly.Modes.None:       text = Localization.ViewMode_Filter_ReadOnlyAndNotReadOnly; break;
                case ViewModeReadOnly.Modes.ReadOnly:   text = Localization.ViewMode_Filter_ReadOnlyOnly; break;
                case ViewModeReadOnly.Modes.NotReadOnly:text = Localization.ViewMode_Filter_NotReadOnlyOnly; break;
            }
            return text;
        }
        public static string GetTextOfSortViewMode(ViewMode mode)
        {
            return GetTextOfSortViewMode(mode.Sort.Value);
        }
        /// <summary>
        /// UnPinFirst maps to the pinned-below label, because pinned items end up last. The four
        /// storage sorts have no case, so Storage, StorageReverse, StorageRegistry and
        /// StorageSession produce an empty string.
        /// </summary>
        public static string GetTextOfSortViewMode(ViewModeSort.Modes mode)
        {
            string text = "";
            switch (mode)
            {
                case ViewModeSort.Modes.AtoZ:                   text = Localization.ViewMode_Sort_FromAtoZ; break;
                case ViewModeSort.Modes.ZtoA:                   text = Localization.ViewMode_Sort_FromZtoA; break;
                case ViewModeSort.Modes.MostPopular:            text = Localization.ViewMode_Sort_MostPopular; break;
                case ViewModeSort.Modes.LeastPopular:           text = Localization.ViewMode_Sort_LeastPopular; break;
                case ViewModeSort.Modes.MostRecent:             text = Localization.ViewMode_Sort_MostRecent; break;
                case ViewModeSort.Modes.LeastRecent:            text = Localization.ViewMode_Sort_LeastRecent; break;
                case ViewModeSort.Modes.UnPinFirst:             text = Localization.ViewMode_Sort_PinnedBelow; break;
                case ViewModeSort.Modes.PinFirst:               text = Localization.ViewMode_Sort_PinnedAbove; break;
                case ViewModeSort.Modes.ShownFirst:             text = Localization.ViewMode_Sort_HiddenBelow; break;
                case ViewModeSort.Modes.HiddenFirst:            text = Localization.ViewMode_Sort_HiddenAbove; break;
                case ViewModeSort.Modes.NotTrackedFirst:        text = Localization.ViewMode_Sort_FollowedBelow; break;
                case ViewModeSort.Modes.TrackedFirst:           text = Localization.ViewMode_Sort_FollowedAbove; break;
                case ViewModeSort.Modes.TrackedActiveFirst:     text = Localization.ViewMode_Sort_TrackedActiveAbove; break;
                case ViewModeSort.Modes.NotReadOnlyFirst:       text = Localization.ViewMode_Sort_ReadOnlyBelow; break;
                case ViewModeSort.Modes.ReadOnlyFirst:          text = Localization.ViewMode_Sort_ReadOnlyAbove; break;
            }
            return text;
        }

        #endregion

        #region Sort

        /// <summary>
        /// Name sorts use the default comparer for the type of Name. Ties keep their filtered order
        /// because OrderBy is stable.
        /// </summary>
        private static Data[] sortDataBySortModeAtoZ(Data[] data)
        {
            return data.OrderBy(u => u.Name).ToArray();
        }
        private static Data[] sortDataBySortModeZtoA(Data[] data)
        {
            return data.OrderByDescending(u => u.Name).ToArray();
        }
        /// <summary>
        /// Descending puts the largest key first: MostPopular lists rank 9 before rank 3, and
        /// MostRecent puts the largest TimeWhenChanged on top. The ascending variants reverse this.
        /// </summary>
        private static Data[] sortDataBySortMostPopular(Data[] data)
        {
            return data.OrderByDescending(u => u.Rank).ToArray();
        }
        private static Data[] sortDataBySortLeastPopular(Data[] data)
        {
            return data.OrderBy(u => u.Rank).ToArray();
        }
        private static Data[] sortDataBySortMostRecent(Data[] data)
        {
            return data.OrderByDescending(u => u.TimeWhenChanged).ToArray();
        }
        private static Data[] sortDataBySortLeastRecent(Data[] data)
        {
            return data.OrderBy(u => u.TimeWhenChanged).ToArray();
        }
        /// <summary>
        /// Boolean keys order false before true. So OrderBy on IsPinned puts unpinned items first,
        /// and the descending variant puts pinned ones first. The tracked, hidden and read-only
        /// pairs below work the same way.
        /// </summary>
        private static Data[] sortDataBySortUnPinFirst(Data[] data)
        {
            return data.OrderBy(u => u.IsPinned).ToArray();
        }
        private static Data[] sortDataBySortPinFirst(Data[] data)
        {
            return data.OrderByDescending(u => u.IsPinned).ToArray();
        }
        private static Data[] sortDataBySortNotTrackedFirst(Data[] data)
        {
            return data.OrderBy(u => u.IsTracked).ToArray();
        }
        private static Data[] sortDataBySortTrackedFirst(Data[] data)
        {
            return data.OrderByDescending(u => u.IsTracked).ToArray();
        }
        /// <summary>
        /// Orders by TrackStatus descending, so statuses with a higher underlying enum value come
        /// first. Which statuses land on top depends on how that enum's members are numbered.
        /// </summary>
        private static Data[] sortDataBySortTrackedActiveFirst(Data[] data)
        {
            return data.OrderByDescending(u => u.TrackStatus).ToArray();
        }
        private static Data[] sortDataBySortShownFirst(Data[] data)
        {
            return data.OrderBy(u => u.IsHidden).ToArray();
        }
        private static Data[] sortDataBySortHiddenFirst(Data[] data)
        {
            return data.OrderByDescending(u => u.IsHidden).ToArray();
        }
        private static Data[] sortDataBySortNotReadOnlyFirst(Data[] data)
        {
            return data.OrderBy(u => u.IsReadOnly).ToArray();
        }
        private static Data[] sortDataBySortReadOnlyFirst(Data[] data)
        {
            return data.OrderByDescending(u => u.IsReadOnly).ToArray();
        }
        /// <summary>
        /// Groups items by converted storage mode, higher enum values first; StorageReverse gives
        /// the opposite order. Within a group the earlier order is kept.
        /// </summary>
        private static Data[] sortDataBySortStorage(Data[] data)
        {
            return data.OrderByDescending(u => Utility.ConvertStorageToStorageMode(u.Storage)).ToArray();
        }
        private static Data[] sortDataBySortStorageReverse(Data[] data)
        {
            return data.OrderBy(u => Utility.ConvertStorageToStorageMode(u.Storage)).ToArray();
        }
        /// <summary>
        /// Moves the Registry group to the front. It sorts by storage, pulls out the items whose
        /// converted storage is Registry, then appends the rest in their storage order.
        /// </summary>
        private static Data[] sortDataBySortStorageRegistry(Data[] data)
        {
            data = sortDataBySortStorage(data);

            Data[] registry = GetDataByStorageMode(data, new ViewMode(ViewModeStorage.Modes.Registry));
            // Except removes the Registry items using Data's default equality and yields distinct
            // elements only, so an item present twice in the remainder appears once.
            data = data.Except(registry).ToArray();
            return registry.Concat(data).ToArray();
        }
        /// <summary>
        /// Same as the Registry sort, with the Session group moved to the front.
        /// </summary>
        private static Data[] sortDataBySortStorageSession(Data[] data)
        {
            data = sortDataBySortStorage(data);

            Data[] session = GetDataByStorageMode(data, new ViewMode(ViewModeStorage.Modes.Session));
            data = data.Except(session).ToArray();
            return session.Concat(data).ToArray();
        }

        #endregion
    }
}
