/*
 * Seven attribute keys numbered zero to six; the last four carry the STEP prefix.
 */
namespace BelneNor;

public enum ePromtAttributeKey
{
  pac_GConverterInternalIsDummy,
  pac_GeneralIsAssembly,
  pac_GeneralFileName,
  pac_STEPHeader,
  pac_STEPProduct,
  pac_STEPPersonOrganization,
  pac_STEPAssignedRole
}
