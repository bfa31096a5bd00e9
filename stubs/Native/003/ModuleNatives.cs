// Stand-in for the native geometry kernel behind 003_BelneNor: the entry points that the sheet-metal
// wrappers of src/BelneNor/SheetMetalParams.cs (and MbEdgeFunction) call as static members of their own classes. Plain: each does nothing
// and returns default, except ToNativeNameMaker, which hands on the wrapper's own native pointer.
#pragma warning disable
namespace BelneNor
{
    public partial class MbBendByEdgeValues
    {
        internal static unsafe void NativeSheetMetalInit(_C3D.MbBendByEdgeValues* p, double coef, double rad, double ang, double coneAng) { }
        internal static unsafe void NativeBendInit(_C3D.MbBendByEdgeValues* p, double len, double d, _C3D.MbeReleaseType tp) { }
        internal static unsafe void NativeSideLeftInit(_C3D.MbBendByEdgeValues* p, double dis, double a, double dev, double w, double l = 0) { }
        internal static unsafe void NativeSideRightInit(_C3D.MbBendByEdgeValues* p, double dis, double a, double dev, double w, double l = 0) { }
        internal static unsafe void NativeSlotInit(_C3D.MbBendByEdgeValues* p, double w, double d, double r) { }
        internal static unsafe void NativeInit(_C3D.MbBendByEdgeValues* p, _C3D.MbBendByEdgeValues* other) { }
        /// <summary>
        /// Always false in this stub, so even a value compared with itself counts as different,
        /// whereas a comparison within an accuracy finds equal values the same.
        /// </summary>
        internal static unsafe bool NativeIsSame(_C3D.MbBendByEdgeValues* p, _C3D.MbBendByEdgeValues* other, double accuracy) => false;
    }

    public partial class MbSolidToSheetMetalValues
    {
        internal static unsafe void NativeInit(_C3D.MbSolidToSheetMetalValues* p, _C3D.MbSolidToSheetMetalValues* other) { }
        internal static unsafe bool NativeIsSame(_C3D.MbSolidToSheetMetalValues* p, _C3D.MbSolidToSheetMetalValues* other, double accuracy) => false;
        internal static unsafe void NativeTransform(_C3D.MbSolidToSheetMetalValues* p, global::MbMatrix3D* matr) { }
        internal static unsafe void NativeMove(_C3D.MbSolidToSheetMetalValues* p, global::MbVector3D* to) { }
        internal static unsafe void NativeRotate(_C3D.MbSolidToSheetMetalValues* p, global::MbAxis3D* axis, double ang) { }

        public partial class MbBendEdgeValues
        {
            internal static unsafe void NativeInit(_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* p, _C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* other) { }
            internal static unsafe bool NativeIsSame(_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* p, _C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* other, double accuracy) => false;
            internal static unsafe void NativeTransform(_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* p, global::MbMatrix3D* matr) { }
            internal static unsafe void NativeMove(_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* p, global::MbVector3D* to) { }
            internal static unsafe void NativeRotate(_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* p, global::MbAxis3D* axis, double ang) { }
        }
    }

    public partial class MbRemoveOperationResultParams
    {
        internal static unsafe _C3D.MbSNameMaker* ToNativeNameMaker(MbSNameMaker nameMaker) => (_C3D.MbSNameMaker*)nameMaker.RootNPtr;
        internal static unsafe void* NativeNew(ulong size) => null;
        internal static unsafe _C3D.MbRemoveOperationResultParams* NativeConstruct(_C3D.MbRemoveOperationResultParams* p, uint removeName, _C3D.MbSNameMaker* nameMaker) => p;
        internal static unsafe _C3D.MbRemoveOperationResultParams* NativeConstruct(_C3D.MbRemoveOperationResultParams* p, uint removeName, global::MbeSheetOperationName opType, _C3D.MbSNameMaker* nameMaker) => p;
        internal static unsafe void NativeDelete(_C3D.MbRemoveOperationResultParams* p) { }
    }
}

namespace BelneNor
{
    public partial class MbEdgeFunction
    {
        // the kernel's sized operator delete
        private static unsafe void DeleteNative(void* p, int size) { }
    }
}

// a native deleter handed on by address
internal partial class Module1 { internal static unsafe void lsl(void* p) { } }
