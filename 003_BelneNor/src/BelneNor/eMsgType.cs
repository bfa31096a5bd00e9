/*
 * Five message types; emt_ErrorNoId is zero and the default, and emt_Error is four.
 */
namespace BelneNor;

public enum eMsgType
{
  emt_ErrorNoId,
  emt_TextOnly,
  emt_Info,
  emt_Warning,
  emt_Error
}
