/*
 * Seven section shapes, numbered zero to six in declared order; cs_Round is the default.
 */
namespace BelneNor;

public enum MbeSectionShape
{
  cs_Round,
  cs_Linea,
  cs_Conic,
  cs_Cubic,
  cs_Shape,
  cs_Disked,
  cs_Fillet
}
