/*
 * Turns each Microsoft.Extensions.Logging call into a LogMessage and queues it on the shared
 * LogRepository under this logger's file path. The path comes from the Logging:LogFilePrefix
 * setting and the local date when the logger is created, so it stays fixed unless SetSuffix
 * rewrites it. IsEnabled filters by the configured default level, and SetIConfiguration can
 * replace that configuration later.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace lanneren.Drive.Logging
{
    internal class Logger : ILogger
    {
        public string LogPath { get; set; }

        private readonly string _name;
        private readonly LogRepository _logRepository;
        private readonly string _logFilePrefix;
        private IConfiguration _configuration;

        public Logger(string name, LogRepository logRepository, IConfiguration configuration)
        {
            _name = name;
            _logRepository = logRepository;
            _configuration = configuration;
            _logFilePrefix = configuration["Logging:LogFilePrefix"];
            LogPath = LogRepository.GetLogFilePath(_logFilePrefix, DateTime.Now);
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
        {
            // Reads and parses the Default level on every call, so a configuration swapped in by
            // SetIConfiguration affects the next check; with Default set to Warning, only Warning,
            // Error and Critical pass.
            var configLevel = (Microsoft.Extensions.Logging.LogLevel)Enum.Parse(typeof(Microsoft.Extensions.Logging.LogLevel), _configuration.GetSection("Logging:LogLevel:Default").Value);
            return logLevel >= configLevel;
        }

        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            var ex = exception;
            // Unwraps one level of these wrapper exceptions so that the message and stack trace
            // describe the inner error.
            if (ex is TargetInvocationException || ex is TaskCanceledException || ex is AggregateException)
            {
                if (ex.InnerException != null)
                    ex = ex.InnerException;
            }

            var message = new LogMessage
            {
                Type = Convert(logLevel),
                Message = formatter(state, ex) + (ex != null ? "\r\n" + ex : ""),
                Time = DateTime.UtcNow,
                Logger = _name,
                EventId = eventId.Id,
                Callsite = ex?.StackTrace,
                CommandId = Activity.Current?.Id,
                UserId = string.Empty,
                ParentId = string.Empty
            };
            _logRepository.AddToQueueAsync(message, LogPath);
        }

        private static lanneren.Drive.Logging.LogLevel Convert(Microsoft.Extensions.Logging.LogLevel logLevel)
        {
            // Critical and Error both become Error, and unknown values fall back to None.
            return logLevel switch
            {
                Microsoft.Extensions.Logging.LogLevel.Critical => lanneren.Drive.Logging.LogLevel.Error,
                Microsoft.Extensions.Logging.LogLevel.Error => lanneren.Drive.Logging.LogLevel.Error,
                Microsoft.Extensions.Logging.LogLevel.Warning => lanneren.Drive.Logging.LogLevel.Warn,
                Microsoft.Extensions.Logging.LogLevel.Information => lanneren.Drive.Logging.LogLevel.Info,
                Microsoft.Extensions.Logging.LogLevel.Debug => lanneren.Drive.Logging.LogLevel.Debug,
                Microsoft.Extensions.Logging.LogLevel.Trace => lanneren.Drive.Logging.LogLevel.Trace,
                Microsoft.Extensions.Logging.LogLevel.None => lanneren.Drive.Logging.LogLevel.None,
                _ => lanneren.Drive.Logging.LogLevel.None,
            };
        }

        public void SetIConfiguration(IConfiguration config)
        {
            _configuration = config;
        }

        public void SetSuffix(string suffix)
        {
            // Inserts the suffix between the part before the first underscore and the part after
            // the last one, so "…\lanneren_yyyy.MM.dd.db" with "sync" becomes
            // "…\lanneren_sync_yyyy.MM.dd.db"; calling it again replaces the earlier suffix.
            var parts = LogPath.Split('_');
            LogPath = parts.First() + "_" + suffix + "_" + parts.Last();
        }
    }
}
