/*
 * Three reconstruction modes; srm_Default is set explicitly to 1 and shares that value with
 * srm_NoGrids.
 */
namespace BelneNor;

public enum MbeSurfReconstructMode
{
  srm_All,
  srm_NoGrids,
  srm_CanonicOnly,
  srm_Default = 1
}
