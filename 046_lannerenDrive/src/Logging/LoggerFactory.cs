/*
 * Hands out loggers either from the DI container or directly from the registered ILoggerProvider,
 * and can send a named logger to its own suffixed log file.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace lanneren.Drive.Logging
{
    public class LoggerFactory
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILoggerProvider _loggerProvider;

        public LoggerFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _loggerProvider = ServiceProviderServiceExtensions.GetService<ILoggerProvider>(_serviceProvider);
        }

        /// <summary>
        /// The cast assumes the resolved provider is the project's LoggerProvider.
        /// </summary>
        public string[] LogPaths => (_loggerProvider as LoggerProvider).LogPaths;

        public ILogger<T> Create<T>()
        {
            return _serviceProvider.GetRequiredService<ILogger<T>>();
        }

        public ILogger Create(string name)
        {
            // Goes straight to the provider, so the logger comes from its cache rather than from
            // the framework's logger factory.
            return _loggerProvider.CreateLogger(name);
        }

        public ILogger CreateWithSuffix(string name, string suffix)
        {
            // The category becomes "name.suffix", and SetSuffix then moves this Logger to a file
            // whose name includes the suffix.
            var logger = Create(name + "." + suffix);
            (logger as Logger).SetSuffix(suffix);
            return logger;
        }
    }
}
