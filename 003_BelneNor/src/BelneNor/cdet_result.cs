/*
 * Five result codes numbered zero to four; CDM_RESULT_None is the default.
 */
namespace BelneNor;

public enum cdet_result
{
  CDM_RESULT_None,
  CDM_RESULT_MeasuringSucceed,
  CDM_RESULT_NoCollisionDetected,
  CDM_RESULT_CollisionDetected,
  CDM_RESULT_Error
}
