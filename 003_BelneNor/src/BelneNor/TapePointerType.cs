/*
 * Eight pointer kinds numbered zero to seven; the indexed widths are not numbered in size order.
 */
namespace BelneNor;

public enum TapePointerType
{
  tpt_Null,
  tpt_Indexed16,
  tpt_Object,
  tpt_Indexed8,
  tpt_Indexed32,
  tpt_Indexed64,
  tpt_DetachedObject,
  tpt_ObjectCatalog
}
