/*
 * Callback type for native code using the cdecl convention, taking one pointer and returning
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor;

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void cli_delegate_algindicator(IntPtr msg);
