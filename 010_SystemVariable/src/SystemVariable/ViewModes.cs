/*
 * Narrows and orders an array of Data items according to the settings held in a ViewMode, and
 * supplies localized labels describing those settings. GetDataByViewMode chains the filters in a
 * fixed order: pin, hide, track, read-only and then storage. It sorts only after all filters have
 * run, so sorting touches just the surviving items. Each filter either passes its input through
 * untouched when its mode is None, or builds a new array of the matching items in their original
 * order. The private sort helpers use LINQ orderby, which is stable, so items with equal keys keep
 * the order the filters left them in.
 */
using SysVarMonitor;
using System.Collections.Generic;
using System.Linq;

namespace SystemVariable
{
    public static class ViewModes
    {
        /// <summary>
        /// Returns null only when data is null. Otherwise, each stage takes the previous stage's
        /// output. For example, take five items, two of them pinned, with Pin set to Pinned and
        /// every other filter set to None. The pin stage keeps those two, the later filters pass
        /// them through, and the sort orders just those two.
        /// </summary>
        public static Data[] GetDataByViewMode(Data[] data, ViewMode mode)
        {
            // Stays null for null input, so callers must handle a null return.
            Data[] result = null;
            if (data != null)
            {
                result = data;

                // All five filters use AND logic: an item survives only if it passes every active
                // filter.
                result = GetDataByPinMode(result, mode);
                result = GetDataByHideMode(result, mode);
                result = GetDataByTrackMode(result, mode);
                result = GetDataByReadOnlyMode(result, mode);
                result = GetDataByStorageMode(result, mode);


                result = GetDataBySortMode(result, mode);

                if (result == null)
                {
                    result = data;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the items whose PinStatus equals the selected pin mode, comparing the enum values
        /// directly.
        /// </summary>
        public static Data[] GetDataByPinMode(Data[] data, ViewMode mode)
        {
            Data[] result = null;
            if (data != null)
            {
                // None means no pin filtering, and the same array instance is returned rather than
                // a copy.
                if (mode.Pin.Value == ViewModePin.Modes.None)
                {
                    result = data;
                }
                else
                {
                    // The capacity is sized to the input length because the filtered list can
                    // never grow beyond it.
                    List<Data> dataFiltered = new List<Data>(data.Length);

                    foreach (Data dataOne in data)
                    {
                        if (dataOne.PinStatus == mode.Pin.Value)
                        {
                            dataFiltered.Add(dataOne);
                        }
                    }

                    // If nothing matches, the result is an empty array, not null, so later stages
                    // still run normally.
                    result = dataFiltered.ToArray();
                }
            }
            return result;
        }
        /// <summary>
        /// Works the same way as the pin filter, but compares HideStatus with the selected hide
        /// mode.
        /// </summary>
        public static Data[] GetDataByHideMode(Data[] data, ViewMode mode)
        {
            Data[] result = null;
            if (data != null)
            {
                // None passes the input through unchanged, keeping the same instance.
                if (mode.Hide.Value == ViewModeHide.Modes.None)
                {
                    result = data;
                }
                else
                {
                    List<Data> dataFiltered = new List<Data>(data.Length);

                    foreach (Data dataOne in data)
                    {
                        if (dataOne.HideStatus == mode.Hide.Value)
                        {
                            dataFiltered.Add(dataOne);
                        }
                    }

                    result = dataFiltered.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Works the same way as the pin filter, but compares TrackStatus with the selected track
        /// mode.
        /// </summary>
        public static Data[] GetDataByTrackMode(Data[] data, ViewMode mode)
        {
            Data[] result = null;
            if (data != null)
            {
                // None returns the input array itself, so no filtering or copying takes place.
                if (mode.Track.Value == ViewModeTrack.Modes.None)
                {
                    result = data;
                }
                else
                {
                    List<Data> dataFiltered = new List<Data>(data.Length);

                    foreach (Data dataOne in data)
                    {
                        if (dataOne.TrackStatus == mode.Track.Value)
                        {
                            dataFiltered.Add(dataOne);
                        }
                    }

                    result = dataFiltered.ToArray();
                }
            }
            return result;
        }
        /// <summary>
        /// Stands apart from the ViewMode chain and keeps only the items whose IsTrackedActive is
        /// true. Unlike the other filters, a null input yields an empty array rather than null.
        /// </summary>
        public static Data[] GetDataByActivatedFollowMode(Data[] data)
        {
            // Starts as an empty list so that the null case still produces an empty array.
            List<Data> dataFiltered = new List<Data>();
            if (data != null)
            {
                dataFiltered = new List<Data>(data.Length);
                foreach (Data dataOne in data)
                {
                    if (dataOne.IsTrackedActive)
                    {
                        dataFiltered.Add(dataOne);
                    }
                }
            }
            return dataFiltered.ToArray();
        }

        /// <summary>
        /// Unlike the other filters, this one does not compare a status against the mode. It maps
        /// the mode to a required value of the boolean IsReadOnly.
        /// </summary>
        public static Data[] GetDataByReadOnlyMode(Data[] data, ViewMode mode)
        {
            Data[] result = null;
            if (data != null)
            {
                if (mode.ReadOnly.Value == ViewModeReadOnly.Modes.None)
                {
                    result = data;
                }
                else
                {
                    List<Data> dataFiltered = new List<Data>(data.Length);

                    foreach (Data dataOne in data)
                    {
                        // Only the NotReadOnly and ReadOnly values are matched here. Any other
                        // mode value except None satisfies neither branch and filters out every
                        // item.
                        if (mode.ReadOnly.Value == ViewModeReadOnly.Modes.NotReadOnly && dataOne.IsReadOnly == false ||
                            mode.ReadOnly.Value == ViewModeReadOnly.Modes.ReadOnly && dataOne.IsReadOnly == true)
                        {
                            dataFiltered.Add(dataOne);
                        }
                    }

                    result = dataFiltered.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Compares the storage mode with each item's Storage after converting it through
        /// Utility.ConvertStorageToStorageMode, because the two are not compared directly.
        /// </summary>
        public static Data[] GetDataByStorageMode(Data[] data, ViewMode mode)
        {
            Data[] result = null;
            if (data != null)
            {
                if (mode.Storage.Value == ViewModeStorage.Modes.None)
                {
                    result = data;
                }
                else
                {
                    List<Data> dataFiltered = new List<Data>(data.Length);

                    foreach (Data dataOne in data)
                    {
                        // The conversion runs once per item during each filtering pass.
                        if (mode.Storage.Value == Utility.ConvertStorageToStorageMode(dataOne.Storage))
                        {
                            dataFiltered.Add(dataOne);
                        }
                    }

                    result = dataFiltered.ToArray();
                }
            }
            return result;
        }




        /// <summary>
        /// Reorders the items according to mode.Sort. Any sort value without a case here leaves the
        /// input order unchanged and returns the same array.
        /// </summary>
        public static Data[] GetDataBySortMode(Data[] data, ViewMode mode)
        {
            Data[] result = null;
            if (data != null)
            {
                // Starts from the input so that unmatched sort values fall through with the
                // original order.
                result = data;

                switch (mode.Sort.Value)
                {
                    case ViewModeSort.Modes.AtoZ:
                        result = sortDataBySortModeAtoZ(result);
                        break;

                    case ViewModeSort.Modes.ZtoA:
                        result = sortDataBySortModeZtoA(result);
                        break;

                    case ViewModeSort.Modes.MostPopular:
                        result = sortDataBySortMostPopular(result);
                        break;

                    case ViewModeSort.Modes.LeastPopular:
                        result = sortDataBySortLeastPopular(result);
                        break;

                    case ViewModeSort.Modes.MostRecent:
                        result = sortDataBySortMostRecent(result);
                        break;
                    case ViewModeSort.Modes.LeastRecent:
                        result = sortDataBySortLeastRecent(result);
                        break;

                    // Boolean keys sort with false before true. An ascending sort on IsPinned
                    // therefore lists unpinned items first, and the PinFirst case reverses this.
                    case ViewModeSort.Modes.UnPinFirst:
                        result = sortDataBySortUnPinFirst(result);
                        break;

                    case ViewModeSort.Modes.NotTrackedFirst:
                        result = sortDataBySortNotTrackedFirst(result);
                        break;

                    case ViewModeSort.Modes.ShownFirst:
                        result = sortDataBySortShownFirst(result);
                        break;

                    case ViewModeSort.Modes.NotReadOnlyFirst:
                        result = sortDataBySortNotReadOnlyFirst(result);
                        break;

                    case ViewModeSort.Modes.PinFirst:
                        result = sortDataBySortPinFirst(result);
                        break;

                    // Unlike TrackedFirst, this sorts on TrackStatus rather than IsTracked, so the
                    // order follows the numeric values of the track status enum.
                    case ViewModeSort.Modes.TrackedActiveFirst:
                        result = sortDataBySortTrackedActiveFirst(result);
                        break;

                    case ViewModeSort.Modes.TrackedFirst:
                        result = sortDataBySortTrackedFirst(result);
                        break;

                    case ViewModeSort.Modes.HiddenFirst:
                        result = sortDataBySortHiddenFirst(result);
                        break;

                    case ViewModeSort.Modes.ReadOnlyFirst:
                        result = sortDataBySortReadOnlyFirst(result);
                        break;

                    case ViewModeSort.Modes.Storage:
                        result = sortDataBySortStorage(result);
                        break;

                    case ViewModeSort.Modes.StorageReverse:
                        result = sortDataBySortStorageReverse(result);
                        break;

                    // Both this case and StorageSession rely on the descending storage sort and
                    // then move one storage kind to the front.
                    case ViewModeSort.Modes.StorageRegistry:
                        result = sortDataBySortStorageRegistry(result);
                        break;

                    case ViewModeSort.Modes.StorageSession:
                        result = sortDataBySortStorageSession(result);
                        break;
                }

                if (result == null)
                {
                    result = data;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the localized label for the current pin filter. A value not listed in the switch
        /// produces an empty string.
        /// </summary>
        public static string GetTextOfPinViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.Pin.Value)
            {
                case ViewModePin.Modes.None:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_PinnedAndNotPinned;
                    break;
                case ViewModePin.Modes.Pinned:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_PinnedOnly;
                    break;
                case ViewModePin.Modes.NotPinned:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_NotPinnedOnly;
                    break;
            }
            return text;
        }
        /// <summary>
        /// Returns the localized label for the hide filter, and any unlisted value gives an empty
        /// string.
        /// </summary>
        public static string GetTextOfHideViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.Hide.Value)
            {
                case ViewModeHide.Modes.None:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_HiddenAndNotHidden;
                    break;
                case ViewModeHide.Modes.Hidden:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_HiddenOnly;
                    break;
                case ViewModeHide.Modes.NotHidden:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_NotHiddenOnly;
                    break;
            }
            return text;
        }
        /// <summary>
        /// Reads mode.Track, even though the labels it returns speak of following. Unlisted values
        /// give an empty string.
        /// </summary>
        public static string GetTextOfFollowViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.Track.Value)
            {
                case ViewModeTrack.Modes.None:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_FollowedAndNotFollowed;
                    break;
                case ViewModeTrack.Modes.Tracked:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_FollowedOnly;
                    break;
                case ViewModeTrack.Modes.NotTracked:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_NotFollowedOnly;
                    break;
            }
            return text;
        }

        /// <summary>
        /// Returns the localized label for the read-only filter, and any other value gives an empty
        /// string.
        /// </summary>
        public static string GetTextOfReadOnlyViewMode(ViewMode mode)
        {
            string text = "";
            switch (mode.ReadOnly.Value)
            {
                case ViewModeReadOnly.Modes.None:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_ReadOnlyAndNotReadOnly;
                    break;
                case ViewModeReadOnly.Modes.ReadOnly:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_ReadOnlyOnly;
                    break;
                case ViewModeReadOnly.Modes.NotReadOnly:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Filter_NotReadOnlyOnly;
                    break;
            }
            return text;
        }


        /// <summary>
        /// Convenience overload that looks up the label for the sort stored in the ViewMode.
        /// </summary>
        public static string GetTextOfSortViewMode(ViewMode mode)
        {
            return GetTextOfSortViewMode(mode.Sort.Value);
        }

        /// <summary>
        /// Covers most sort modes, but Storage, StorageReverse, StorageRegistry, StorageSession and
        /// any unlisted value return an empty string.
        /// </summary>
        public static string GetTextOfSortViewMode(ViewModeSort.Modes mode)
        {
            string text = "";
            switch (mode)
            {
                case ViewModeSort.Modes.AtoZ:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_FromAtoZ;
                    break;

                case ViewModeSort.Modes.ZtoA:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_FromZtoA;
                    break;

                case ViewModeSort.Modes.MostPopular:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_MostPopular;
                    break;

                case ViewModeSort.Modes.LeastPopular:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_LeastPopular;
                    break;

                case ViewModeSort.Modes.MostRecent:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_MostRecent;
                    break;

                case ViewModeSort.Modes.LeastRecent:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_LeastRecent;
                    break;

                // The labels describe where pinned items end up. UnPinFirst puts pinned items
                // below, so it maps to the "pinned below" text.
                case ViewModeSort.Modes.UnPinFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_PinnedBelow;
                    break;

                case ViewModeSort.Modes.PinFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_PinnedAbove;
                    break;

                case ViewModeSort.Modes.ShownFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_HiddenBelow;
                    break;

                case ViewModeSort.Modes.HiddenFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_HiddenAbove;
                    break;

                case ViewModeSort.Modes.NotTrackedFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_FollowedBelow;
                    break;

                case ViewModeSort.Modes.TrackedFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_FollowedAbove;
                    break;

                case ViewModeSort.Modes.TrackedActiveFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_TrackedActiveAbove;
                    break;

                case ViewModeSort.Modes.NotReadOnlyFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_ReadOnlyBelow;
                    break;

                case ViewModeSort.Modes.ReadOnlyFirst:
                    text = SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_ReadOnlyAbove;
                    break;
            }
            return text;
        }



        /// <summary>
        /// Each sort helper assumes data is non-null, which GetDataBySortMode guarantees before
        /// calling it. Each helper returns a new array and leaves the input untouched.
        /// </summary>
        private static Data[] sortDataBySortModeAtoZ(Data[] data)
        {
            // Orders by Name using the default comparer for its type. Items with equal names keep
            // their previous relative order.
            var result = from dataOne in data
                         orderby dataOne.Name
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortModeZtoA(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.Name descending
                         select dataOne;

            return result.ToArray();
        }

        /// <summary>
        /// A higher Rank comes first, so an item with Rank 10 is listed before one with Rank 3.
        /// </summary>
        private static Data[] sortDataBySortMostPopular(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.Rank descending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortLeastPopular(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.Rank ascending
                         select dataOne;

            return result.ToArray();
        }

        /// <summary>
        /// The largest TimeWhenChanged value comes first, and LeastRecent below reverses this.
        /// </summary>
        private static Data[] sortDataBySortMostRecent(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.TimeWhenChanged descending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortLeastRecent(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.TimeWhenChanged ascending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortUnPinFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsPinned ascending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortPinFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsPinned descending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortNotTrackedFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsTracked ascending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortTrackedFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsTracked descending
                         select dataOne;

            return result.ToArray();
        }

        /// <summary>
        /// The sort is descending, so the enum value with the highest underlying number comes
        /// first.
        /// </summary>
        private static Data[] sortDataBySortTrackedActiveFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.TrackStatus descending
                         select dataOne;

            return result.ToArray();
        }


        /// <summary>
        /// Because IsHidden sorts ascending, items that are not hidden (false) come before hidden
        /// ones.
        /// </summary>
        private static Data[] sortDataBySortShownFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsHidden ascending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortHiddenFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsHidden descending
                         select dataOne;

            return result.ToArray();
        }


        /// <summary>
        /// Items whose IsReadOnly is false come first.
        /// </summary>
        private static Data[] sortDataBySortNotReadOnlyFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsReadOnly ascending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortReadOnlyFirst(Data[] data)
        {
            var result = from dataOne in data
                         orderby dataOne.IsReadOnly descending
                         select dataOne;

            return result.ToArray();
        }


        // sort by type
        private static Data[] sortDataBySortStorage(Data[] data)
        {
            // Sorts on the converted storage mode rather than the raw Storage value, descending by
            // that enum's numeric order.
            var result = from dataOne in data
                         orderby Utility.ConvertStorageToStorageMode(dataOne.Storage) descending
                         select dataOne;

            return result.ToArray();
        }

        private static Data[] sortDataBySortStorageReverse(Data[] data)
        {
            // Uses the same key as the descending storage sort, but in ascending order.
            var result = from dataOne in data
                         orderby Utility.ConvertStorageToStorageMode(dataOne.Storage)
                         select dataOne;

            return result.ToArray();
        }




        /// <summary>
        /// First orders everything by storage in descending order, then moves the Registry items to
        /// the front. Those items keep their relative order because the filter preserves sequence.
        /// </summary>
        private static Data[] sortDataBySortStorageRegistry(Data[] data)
        {
            data = sortDataBySortStorage(data);

            // Builds a throwaway ViewMode whose storage mode is Registry so that the existing
            // storage filter can be reused.
            Data[] dataRegistry = GetDataByStorageMode(data, new ViewMode(ViewModeStorage.Modes.Registry));
            // Except removes the Registry items using Data's equality, and it also returns
            // distinct elements. Any duplicate entries left in the remainder therefore appear only
            // once.
            data = data.Except(dataRegistry).ToArray();
            // Registry items come first, followed by every other item in the descending storage
            // order.
            return dataRegistry.Concat(data).ToArray();
        }

        /// <summary>
        /// Mirrors the Registry variant, but moves the Session storage items to the front instead.
        /// </summary>
        private static Data[] sortDataBySortStorageSession(Data[] data)
        {
            data = sortDataBySortStorage(data);

            Data[] dataSession = GetDataByStorageMode(data, new ViewMode(ViewModeStorage.Modes.Session));
            // As in the Registry variant, Except gives set semantics, so duplicates in the
            // remainder collapse to a single entry.
            data = data.Except(dataSession).ToArray();
            return dataSession.Concat(data).ToArray();
        }
    }
}
