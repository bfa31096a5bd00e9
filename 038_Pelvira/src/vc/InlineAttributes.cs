using System;
using vc.cppcli.attributes.ah;
using vc.cppcli.attributes.ax;

namespace vc {
  namespace cppcli {
    namespace attributes {
      namespace ah {

        /// <summary> Places all following types and methods into a C++ inline namespace, rather than directly
        ///           under "System::"
        /// </summary>
        [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
        internal class CppInlineNamespaceAttribute : Attribute {
          /// <summary>
          /// The argument is not stored; it survives only as attribute metadata.
          /// </summary>
          public CppInlineNamespaceAttribute(string s) { }
        }
      }
      namespace ax {
        /// <summary>
        /// Same name as the ah type; with both namespaces imported, unqualified uses are ambiguous
        /// and will not compile.
        /// </summary>
        [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
        internal class CppInlineNamespaceAttribute : Attribute {
          public CppInlineNamespaceAttribute(string s) { }
        }
      }
      
    }
  }
}
