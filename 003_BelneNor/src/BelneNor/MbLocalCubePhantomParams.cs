/*
 * Exposes the native MbLocalCubePhantomParams held by its base, both as internal pointers and as
 * an IntPtr.
 */
using System;

namespace BelneNor
{
    public partial class MbLocalCubePhantomParams : LocalCubePhantomParamsWrapperBase
    {
        internal unsafe MbLocalCubePhantomParams(global::MbLocalCubePhantomParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbLocalCubePhantomParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbLocalCubePhantomParams* NRef { get { return RootNPtr; } }
        /// <summary>
        /// The setter adopts the address as borrowed and leaves any previously owned object
        /// undeleted.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbLocalCubePhantomParams*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
