/*
 * Holds one log entry as the Logger builds it and LogRepository turns it into a database row; Type
 * uses the project's own LogLevel enum, not the Microsoft one.
 */
using System;

namespace lanneren.Drive.Logging
{
    public class LogMessage
    {
        public string Message { get; set; }
        public LogLevel Type { get; set; }
        public DateTime Time { get; set; }
        public string Logger { get; set; }
        public string Callsite { get; set; }
        public int EventId { get; set; }
        public string CommandId { get; set; }
        public string UserId { get; set; }
        public string ParentId { get; set; }
    }
}
