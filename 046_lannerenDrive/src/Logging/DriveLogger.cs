/*
 * Adapts the DokanNet logging interface to a Microsoft.Extensions.Logging logger by mapping each
 * DokanNet level to a Microsoft level and formatting the message before it is forwarded.
 */
using Microsoft.Extensions.Logging;
using System;
using DokanNet.Logging;

namespace lanneren.Drive.Logging
{
    public class DriveLogger : DokanNet.Logging.ILogger
    {
        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public DriveLogger(Microsoft.Extensions.Logging.ILogger logger)
        {
            _logger = logger;
        }

        public bool DebugEnabled => false;

        public void Debug(string message, params object[] args)
        {
            Write(Microsoft.Extensions.Logging.LogLevel.Debug, message, args);
        }

        public void Info(string message, params object[] args)
        {
            Write(Microsoft.Extensions.Logging.LogLevel.Information, message, args);
        }

        public void Warn(string message, params object[] args)
        {
            Write(Microsoft.Extensions.Logging.LogLevel.Warning, message, args);
        }

        public void Error(string message, params object[] args)
        {
            Write(Microsoft.Extensions.Logging.LogLevel.Error, message, args);
        }

        public void Fatal(string message, params object[] args)
        {
            // DokanNet's fatal level has no Microsoft equivalent with that name, so it is sent as
            // Critical.
            Write(Microsoft.Extensions.Logging.LogLevel.Critical, message, args);
        }

        private void Write(Microsoft.Extensions.Logging.LogLevel logLevel, string message, params object[] args)
        {
            // The message is formatted here and passed on as a single template argument.
            _logger.Log(logLevel, "{Message}", InsertArguments(message, args));
        }

        /// <summary>
        /// Formats only when the message is non-empty, contains both braces and has at least one
        /// argument; for example "Open {0}" with ["a.txt"] gives "Open a.txt", while "Done" with
        /// arguments or "Open {0}" with none are returned unchanged.
        /// </summary>
        private static string InsertArguments(string message, params object[] args)
        {
            var result = message;
            if (!string.IsNullOrEmpty(message) && args != null && message.Contains('{') && message.Contains('}') && args.Length > 0)
                result = string.Format(message, args);
            return result;
        }
    }
}
