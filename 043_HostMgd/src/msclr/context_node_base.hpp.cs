/*
 * Both native string holders derive from this empty base class; its only state is _Needs_Context,
 * a public, mutable static flag that starts as true.
 */
using System.Diagnostics.CodeAnalysis;

namespace msclr
{
  namespace interop
  {
    internal class context_node_base
    {
      public context_node_base()
      {
      }

      public static bool _Needs_Context = true;
    }
  }
}
