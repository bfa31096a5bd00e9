/*
 * Debounces synchronization requests with a one-shot timer, so Elapsed subscribers run only after
 * a quiet period with no newer Synchronize call. The constructor starts a 3-second countdown, and
 * each call made while a countdown is pending restarts it at 5 seconds.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.Timers;

namespace lanneren.Drive.CacheProvider
{
    public class SynchronizationService : Loggable, IDisposable
    {
        public const Int32 _INTERVAL = 5000;
        private readonly Timer _timerDelay;

        public event ElapsedEventHandler Elapsed
        {
            add { _timerDelay.Elapsed += value; }
            remove { _timerDelay.Elapsed -= value; }
        }

        public SynchronizationService(ILogger logger) : base(logger)
        {
            _timerDelay = new Timer { Interval = 3000, AutoReset = false };

            _timerDelay.Start();            
        }

        public void Synchronize()
        {
            if (DefaultSettings.IsDebugEnabled) Debug(nameof(Synchronize));

            // If a countdown is pending, it restarts so Elapsed waits 5 s from this call; calls at
            // 1 s and 2 s after construction fire at 7 s. If the timer is idle, Start reuses
            // whatever interval was last set.
            if (_timerDelay.Enabled)
            {
                _timerDelay.Stop();
                _timerDelay.Interval = _INTERVAL;
                _timerDelay.Start();
            }
            else
            {               
                _timerDelay.Start();
            }
        }

        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled) Debug(nameof(Dispose));

            _timerDelay.Stop();
            _timerDelay.Dispose();            
        }
    }    
}
