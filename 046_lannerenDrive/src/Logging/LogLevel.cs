/*
 * Values rise in declaration order from None 0 to Trace 5.
 */
namespace lanneren.Drive.Logging
{
    public enum LogLevel
    {
        None,
        Error,
        Warn,
        Info,
        Debug,
        Trace
    }
}
