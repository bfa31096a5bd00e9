/*
 * Creates one Logger per category name, case-insensitively, with every Logger sharing the same
 * LogRepository.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive.Logging
{
    /// <summary>
    /// Configuration can refer to this provider by the "lanneren" alias.
    /// </summary>
    [ProviderAlias("lanneren")]
    public class LoggerProvider : ILoggerProvider
    {
        private readonly ConcurrentDictionary<string, Logger> _loggers;
        private readonly LogRepository _logRepository;

        private IConfiguration _configuration;

        public string[] LogPaths => _logRepository.LogPaths;

        public LoggerProvider(LogRepository logRepository, IConfiguration configuration)
        {
            _loggers = new ConcurrentDictionary<string, Logger>(StringComparer.OrdinalIgnoreCase);
            _logRepository = logRepository;
            _configuration = configuration;
        }

        public ILogger CreateLogger(string categoryName)
        {
            // GetOrAdd returns the cached Logger when one exists, so a repeated or differently
            // cased name yields the same instance and log path.
            return _loggers.GetOrAdd(categoryName, name => new Logger(name, _logRepository, _configuration));
        }

        /// <summary>
        /// Updates the stored configuration used by loggers created later and pushes it to every
        /// cached logger.
        /// </summary>
        public void SetIConfiguration(IConfiguration config)
        {
            _configuration = config;
            foreach (var logger in _loggers.Values)
                logger.SetIConfiguration(config);
        }

        /// <summary>
        /// Only the cache is cleared; buffered rows are written by LogRepository.Stop, not here.
        /// </summary>
        public void Dispose()
        {
            _loggers.Clear();
        }
    }
}
