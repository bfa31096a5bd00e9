/*
 * Two-valued flag: noRegistrable is zero and the default, and registrable is one.
 */
namespace BelneNor;

public enum RegistrableRec
{
  noRegistrable,
  registrable
}
