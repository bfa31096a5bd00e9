/*
 * Nine stitching results numbered zero to eight; stch_Success is zero, hence the default.
 */
namespace BelneNor;

public enum MbeStitchResType
{
  stch_Success,
  stch_PrepareError,
  stch_CoorientFaceError,
  stch_SomeEdgesUnstitched,
  stch_OutwardOrientError,
  stch_NoEdgeWasStitched,
  stch_SeparatePartsResult,
  stch_EdgeStitchError,
  stch_InputTopologyError
}
