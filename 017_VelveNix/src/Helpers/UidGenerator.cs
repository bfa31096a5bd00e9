/*
 * Produces the first free uid of the form prefix plus a positive number by trying 1, 2, 3 and so
 * on against existing uids. The generic overloads scan a collection for every candidate, the
 * HashSet overload tests membership, and the toolbar overload searches the items of all toolbars.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using VelveNix.Models;
using VelveNix.Models.Toolbars;
using VelveNix.ViewModels.General;

namespace VelveNix.Helpers
{
    static class UidGenerator
    {
        public static string GenerateUid<T>(IEnumerable<T> collection, string prefix) where T : CustomizationElement
        {
            String uid = String.Empty;

            for (int i = 1; i < Int32.MaxValue; i++)
            {
                // An element blocks i when its Uid starts with the prefix and the rest parses to
                // i, so "CMD01" blocks 1. With "CMD1" and "CMD3" present, prefix "CMD" yields
                // "CMD2".
                if (collection.FirstOrDefault(x =>
                {
                    if (x.Uid.StartsWith(prefix))
                    {
                        // Replace removes every occurrence of the prefix, not only the leading
                        // one.
                        var otherUid = x.Uid.Replace(prefix, "");
                        if (String.IsNullOrEmpty(otherUid)) return false;
                        int otherNum;
                        int currentNum = i;
                        if (int.TryParse(otherUid, out otherNum))
                            return otherNum == currentNum;
                    }
                    return false;
                }) == null)
                {
                    uid = prefix + i;
                    break;
                }
            }

            // Reached only when no number below Int32.MaxValue is free.
            if (string.IsNullOrEmpty(uid))
                throw new ApplicationException("Cannot generate UID for type " + typeof(T));

            return uid;
        }

        // Для секций ribbon
        public static string GenerateUid2<T>(IEnumerable<T> collection, string prefix) where T : SectionElement
        {
            // Same search as GenerateUid, for SectionElement collections.
            String uid = String.Empty;

            for (int i = 1; i < Int32.MaxValue; i++)
            {
                if (collection.FirstOrDefault(x =>
                {
                    if (x.Uid.StartsWith(prefix))
                    {
                        var otherUid = x.Uid.Replace(prefix, "");
                        if (String.IsNullOrEmpty(otherUid)) return false;
                        int otherNum;
                        int currentNum = i;
                        if (int.TryParse(otherUid, out otherNum))
                            return otherNum == currentNum;
                    }
                    return false;
                }) == null)
                {
                    uid = prefix + i;
                    break;
                }
            }

            if (string.IsNullOrEmpty(uid))
                throw new ApplicationException("Cannot generate UID for type " + typeof(T));

            return uid;
        }

        public static string GenerateUid3(HashSet<string> uids, string prefix)
        {
            for (int i = 1; i < Int32.MaxValue; i++)
            {
                var uid = prefix + i;
                // Exact string membership under the set's comparer, so unlike the generic
                // overloads "CMD01" does not block "CMD1".
                if (!uids.Contains(uid))
                    return uid;
            }
            throw new ApplicationException("Cannot generate UID");
        }

        public static string GenerateUidForToolbar(ObservableCollection<Toolbar> toolbars, string prefix)
        {
            string uid = string.Empty;

            for (int i = 1; i < Int32.MaxValue; i++)
            {
                uid = prefix + i;

                ToolbarItemBase item = null;
                foreach (Toolbar toolbar in toolbars)
                {
                    // Matching here is exact text ignoring case, so "tb1" blocks "TB1".
                    item = toolbar.Items.FirstOrDefault(x => x.Uid.Equals(uid, StringComparison.OrdinalIgnoreCase));
                    if (item != null)
                        break;
                }

                // A candidate used by no item in any toolbar ends the search; unlike the other
                // overloads, no exception is thrown.
                if (item == null)
                    break;
            }

            return uid;
        }
    }
}
