/*
 * Reads and writes the default level at Logging:LogLevel:Default in configuration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace System
{
    public static class IConfigurationExtension
    {
        public static LogLevel GetDefaultLogLevel(this IConfiguration config)
        {
            var level = config.GetSection("Logging:LogLevel:Default").Value;
            // Enum.Parse throws if the key is missing or the text does not name a LogLevel member.
            return (LogLevel)Enum.Parse(typeof(LogLevel), level);
        }

        public static void SetDefaultLogLevel(this IConfiguration config, LogLevel logLevel)
        {
            config.GetSection("Logging:LogLevel:Default").Value = logLevel.ToString();
        }

        public static void SetDefaultLogLevel(this IConfiguration config, string logLevel)
        {
            // The string overload stores the text without checking it, so an invalid name only
            // fails when the level is read back.
            config.GetSection("Logging:LogLevel:Default").Value = logLevel;
        }
    }
}
