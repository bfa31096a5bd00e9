/*
 * Keeps a thread-safe list of sync conflicts and raises OnConflict once for each conflict that is
 * newly added. The five-argument AddConflict builds a Conflict, passing this manager and the
 * conflict logger, then hands it to the one-argument overload. Every access to the list goes
 * through _locker.
 */
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive.CacheProvider
{
    public class ConflictsManager : Loggable
    {
        /// <summary>
        /// Raised inside the lock, so handlers run while other threads wait to add, remove or read
        /// conflicts.
        /// </summary>
        public event System.Action<Conflict> OnConflict;

        private object _locker;
        private List<Conflict> _conflicts;
        private readonly ILogger<Conflict> _conflictLogger;

        public ConflictsManager(ILogger<ConflictsManager> logger,
            ILogger<Conflict> conflictLogger) : base(logger)
        {
            this._conflictLogger = conflictLogger;
            _locker = new object();
            _conflicts = new List<Conflict>();
        }

        public Conflict AddConflict(InMemoryCache memoryCache,
            FileSystemElement lsdElement,
            FileSystemElement notSyncedElement,
            FileSystemElement actualElementFromServer,
            string virtualPath, ConflictType type)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(AddConflict)}: virtualPath={virtualPath}, type={type}");
            var c = new Conflict(this, memoryCache, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, type, _conflictLogger);
            AddConflict(c);
            return c;
        }

        public void AddConflict(Conflict c)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("AddConflict");
            lock (_locker)
            {
                // AddIfNotExist1 relies on the list's equality check, so a conflict equal to one
                // already held is ignored and fires no event.
                if (_conflicts.AddIfNotExist1(c)) OnConflict?.Invoke(c);
            }
        }

        public void Remove(Conflict c)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Remove");
            lock (_locker)
            {
                _conflicts.Remove(c);
            }
        }

        public Conflict[] GetConflicts()
        {
            lock (_locker)
            {
                // Returns a copy, so callers can iterate it while other threads change the list.
                var c = _conflicts.ToArray();
                if (DefaultSettings.IsDebugEnabled) Debug($"GetConflicts: returns {c.Length} items");
                return c;
            }
        }

        public bool Has(string virtualPath)
        {
            lock (_locker)
            {
                // True when any held conflict has exactly this virtual path; false when the list
                // is empty.
                var c = _conflicts.Any(c => c.VirtualPath == virtualPath);
                if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Has)}: virtualPath={virtualPath} - returns {c}");
                return c;
            }
        }
    }
}
