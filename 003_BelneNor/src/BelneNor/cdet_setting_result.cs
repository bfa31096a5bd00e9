/*
 * Two setting results numbered one and two; no member has the default value of zero.
 */
namespace BelneNor;

public enum cdet_setting_result
{
  CDM_PARAMETER_Applied = 1,
  CDM_PARAMETER_NotChanged
}
