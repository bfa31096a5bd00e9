/*
 * Base class that gives derived types short level-named logging methods, each checking the wrapped
 * logger's IsEnabled before forwarding to the ILoggerExtension wrappers.
 */
using Microsoft.Extensions.Logging;
using System;

namespace lanneren.Drive.Logging
{
    public class Loggable
    {
        /// <summary>
        /// Supplied by the derived class's constructor and used by every method below; a null
        /// logger fails on the first logging call.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public Loggable(Microsoft.Extensions.Logging.ILogger logger)
        {
            _logger = logger;
        }

        public void Trace(string msg)
        {
            // Checking the level first means a disabled level costs only the IsEnabled call before
            // returning.
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Trace))
                _logger.Trace(msg);
        }

        public void Trace(Exception e, string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Trace))
                _logger.Trace(e, msg);
        }

        public void Debug(string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug))
                _logger.Debug(msg);
        }

        public void Debug(Exception e, string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug))
                _logger.Debug(e, msg);
        }

        public void Info(string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Information))
                _logger.Info(msg);
        }

        public void Info(Exception e, string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Information))
                _logger.Info(e, msg);
        }

        public void Warn(string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Warning))
                _logger.Warn(msg);
        }

        public void Warn(Exception e, string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Warning))
                _logger.Warn(e, msg);
        }

        public void Error(string msg)
        {
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Error))
                _logger.Error(msg);
        }

        public void Error(Exception e, string msg)
        {
            // The exception overloads pass e separately, leaving it to the target logger to append
            // it to the stored entry.
            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Error))
                _logger.Error(e, msg);
        }
    }
}
