/*
 * Seven reference kinds, numbered zero to six in declared order, so RefItem is the default value.
 */
namespace BelneNor;

public enum MbeRefType
{
  RefItem,
  PlaneItem,
  SpaceItem,
  TopItem,
  Creator,
  Attribute,
  Primitive
}
