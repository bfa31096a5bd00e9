/*
 * A cdecl callback with the same shape as cli_delegate, except that its first argument is a
 * managed object rather than a pointer.
 */
using System.Runtime.InteropServices;

namespace BelneNor;

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate cdet_query.cback_res cs_delegate(object obj, int message, nint data);
