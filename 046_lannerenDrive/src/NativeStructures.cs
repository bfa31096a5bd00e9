/*
 * Managed mirrors of Win32 process-creation and security structures for P/Invoke. Field order and
 * types set the marshaled layout, so reordering or retyping a field breaks interop.
 */
using System;

namespace lanneren.Drive
{
    internal struct PROCESS_INFORMATION
    {
        public IntPtr hProcess;
        public IntPtr hThread;
        public uint dwProcessId;
        public uint dwThreadId;
    }

    internal struct SECURITY_ATTRIBUTES
    {
        public uint nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }

    internal enum SECURITY_IMPERSONATION_LEVEL
    {
        SecurityAnonymous,
        SecurityIdentification,
        SecurityImpersonation,
        SecurityDelegation
    }

    public struct STARTUPINFO
    {
        /// <summary>
        /// Win32 expects cb to hold the structure's size in bytes before the call.
        /// </summary>
        public uint cb;
        public string lpReserved;
        public string lpDesktop;
        public string lpTitle;
        public uint dwX;
        public uint dwY;
        public uint dwXSize;
        public uint dwYSize;
        public uint dwXCountChars;
        public uint dwYCountChars;
        public uint dwFillAttribute;
        public uint dwFlags;
        public short wShowWindow;
        public short cbReserved2;
        public IntPtr lpReserved2;
        public IntPtr hStdInput;
        public IntPtr hStdOutput;
        public IntPtr hStdError;
    }

    internal enum TOKEN_TYPE
    {
        /// <summary>
        /// The explicit 1 and 2 match the Win32 TOKEN_TYPE constants, which start at 1.
        /// </summary>
        TokenPrimary = 1,
        TokenImpersonation = 2
    }
}
