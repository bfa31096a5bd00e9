// The IDuplicationValues half of the duplication templates: each member calls the kernel through the
// template's DuplicationValues base.
namespace BelneNor
{
    internal static class DuplicationHalves
    {
        // A copy made by the kernel is wrapped, and owned, by the class of its template type.
        internal static unsafe IDuplicationValues Wrap(global::DuplicationValues* p)
        {
            // A null native pointer gives null instead of a wrapper around nothing, so a caller of
            // Duplicate has to check the result before using it.
            if (p == null) return null;
            // The class is picked from the type tag that the native object itself reports, not
            // from the static type of the pointer. Only dt_Matrix gives a DuplicationMatrixValues.
            if ((MbeDuplicatesType)Module1.DuplicationValuesType(p) == MbeDuplicatesType.dt_Matrix) return new DuplicationMatrixValues((global::DuplicationMatrixValues*)p, true);
            // Every tag other than dt_Matrix falls through to this line, so any such tag is
            // wrapped as DuplicationMeshValues.
            return new DuplicationMeshValues((global::DuplicationMeshValues*)p, true);
        }
    }

    public sealed partial class DuplicationMatrixValues
    {
        /// <summary>
        /// Builds the managed wrapper around a native matrix template. The flag is handed unchanged
        /// to the base class, and DuplicationHalves.Wrap calls this constructor with true.
        /// </summary>
        internal unsafe DuplicationMatrixValues(global::DuplicationMatrixValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Reads the tag from the native object on each call, so it agrees with the tag that Wrap
        /// dispatched on.
        /// </summary>
        public unsafe MbeDuplicatesType Type() => (MbeDuplicatesType)Module1.DuplicationValuesType(DuplicationValuesNPtr());
        /// <summary>
        /// ItemHalves.P turns a null iReg into a null native pointer, so the register may be left
        /// out. The matrix is converted with Module1.GetMatrix3DPointer before the call.
        /// </summary>
        public unsafe void Transform(MbMatrix3D matr, MbRegTransform iReg) => Module1.DuplicationValuesTransform(DuplicationValuesNPtr(), Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void Move(MbVector3D to, MbRegTransform iReg) => Module1.DuplicationValuesMove(DuplicationValuesNPtr(), Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void Rotate(MbAxis3D axis, double ang, MbRegTransform iReg) => Module1.DuplicationValuesRotate(DuplicationValuesNPtr(), Module1.GetAxis3DPointer(axis), ang, ItemHalves.P(iReg));
        public unsafe MbProperties Properties
        {
            // Each read builds a new MbProperties that owns the returned native pointer (true).
            // Two reads therefore give two distinct wrapper objects.
            get => new MbProperties(Module1.DuplicationValuesGetProperties(DuplicationValuesNPtr()), true);
            // value must not be null, because its NPtr is read before the kernel is called.
            set => Module1.DuplicationValuesSetProperties(DuplicationValuesNPtr(), value.NPtr);
        }
        /// <summary>
        /// other may belong to either template class. Only its native pointer is passed on, with
        /// accuracy as the tolerance.
        /// </summary>
        public unsafe bool IsSame(IDuplicationValues other, double accuracy) => Module1.DuplicationValuesIsSame(DuplicationValuesNPtr(), other.DuplicationValuesNPtr(), accuracy);
        /// <summary>
        /// The copy goes through Wrap, so its class follows the copy's own native tag, and the
        /// result can be null.
        /// </summary>
        public unsafe IDuplicationValues Duplicate(MbRegDuplicate iReg) => DuplicationHalves.Wrap(Module1.DuplicationValuesDuplicate(DuplicationValuesNPtr(), ItemHalves.P(iReg)));
        /// <summary>
        /// The kernel fills the caller's vector through its native pointer, and nothing is returned
        /// here.
        /// </summary>
        public unsafe void GenerateTransformMatrices(MbMatrix3D_StdVector matrices) => Module1.DuplicationValuesGenerateTransformMatrices(DuplicationValuesNPtr(), matrices.MbMatrix3D_StdVectorNPtr());
        /// <summary>
        /// The native count is cast to ulong before it is wrapped in a SizeT.
        /// </summary>
        public unsafe SizeT Count => new SizeT((ulong)Module1.DuplicationValuesCount(DuplicationValuesNPtr()));
    }

    public sealed partial class DuplicationMeshValues
    {
        /// <summary>
        /// Has the same body as the matrix class's Type: the tag is read live from the native
        /// object.
        /// </summary>
        public unsafe MbeDuplicatesType Type() => (MbeDuplicatesType)Module1.DuplicationValuesType(DuplicationValuesNPtr());
        public unsafe void Transform(MbMatrix3D matr, MbRegTransform iReg) => Module1.DuplicationValuesTransform(DuplicationValuesNPtr(), Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void Move(MbVector3D to, MbRegTransform iReg) => Module1.DuplicationValuesMove(DuplicationValuesNPtr(), Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void Rotate(MbAxis3D axis, double ang, MbRegTransform iReg) => Module1.DuplicationValuesRotate(DuplicationValuesNPtr(), Module1.GetAxis3DPointer(axis), ang, ItemHalves.P(iReg));
        public unsafe MbProperties Properties
        {
            get => new MbProperties(Module1.DuplicationValuesGetProperties(DuplicationValuesNPtr()), true);
            set => Module1.DuplicationValuesSetProperties(DuplicationValuesNPtr(), value.NPtr);
        }
        public unsafe bool IsSame(IDuplicationValues other, double accuracy) => Module1.DuplicationValuesIsSame(DuplicationValuesNPtr(), other.DuplicationValuesNPtr(), accuracy);
        /// <summary>
        /// As in the matrix class, the copy is dispatched by Wrap, so duplicating a mesh template
        /// can still give back a matrix wrapper if the copy's tag says dt_Matrix.
        /// </summary>
        public unsafe IDuplicationValues Duplicate(MbRegDuplicate iReg) => DuplicationHalves.Wrap(Module1.DuplicationValuesDuplicate(DuplicationValuesNPtr(), ItemHalves.P(iReg)));
        public unsafe void GenerateTransformMatrices(MbMatrix3D_StdVector matrices) => Module1.DuplicationValuesGenerateTransformMatrices(DuplicationValuesNPtr(), matrices.MbMatrix3D_StdVectorNPtr());
        public unsafe SizeT Count => new SizeT((ulong)Module1.DuplicationValuesCount(DuplicationValuesNPtr()));
    }
}
