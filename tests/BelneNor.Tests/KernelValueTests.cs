/*
 * These tests check that wrapper accessors reach the right kernel memory and hand back the value
 * asked for. The wrappers do not own the blocks they wrap: some come from AllocHGlobal and some
 * are fixed addresses. Each test compares the returned pointer or value with the one expected.
 */
using System;
using BelneNor;
using Xunit;

namespace BelneNor.Tests
{
    // Values the wrappers read from the kernel: each reaches the caller and is the one asked for.
    public class KernelValueTests
    {
        [Fact]
        public void GlobalAxesWrapTheKernelAxes()
        {
            var axes = new[] { MbAxis3D.xAxis, MbAxis3D.yAxis, MbAxis3D.zAxis };
            foreach (var axis in axes)
            {
                Assert.False(axis.IsEmptyWrapper);
                Assert.False(axis.IsPointerOwner);
            }
            // Three distinct pointers show that each axis wraps its own kernel axis.
            Assert.Equal(3, new System.Collections.Generic.HashSet<IntPtr> { axes[0].MPtr, axes[1].MPtr, axes[2].MPtr }.Count);
        }

        [Fact]
        public unsafe void TraverseGivesItsOffsetAndItsNormal()
        {
            IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(48);
            try
            {
                var traverse = new MbTraverse((global::MbTraverse*)block, false);
                Assert.Equal(block, traverse.GetOffset().MPtr);
                // The normal is read 24 bytes in, right after the offset, and the 48-byte block
                // holds both.
                Assert.Equal(block + 24, traverse.GetNormal().MPtr);
            }
            finally { System.Runtime.InteropServices.Marshal.FreeHGlobal(block); }
        }

        [Fact]
        public unsafe void SweptValuesKeepFaceAndEdgeMergingApart()
        {
            var values = new SweptValues((global::SweptValues*)new IntPtr(0x2000), false);
            // The two flags are set to opposite values, so a getter that reads the other field
            // fails.
            values.mergingFaces = true;
            values.mergeEdges = false;
            Assert.True(values.MergeFaces());
            Assert.False(values.MergeEdges());
        }

        [Fact]
        public void ConverterPropertyStringComesBack()
        {
            var converter = new ConvConvertorProperty3D(new IntPtr(0x1000), false);
            converter.SetPropertyString(MbeConverterStrings.cvs_STEPAuthor, "Ivanov");
            string author = null;
            Assert.True(converter.GetPropertyString(MbeConverterStrings.cvs_STEPAuthor, ref author));
            Assert.Equal("Ivanov", author);
        }
    }
}
