/*
 * Three orientation senses; orient_BOTH is zero, so it is the default value.
 */
namespace BelneNor;

public enum MbeSenseValue
{
  orient_BOTH,
  orient_FORWARD,
  orient_BACK
}
