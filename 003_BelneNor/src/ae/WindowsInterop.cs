/*
 * Declares internal value types, all but one in the global namespace, each marked NativeCppClass
 * and sized by its StructLayout Size. Most declare just one private long or int, usually far
 * smaller than the Size, so code can reserve, copy or pass an instance by pointer but has no named
 * access to most of its bytes. Nested structs are type declarations only and add nothing to the
 * size of the struct around them. A default instance is all zero bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Size = 8 matches the single long exactly, so here the field spans the whole struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct cdet_query_wrapper
{
    private long data;
}

/// <summary>
/// HandleBlockA through HandleBlockQ all repeat this 8-byte, one-long shape.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockA
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockB
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockC
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockD
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockE
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockF
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockG
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockH
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockI
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockJ
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockK
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockL
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockM
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockN
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockO
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockP
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HandleBlockQ
{
    private long data;
}

/// <summary>
/// The 280-byte Size far exceeds the 8-byte field: bytes 8 to 279 exist in every instance and are
/// copied with it, yet no member names them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 280), NativeCppClass]
internal struct iobuf_Seq
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 152), NativeCppClass]
internal struct lconv
{
    private long data;
}

/// <summary>
/// FileStackEntry is nested as a type, not a field, so its 24 bytes are not part of membuf's 424,
/// of which only the first 8 are named.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 424), NativeCppClass]
internal struct membuf
{
    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct FileStackEntry
    {
        private long data;
    }

    private long data;
}

/// <summary>
/// Both lock structs fit exactly in the 8 bytes of their single field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct omp_lock_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct omp_nest_lock_t
{
    private long data;
}

/// <summary>
/// reader and reader_ex differ in Size, 80 against 96 bytes, so one cannot be read as the other;
/// writer and writer_ex below differ the same way, 64 against 88.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80), NativeCppClass]
internal struct reader
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 96), NativeCppClass]
internal struct reader_ex
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 96), NativeCppClass]
internal struct ReadWriteBlock
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass]
internal struct BufferBlock
{
    private long data;
}

/// <summary>
/// UnsafeValueType, also used on tagRECT, tm and the union blocks, marks the struct as holding
/// unmanaged buffer storage.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48), NativeCppClass, UnsafeValueType]
internal struct stat
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct strbuf
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48), NativeCppClass]
internal struct tagMSG
{
    private long data;
}

/// <summary>
/// The nested union types are separate 24-byte types and are not laid out inside tagPROPVARIANT,
/// whose own 24 bytes come from its Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct tagPROPVARIANT
{
    /// <summary>
    /// LayoutKind.Explicit places each field at its FieldOffset, so any further field given offset
    /// 0 would overlay the same bytes as this long, which is how a union is expressed.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24), NativeCppClass, UnsafeValueType]
    internal struct UnionBlockF
    {
        [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
        internal struct UnionBlockFInner
        {
            /// <summary>
            /// The innermost union is 16 bytes, smaller than the 24 of the types around it.
            /// </summary>
            [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
            internal struct UnionBlockFInnermost
            {
                [FieldOffset(0)]
                private long data;
            }

            private long data;
        }

        [FieldOffset(0)]
        private long data;
    }

    [StructLayout(LayoutKind.Explicit, Size = 24), NativeCppClass, UnsafeValueType]
    internal struct UnionBlockA
    {
        [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
        internal struct UnionBlockAInner
        {
            [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
            internal struct UnionBlockAInnermost
            {
                [FieldOffset(0)]
                private long data;
            }

            private long data;
        }

        [FieldOffset(0)]
        private long data;
    }

    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct tagRECT
{
    private int data;
}

/// <summary>
/// The ANSI and wide text-metric structs differ by 4 bytes, 56 against 60, so they are not
/// interchangeable.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 56), NativeCppClass, UnsafeValueType]
internal struct tagTEXTMETRICA
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 60), NativeCppClass, UnsafeValueType]
internal struct tagTEXTMETRICW
{
    private int data;
}

/// <summary>
/// tagVARIANT repeats the tagPROPVARIANT pattern with four nested unions, B to E, each with a
/// 16-byte leaf struct declared inside its innermost union.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct tagVARIANT
{
    [StructLayout(LayoutKind.Explicit, Size = 24), NativeCppClass, UnsafeValueType]
    internal struct UnionBlockB
    {
        [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
        internal struct UnionBlockBInner
        {
            [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
            internal struct UnionBlockBInnermost
            {
                [FieldOffset(0)]
                private long data;

                /// <summary>
                /// Declaring this leaf after the offset-0 field has no effect on layout, since a
                /// nested type takes no space.
                /// </summary>
                [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
                internal struct UnionBlockBLeaf
                {
                    private long data;
                }
            }
            private long data;
        }

        [FieldOffset(0)]
        private long data;
    }

    [StructLayout(LayoutKind.Explicit, Size = 24), NativeCppClass, UnsafeValueType]
    internal struct UnionBlockC
    {
        [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
        internal struct UnionBlockCInner
        {
            [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
            internal struct UnionBlockCInnermost
            {
                [FieldOffset(0)]
                private long data;

                [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
                internal struct UnionBlockCLeaf
                {
                    private long data;
                }
            }
            private long data;
        }

        [FieldOffset(0)]
        private long data;
    }

    [StructLayout(LayoutKind.Explicit, Size = 24), NativeCppClass, UnsafeValueType]
    internal struct UnionBlockD
    {
        [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
        internal struct UnionBlockDInner
        {
            [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
            internal struct UnionBlockDInnermost
            {
                [FieldOffset(0)]
                private long data;

                [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
                internal struct UnionBlockDLeaf
                {
                    private long data;
                }
            }
            private long data;
        }

        [FieldOffset(0)]
        private long data;
    }

    [StructLayout(LayoutKind.Explicit, Size = 24), NativeCppClass, UnsafeValueType]
    internal struct UnionBlockE
    {
        [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
        internal struct UnionBlockEInner
        {
            [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
            internal struct UnionBlockEInnermost
            {
                [FieldOffset(0)]
                private long data;

                [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
                internal struct UnionBlockELeaf
                {
                    private long data;
                }
            }
            private long data;
        }

        [FieldOffset(0)]
        private long data;
    }

    private long data;
}

/// <summary>
/// Sixteen bytes are reserved, and the long names only the first 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct timespec
{
    private long data;
}

/// <summary>
/// With an int field, 4 of the 36 bytes are named.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass, UnsafeValueType]
internal struct tm
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass, UnsafeValueType]
internal struct type_info
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct WideBuffer
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
internal struct writer
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 88), NativeCppClass]
internal struct writer_ex
{
    private long data;
}

namespace ae
{
    /// <summary>
    /// Being the only struct inside a namespace, it is referred to as ae.LanguageSupport, while the
    /// others need no qualifier.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct LanguageSupport
    {
        private long data;
    }
}
