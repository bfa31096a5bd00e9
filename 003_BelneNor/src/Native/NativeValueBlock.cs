/*
 * Fixed-size value block shaped for native code, with static helpers that copy one block into
 * another and destroy a block through Module1 calls.
 */
namespace Native
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Size = 32 gives the struct 32 bytes, although the only declared field, a long, covers just
    /// the first 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct NativeValueBlock
    {
        private long m_data;

        [SpecialName]
        public static unsafe void CopyFrom(NativeValueBlock* destination, NativeValueBlock* source)
        {
            // Only the destination is checked for null; the source pointer goes to aaza as given.
            if (destination != null)
            {
                Module1.aaza(destination, source);
            }
        }

        [SpecialName]
        public static unsafe void Destroy(NativeValueBlock* block)
        {
            // lxi receives the pointer with no null check here.
            Module1.lxi(block);
        }
    }
}
