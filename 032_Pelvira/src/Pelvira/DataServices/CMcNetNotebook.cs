/*
 * Opaque 120-byte block for a native notebook object. Unlike the similar blocks, it has no
 * UnsafeValueType mark, and it declares only one private long field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Pelvira;
using System.CodeDom.Compiler;

using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Projects;
using Pelvira.Publishing;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [NativeCppClass]
    internal struct CMcNetNotebook
    {
        private long nativeData;
    }
}
