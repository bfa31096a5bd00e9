/*
 * These tests drive the kernel array and item wrappers through adding, indexing, removing and
 * disposing, and check the contents and ownership the wrappers report. All tests sit in one class,
 * so xUnit runs them one after another. WrapperReleasesItsHandleOnce therefore reads the
 * process-wide freed-item counter with no other test freeing items between its reads.
 */
using System;
using BelneNor;
using Xunit;

namespace BelneNor.Tests
{
    // Kernel arrays and items reached through the wrappers; one class, so the stand-in's counts are read in turn.
    public class KernelObjectTests
    {
        [Fact]
        public unsafe void ContainersAddIndexAndRemove()
        {
            using (var flags = new Bool_SArray(Module1.BoolSArrayCreate(), true))
            {
                flags.Add(false); flags.Add(false); flags.Add(true);
                // Traced: the array starts as false, false, true. Setting index 1 gives false,
                // true, true, and removing index 0 then leaves true, true.
                flags[new SizeT(1)] = true;
                flags.RemoveInd(new SizeT(0));
                Assert.Equal(new[] { true, true }, flags);
            }
            using (var values = new Double_SArray(Module1.Double_SArrayCreate(), true))
            {
                values.Add(1.5); values.Add(2.5); values.Add(3.5);
                values.RemoveInd(new SizeT(1));
                Assert.Equal(new[] { 1.5, 3.5 }, values);
                // Index 2 is now past the end, because removing 2.5 left only two elements.
                Assert.Throws<IndexOutOfRangeException>(() => values[new SizeT(2)]);
            }
            using (var e1 = new MbCurveEdge(null, true))
            using (var e2 = new MbCurveEdge(null, true))
            using (var edges = new MbCurveEdge_RPArray(Module1.MbCurveEdge_RPArrayCreate(), true))
            {
                edges.Add(e1); edges.Add(e2);
                // Assert.Same demands the very wrapper that was added, not a new wrapper over the
                // same native edge.
                Assert.Same(e2, edges[new SizeT(1)]);
                edges.RemoveInd(new SizeT(0));
                // Removing index 0 shifts e2 down to index 0 and the size drops to 1.
                Assert.Equal(1UL, edges.Size.Value);
                Assert.Same(e2, edges[new SizeT(0)]);
            }
        }

        [Fact]
        public void WrapperReleasesItsHandleOnce()
        {
            // The counter is read first so the test checks the change, whatever earlier tests have
            // freed.
            int freed = NativeMethods.ItemsFreed;
            var edge = new MbCurveEdge(null, true);
            Assert.Equal(1, edge.useCount);
            edge.Dispose();
            Assert.Equal(freed + 1, NativeMethods.ItemsFreed);
            // A second Dispose must not free again, so the counter stays at freed + 1.
            edge.Dispose();
            Assert.Equal(freed + 1, NativeMethods.ItemsFreed);
        }

        [Fact]
        public unsafe void FilledResultKeepsOneOwner()
        {
            IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(64);
            var given = new MbBends3DLinesResult((global::MbBends3DLinesResult*)block, true);
            var result = given;
            ActionSheet.BuildBends3DCenterLines(new MbBends3DLinesParams((_C3D.MbBends3DLinesParams*)block, false), ref result);
            Assert.Equal(block, result.MPtr);
            // Both wrappers share one block, so exactly one of them may own it, or it would be
            // released twice or never.
            Assert.True(given.IsPointerOwner ^ result.IsPointerOwner);
        }

        [Fact]
        public void CurvatureWithoutVectorsDisposes()
        {
            // The test passes if disposing a non-owning wrapper over a zero pointer does not
            // throw.
            var curvature = new MbCurvature(IntPtr.Zero, false);
            curvature.Dispose();
        }

        [Fact]
        public unsafe void NameComparesWithNull()
        {
            var name = new MbName((global::MbName*)null, false);
            // A wrapper whose pointer is null must still compare unequal to a null reference, in
            // both operators.
            Assert.False(name == null);
            Assert.True(name != null);
        }
    }
}
