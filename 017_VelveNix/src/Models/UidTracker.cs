using System;
using System.Collections.Generic;

namespace VelveNix.Models
{
    /// <summary>
    /// One shared instance, created on first access. Type names and uids are both compared
    /// case-insensitively.
    /// </summary>
    class UidTracker
    {
        private static UidTracker _instance;

        private readonly Dictionary<string, HashSet<string>> _uidsByType;

        private UidTracker()
        {
            _uidsByType = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        }

        public static UidTracker Instance
        {
            get { return _instance ?? (_instance = new UidTracker()); }
        }

        public Dictionary<string, HashSet<string>> UidsByType
        {
            get { return _uidsByType; }
        }

        /// <summary>
        /// Adds a uid to the list of active uids for the given type
        /// if a uid doesn't exist for that type, a new category is created
        /// </summary>
        public void AddUid(string uid, string type)
        {
            if (!UidsByType.ContainsKey(type))
            {
                UidsByType.Add(type, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
            }

            // A uid that differs only in case from one already stored is not added again.
            UidsByType[type].Add(uid);
        }
    }
}
