/*
 * Stores a native grip-data pointer, null by default, and returns it through externalGripData.
 */
using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.Geometry;
using Pelvira.Painter;

partial class McExtGripWrapper : McSmartGrip<McObject>
{
  protected unsafe McGripData* m_pExtGripData = null;
  public unsafe McGripData* externalGripData() { return m_pExtGripData; }
}
