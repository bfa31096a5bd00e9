namespace Pelvira
{

/// <summary>
/// Negative members match COM failure codes; zero and positive ones, s_False included, signal
/// success.
/// </summary>
public enum hresult : int
{
s_Ok = 0,
s_False = 1,
s_Command = 309761,
s_GoAnotherWay = 309762,
s_DrawBody = 309763,
s_GoBack = 309764,
s_NoTransfotm = 309765,
s_ExplodeAgain = 309766,
/// <summary>
/// 309767 has no member.
/// </summary>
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
e_MakeMeProxy = -2147173872,
E_SER_DESERIALIZE_VERSION = -2147173871,
SMCERR_FailedToLoadDataVersionNotSupported = -2147173870,
s_Success = 2,
s_Cancel = 309774,
s_Error = 309775,
/// <summary>
/// Other spellings of s_Ok, e_Fail and e_NotImplemented that callers use.
/// </summary>
S_OK = s_Ok,
E_FAIL = e_Fail,
eNotImpl = e_NotImplemented
    , E_ALREADY_INITIALIZED = 9001, e_WrongMajor, e_undefinedvalue // names 012 uses
    , E_ABORT = e_Abort // the spelling 022 uses
}
}
