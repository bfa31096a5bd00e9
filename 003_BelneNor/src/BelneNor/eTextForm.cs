/*
 * Two text output forms: text only is zero and the default, geometry only is one.
 */
namespace BelneNor;

public enum eTextForm
{
  exf_TextOnly,
  exf_GeometryOnly
}
