/*
 * Hands a key and a signature to the native EnableMathModules routine, and exposes native
 * yes-or-no queries plus FreeMathModulesChecker. Each EnableMathModules overload copies both
 * inputs into unmanaged ANSI buffers and passes the pointers and the inputs' character counts to
 * native code. It then zero-fills and frees the buffers. The query methods return the native
 * result marshaled as a one-byte boolean.
 */
using BelneNor;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class ToolEnabler
    {
        /// <summary>
        /// SecureStringToGlobalAllocAnsi throws on a null SecureString, so neither argument may be
        /// null. Each buffer is freed only when nonzero, signature first, and is zeroed before
        /// release so the decrypted text does not stay in freed memory.
        /// </summary>
        public unsafe static void EnableMathModules(SecureString key, SecureString signature)
        {
            IntPtr val = Marshal.SecureStringToGlobalAllocAnsi(key);
            IntPtr val2 = Marshal.SecureStringToGlobalAllocAnsi(signature);
            Module1.EnableMathModules((sbyte*)(void*)val, key.Length, (sbyte*)(void*)val2, signature.Length);
            if (IntPtr.Zero != val2)
            {
                Marshal.ZeroFreeGlobalAllocAnsi(val2);
            }
            if (IntPtr.Zero != val)
            {
                Marshal.ZeroFreeGlobalAllocAnsi(val);
            }
        }

        public unsafe static void EnableMathModules(string key, string signature)
        {
            IntPtr val = Marshal.StringToHGlobalAnsi(key);
            IntPtr val2 = Marshal.StringToHGlobalAnsi(signature);
            Module1.EnableMathModules((sbyte*)(void*)val, key.Length, (sbyte*)(void*)val2, signature.Length);
            if (IntPtr.Zero != val2)
            {
                Marshal.ZeroFreeGlobalAllocAnsi(val2);
            }
            if (IntPtr.Zero != val)
            {
                Marshal.ZeroFreeGlobalAllocAnsi(val);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsMathModelerEnable()
        {
            return Module1.IsMathModelerEnable();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsMathConverterEnable()
        {
            return Module1.IsMathConverterEnable();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsMathSolverEnable()
        {
            return Module1.IsMathSolverEnable();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsMathVisionEnable()
        {
            return Module1.IsMathVisionEnable();
        }

        public static void FreeMathModulesChecker()
        {
            Module1.FreeMathModulesChecker();
        }

        public ToolEnabler()
        {
        }
    }
}
