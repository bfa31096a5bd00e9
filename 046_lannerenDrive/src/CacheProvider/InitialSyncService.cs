/*
 * Debounces initial synchronization for each virtual path. Each path gets a one-shot timer, and
 * when it fires, the OnInitialSync handler is awaited with that path. The _timers dictionary holds
 * at most one timer per path. The timer's Elapsed handler removes its own entry, so a later call
 * starts a new timer.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using lanneren.Drive.Logging;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive.CacheProvider
{
    class InitialSyncService : Loggable, IDisposable
    {
        private Dictionary<string, MyTimer> _timers;
        public event InitialSyncHandler OnInitialSync;

        public InitialSyncService(ILogger logger) : base(logger)
        {
            _timers = new Dictionary<string, MyTimer>();
        }

        public void Synchronize(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Synchronize: virtualPath={virtualPath}");
            lock (_timers)
            {
                if (_timers.TryGetValue(virtualPath, out var t))
                {
                    // A repeated call before the timer fires calls Reset. A call after it has
                    // fired, but before its entry is removed, is dropped.
                    if (!t.IsElapsed) t.Reset();
                }
                else
                {
                    // AutoReset false makes the timer fire once, 3000 ms after Start.
                    var myT = new MyTimer
                    {
                        AutoReset = false,
                        Interval = 3000,
                        VirtualPath = virtualPath
                    };
                    myT.Elapsed += async (object sender, ElapsedEventArgs e) =>
                    {
                        var t = sender as MyTimer;
                        t.IsElapsed = true;
                        try
                        {
                            // When several handlers subscribe, only the task of the last one is
                            // awaited.
                            if (OnInitialSync != null)
                                await OnInitialSync.Invoke(t.VirtualPath).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            Error(ex, $"InitialSync failed: virtualPath={t.VirtualPath}");
                        }
                        finally
                        {
                            // Disposal and removal run even when the handler throws, so a path
                            // whose sync failed can be scheduled again.
                            t.Dispose();

                            lock (_timers)
                            {
                                _timers.Remove(t.VirtualPath);
                            }
                        }
                    };
                    _timers.Add(virtualPath, myT);
                    myT.Start();
                }
            }
        }

        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Dispose");
            lock (_timers)
            {
                foreach (var timer in _timers.Values) timer.Dispose();
            }
        }
    }
}
