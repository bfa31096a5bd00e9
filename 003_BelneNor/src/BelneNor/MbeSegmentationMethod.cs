/*
 * Four segmentation methods, numbered zero to three in declared order; sm_Quantity is the default.
 */
namespace BelneNor;

public enum MbeSegmentationMethod
{
  sm_Quantity,
  sm_Length,
  sm_Angle,
  sm_Height
}
