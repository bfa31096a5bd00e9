/*
 * Three logging modes; elm_LoggingOff is zero, so logging is off by default.
 */
namespace BelneNor;

public enum eLoggingMode
{
  elm_LoggingOff,
  elm_LoggingAll,
  elm_LoggingForId
}
