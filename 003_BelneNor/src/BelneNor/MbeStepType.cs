/*
 * Each step kind is a distinct power of two from 1 to 32, so their bits never overlap.
 */
namespace BelneNor;

public enum MbeStepType
{
  ist_SpaceStep = 1,
  ist_DeviationStep = 2,
  ist_MetricStep = 4,
  ist_ParamStep = 8,
  ist_CollisionStep = 16,
  ist_MipStep = 32
}
