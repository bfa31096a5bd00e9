/*
 * Gives ILogger short level-named methods (Trace, Debug, Info, Warn, Error) that forward to the
 * standard Log overloads, each with and without an exception.
 */
using System;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive.Logging
{
    public static class ILoggerExtension
    {
        /// <summary>
        /// The message is passed as a message template, so its placeholders are filled from args in
        /// order.
        /// </summary>
        public static void Trace(this ILogger logger, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Trace, message, args);
        }

        /// <summary>
        /// The exception goes into the Log call's exception slot rather than into the message,
        /// leaving the formatting of it to the logger that receives it.
        /// </summary>
        public static void Trace(this ILogger logger, Exception e, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Trace, e, message, args);
        }

        public static void Debug(this ILogger logger, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Debug, message, args);
        }

        public static void Debug(this ILogger logger, Exception e, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Debug, e, message, args);
        }

        /// <summary>
        /// Info and Warn map to the Microsoft levels Information and Warning; Loggable and
        /// LoggableForm reach these methods through their own Trace, Debug, Info, Warn and Error
        /// calls.
        /// </summary>
        public static void Info(this ILogger logger, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, message, args);
        }

        public static void Info(this ILogger logger, Exception e, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, e, message, args);
        }

        public static void Warn(this ILogger logger, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, message, args);
        }

        public static void Warn(this ILogger logger, Exception e, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, e, message, args);
        }

        /// <summary>
        /// There is no Critical wrapper here, so critical entries must be written through the
        /// standard Log call.
        /// </summary>
        public static void Error(this ILogger logger, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, message, args);
        }

        public static void Error(this ILogger logger, Exception e, string message, params object[] args)
        {
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, e, message, args);
        }
    }
}
