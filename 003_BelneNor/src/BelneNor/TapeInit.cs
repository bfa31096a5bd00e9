/*
 * Single-member enum; its only value, tapeInit, is zero.
 */
namespace BelneNor;

public enum TapeInit
{
  tapeInit
}
