/*
 * Wraps a native MbShellFullFilletParams and copies three of its face arrays into managed lists of
 * MbFace: all faces, the left ones and the right ones. The three getters differ only in which
 * Module1 accessor supplies the array.
 */
using System;

namespace BelneNor
{
    public sealed class MbShellFullFilletParams : ShellFullFilletParamsBase
    {
        internal unsafe MbShellFullFilletParams(global::MbShellFullFilletParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbShellFullFilletParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbShellFullFilletParams* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbShellFullFilletParams*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
        /// <summary>
        /// Loops while index is below FaceArraySize, which is read again on each pass, and wraps
        /// the pointer FaceSPtrGet yields for each element. For example, an array of 3 faces gives
        /// a 3-element list, and each call returns a fresh list.
        /// </summary>
        public unsafe System.Collections.Generic.ICollection<MbFace> GetFaces()
        {
            Native.LayoutRecord94* faces = Module1.GetFullFilletFaces(RootNPtr);
            System.Collections.Generic.ICollection<MbFace> result = new System.Collections.Generic.List<MbFace>();
            for (ulong index = 0ul; index < Module1.FaceArraySize(faces); index++)
            {
                result.Add(new MbFace((global::MbRefItem*)Module1.FaceSPtrGet(Module1.FaceArrayAt(faces, index))));
            }
            // GC.KeepAlive holds this wrapper reachable until the loop over the native array has
            // finished.
            GC.KeepAlive(this);
            return result;
        }
        public unsafe System.Collections.Generic.ICollection<MbFace> GetLeftFaces()
        {
            // Same loop as GetFaces, run over the array from GetFullFilletLeftFaces.
            Native.LayoutRecord94* faces = Module1.GetFullFilletLeftFaces(RootNPtr);
            System.Collections.Generic.ICollection<MbFace> result = new System.Collections.Generic.List<MbFace>();
            for (ulong index = 0ul; index < Module1.FaceArraySize(faces); index++)
            {
                result.Add(new MbFace((global::MbRefItem*)Module1.FaceSPtrGet(Module1.FaceArrayAt(faces, index))));
            }
            GC.KeepAlive(this);
            return result;
        }
        public unsafe System.Collections.Generic.ICollection<MbFace> GetRightFaces()
        {
            // Same loop again, this time over the right faces.
            Native.LayoutRecord94* faces = Module1.GetFullFilletRightFaces(RootNPtr);
            System.Collections.Generic.ICollection<MbFace> result = new System.Collections.Generic.List<MbFace>();
            for (ulong index = 0ul; index < Module1.FaceArraySize(faces); index++)
            {
                result.Add(new MbFace((global::MbRefItem*)Module1.FaceSPtrGet(Module1.FaceArrayAt(faces, index))));
            }
            GC.KeepAlive(this);
            return result;
        }
    }
}
