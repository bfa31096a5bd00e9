/*
 * Registers the project's LoggerProvider as a singleton ILoggerProvider on a logging builder and
 * returns the builder so further calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive.Logging
{
    public static class ILoggerBuilderExtension
    {
        public static ILoggingBuilder AddLogger(this ILoggingBuilder builder)
        {
            // TryAddEnumerable skips the registration if this provider type is already listed, so
            // calling AddLogger twice does not create two providers.
            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, LoggerProvider>());

            return builder;
        }
    }
}
