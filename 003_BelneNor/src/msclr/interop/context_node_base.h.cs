/*
 * Empty base class for the interop cleanup helpers, with a public static flag initialized to true.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base()
        {
        }
        public static bool _Needs_Context = true;
    }
}
