/*
 * Status codes used as the result type of the serialization interfaces. Zero and positive values
 * are successes and negative values are failures, following the COM HRESULT sign rule. Several
 * names share one value, so Enum.ToString may print either name, and a switch can hold only one
 * label for each value.
 */
namespace Pelvira
{

public enum hresult : int
{
s_Ok = 0,
s_False = 1,
/// <summary>
/// The positive codes run from 309761 to 309775 and skip 309767. s_Cancel and s_Error are also
/// positive, so a sign test reads them as success.
/// </summary>
s_Command = 309761,
s_GoAnotherWay = 309762,
s_DrawBody = 309763,
s_GoBack = 309764,
s_NoTransfotm = 309765,
s_ExplodeAgain = 309766,
s_DisableEdit = 309768,
s_DimValueSet = 309769,
s_ChildUpdated = 309770,
s_NeedUpdateParent = 309771,
s_RequeryPropsList = 309772,
s_ReuseExistingBlock = 309773,
e_Fail = -2147467259,
e_BadIndex = -2147352565,
e_NotImplemented = -2147467263,
e_InvalidArg = -2147024809,
e_Unexpected = -2147418113,
e_Pending = -2147483638,
e_Abort = -2147467260,
e_AccessDenied = -2147024891,
/// <summary>
/// The codes from here to e_InvalidInputData run one apart, from -2147173872 up to -2147173849. A
/// new code needs a value that no other member already uses.
/// </summary>
e_MakeMeProxy = -2147173872,
E_SER_DESERIALIZE_VERSION = -2147173871,
SMCERR_FailedToLoadDataVersionNotSupported = -2147173870,
s_Success = 2,
s_Cancel = 309774,
s_Error = 309775,
/// <summary>
/// Other spellings of s_Ok, e_Fail, e_NotImplemented and e_Abort that callers use.
/// </summary>
S_OK = s_Ok,
E_FAIL = e_Fail,
eNotImpl = e_NotImplemented,
E_ABORT = e_Abort,
/// <summary>
/// Failures that the plug-ins name, each with a code of its own.
/// </summary>
E_ALREADY_INITIALIZED = -2147173869,
e_WrongMajor = -2147173868,
e_undefinedvalue = -2147173867,
BadObject = -2147173866,
e_DWG_read_file = -2147173865,
e_illegal_data = -2147173864,
e_UnsupportedVersion = -2147173863,
UnexpectedData = -2147173862,
eReadFailed = -2147173861,
E_VARSIZENOTMATCH = -2147173860,
e_UnacceptableFormat = -2147173859,
E_FILEFORMAT = -2147173858,
e_FileNotCorrect = -2147173857,
e_NegativeVersionNumber = -2147173856,
E_MCSTREAM_INVALID_SERIALIZED_DATA = -2147173855,
E_UNKNOWN = -2147173854,
e_McNoLoadOldVersionObjects = -2147173853,
NewerTFVersion = -2147173852,
NewTypeFace = -2147173851,
e_new_minor_version = -2147173850,
e_InvalidInputData = -2147173849
}
}
