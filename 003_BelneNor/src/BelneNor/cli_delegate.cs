/*
 * Callback type for native code using the cdecl convention: it takes two pointer-sized values and
 * an int message.
 */
using System.Runtime.InteropServices;

namespace BelneNor;

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate cdet_query.cback_res cli_delegate(nint qu, int message, nint data);
